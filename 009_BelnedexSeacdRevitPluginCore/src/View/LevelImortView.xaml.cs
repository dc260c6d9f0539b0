using log4net;
using System.Reflection;
using System.Windows;

namespace Belnedex.Seacd.Revit.Plugin.Core.View
{
    /// <summary>
    /// Revitのレベルを階として取り込む画面
    /// </summary>
    public partial class LevelImortView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ViewModel.LevelImportViewModel vm;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LevelImortView()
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
                vm = (ViewModel.LevelImportViewModel)DataContext;

                // 画面を閉じる処理のハンドラ登録
                vm.EnterCloseViewHandler = () => { DialogResult = true; };
                vm.CloseViewHandler = () => { Close(); };
                vm.SetOkButtonFocusHandler = () => { okButton.Focus(); };
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }
    }
}
