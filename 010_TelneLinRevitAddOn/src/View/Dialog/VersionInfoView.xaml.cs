using System.Windows;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.View.Dialog
{
    /// <summary>
    /// バージョン情報画面
    /// </summary>
    public partial class VersionInfoView : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VersionInfoView()
        {
            InitializeComponent();
        }
    }
}
