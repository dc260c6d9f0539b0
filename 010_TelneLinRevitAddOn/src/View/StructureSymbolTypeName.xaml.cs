using System.Windows.Controls;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.View
{
    /// <summary>
    /// 構造体の記号の接頭文字を入力する部品
    /// </summary>
    public partial class StructureSymbolTypeName : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StructureSymbolTypeName()
        {
            InitializeComponent();
        }
    }
}
