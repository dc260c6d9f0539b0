// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation) の PageData のうち、室登録ページのデータ。
using Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist;

namespace Belnedex.Brarerex.AcLoad.Presentation
{
    public partial class PageData
    {
        /// <summary>室登録ページ</summary>
        public RoomRegistData RoomRegist { get; }
    }
}
