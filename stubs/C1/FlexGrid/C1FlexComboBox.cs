// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.C1FlexComboBox (セル編集用のコンボボックス) の代わり。
using System.Windows.Controls;

namespace C1.WPF.FlexGrid
{
    /// <summary>セル編集用のコンボボックス</summary>
    public class C1FlexComboBox : ComboBox
    {
        /// <summary>ドロップダウンが開いているか</summary>
        public bool IsDroppedDown
        {
            get { return IsDropDownOpen; }
            set { IsDropDownOpen = value; }
        }
    }
}
