using System.Windows.Controls;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.Main
{
  /// <summary>
  /// ユーザー構造体編集のリボンメニュー
  /// </summary>
  public partial class RibbonMenu : UserControl
  {
    public RibbonMenu()
    {
      InitializeComponent();
    }
  }
}
