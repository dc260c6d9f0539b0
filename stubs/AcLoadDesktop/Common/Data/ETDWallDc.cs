// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Common.Data) の ETDWallDc (実効温度差の壁の種類の選択肢) の代わり。
using Belnedex.Brarerex.AcLoad6.Model;

namespace Belnedex.Brarerex.AcLoad.Common.Data
{
    /// <summary>実効温度差の壁の種類の選択肢</summary>
    public partial class ETDWallDc
    {
        public ETDWallType ETDWallType { get; set; }
    }
}
