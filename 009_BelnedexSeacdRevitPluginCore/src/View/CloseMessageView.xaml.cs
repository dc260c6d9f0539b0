/*
 * Code-behind for a modal close-confirmation dialog. On load it takes the CloseMessageViewModel
 * from DataContext once, hands it delegates that set DialogResult, close the window and move
 * focus, and shows the system warning icon. Unloading only writes log entries.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Drawing;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.View
{
    /// <summary>
    /// ウィンドウを閉じる際のメッセージを表示する画面
    /// </summary>
    public partial class CloseMessageView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ViewModel.CloseMessageViewModel vm;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CloseMessageView()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());
            InitializeComponent();
            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());

            return;
        }

        /// <summary>
        /// View読み込み時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            logger.DebugFormat("vm:{0} ", vm);

            // 既に読み込んでいたらスキップ
            if (vm == null)
            {
                // Loaded can fire more than once for one window, so a non-null vm means the wiring
                // and icon are already done; the cast throws InvalidCastException if DataContext
                // holds another type.
                vm = (ViewModel.CloseMessageViewModel)DataContext;

                // 画面を閉じる処理のハンドラ登録
                vm.EnterCloseViewHandler = () => { DialogResult = true; };
                // Setting DialogResult to true ends a dialog opened with ShowDialog and reports
                // true to the caller, whereas CloseViewHandler closes without setting it.
                vm.CloseViewHandler = () => { Close(); };

                // The handler the view model calls to focus its button moves focus to
                // cancelButton.
                vm.SetOkButtonFocusHandler = () => { cancelButton.Focus(); };

                // 画像取得
                image.Source = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// View閉じる時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());
        }
    }
}
