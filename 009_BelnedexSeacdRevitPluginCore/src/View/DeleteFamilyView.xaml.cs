/*
 * Code-behind for a family deletion dialog whose title-bar system menu, and with it the close
 * button, is removed once the native window exists. On the first Loaded with a DataContext it
 * wires the DeleteFamilyViewModel's close delegates and subscribes to its PropertyChanged,
 * re-binding the whole view when the view model reports "this". The window is therefore closed
 * through those delegates rather than a title-bar button.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.View
{
    public partial class DeleteFamilyView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ViewModel.DeleteFamilyViewModel viewModel;

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Win32 GWL_STYLE index and WS_SYSMENU style bit, used in OnSourceInitialized to edit the
        /// window style.
        /// </summary>
        private const int gWL_STYLE = -16;
        private const int wS_SYSMENU = 0x80000;

        /// <inheritdoc/>
        public DeleteFamilyView()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());
            InitializeComponent();
            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());
        }

        /// <summary>
        /// View読み込み時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            logger.DebugFormat("ViewModel:{0} ", viewModel);

            // A non-null viewModel means the wiring is done, which keeps repeated Loaded events
            // from subscribing PropertyChanged a second time.
            if (viewModel == null && DataContext != null)
            {
                viewModel = (ViewModel.DeleteFamilyViewModel)DataContext;
                viewModel.PropertyChanged += vm_PropertyChanged;

                // 画面を閉じる処理のハンドラ登録
                viewModel.EnterCloseViewHandler = () => { DialogResult = true; };
                viewModel.CloseViewHandler = () => { Close(); };
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void vm_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Clearing and then restoring DataContext makes every binding re-read the view model
            // when it reports "this" as changed.
            if (e.PropertyName == "this")
            {
                object backup = DataContext;
                DataContext = null;
                DataContext = backup;
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());

            // The base call comes first; the HWND from WindowInteropHelper is available once the
            // source is initialized.
            base.OnSourceInitialized(e);

            // 閉じるボタンの非表示化
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            int currentStyle = GetWindowLong(hWnd, gWL_STYLE);
            // AND with the inverted mask clears only bit 0x80000 and keeps every other style bit;
            // writing the style back removes the system menu and the close button from the title
            // bar.
            currentStyle = currentStyle & ~wS_SYSMENU;
            SetWindowLong(hWnd, gWL_STYLE, currentStyle);

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());
        }
    }
}
