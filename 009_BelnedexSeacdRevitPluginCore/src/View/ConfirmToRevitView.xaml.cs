using log4net;
using System.Reflection;
using System.Windows;

namespace Belnedex.Seacd.Revit.Plugin.Core.View
{
    /// <summary>
    /// Revitへデータ連携する前の確認画面 (ファミリ配置のオフセット)
    /// </summary>
    public partial class ConfirmToRevitView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ViewModel.ConfirmToRevitViewModel vm;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfirmToRevitView()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());
            InitializeComponent();
            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());
        }

        /// <summary>
        /// View読み込み時
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // 既に読み込んでいたらスキップ
            if (vm == null && DataContext != null)
            {
                vm = (ViewModel.ConfirmToRevitViewModel)DataContext;

                // 画面を閉じる処理のハンドラ登録
                vm.EnterCloseViewHandler = () => { DialogResult = true; };
                vm.CloseViewHandler = () => { Close(); };
                vm.SetOkButtonFocusHandler = () => { okButton.Focus(); };
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }
    }
}
