// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation) の AppWindowManager のうち、
// 3D ビューア (021) との選択の連動 (選択の通知を受ける SelectedChanged と、ビューアからの選択 Select)。
using System;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Presentation
{
    public partial class AppWindowManager
    {
        /// <summary>項目の選択が通知されたときに発生します。</summary>
        public event EventHandler<EntityEventArgs> SelectedChanged;

        /// <summary>ほかのウィンドウ (3D ビューアなど) から項目を選択します (選択を通知する)。</summary>
        public void Select(object sender, EntityEventArgs e)
        {
            DoEventSelectedChanged(sender, e);
        }

        /// <summary>SelectedChanged を発生させます。</summary>
        private void OnSelectedChanged(object sender, EntityEventArgs e)
        {
            SelectedChanged?.Invoke(sender, e);
        }
    }
}
