using System.Windows.Controls;

namespace Belnedex.Brarerex.AcLoad.Main
{
    /// <summary>
    /// メインウィンドウのリボンメニュー
    /// </summary>
    public partial class RibbonMenu : UserControl
    {
        public RibbonMenu()
        {
            InitializeComponent();
        }
    }
}
