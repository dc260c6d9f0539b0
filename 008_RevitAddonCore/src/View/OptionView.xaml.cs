/*
 * Provides the code-behind for the options dialog. When the window loads, it takes the
 * `OptionViewModel` from `DataContext` and gives it callbacks to accept, close or focus the OK
 * button. A "this" property notification rebinds the whole view.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using AlriDex.Common;
using Belnedex.Seacd.Revit.Addon.Core.ViewModel;
using log4net;

namespace Belnedex.Seacd.Revit.Addon.Core.View {
    public partial class OptionView : Window {

        #region P r o p e r t i e s ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Assigned once in `this_Loaded` from `DataContext`, and stays null if the window loads
        /// without a data context.
        /// </summary>
        OptionViewModel vm;

        #endregion

        #region P u b l i c ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>コンストラクタ</summary>
        public OptionView() {
            logger.Info(LogUtilities.GetStartLog());
            InitializeComponent();
            logger.Info(LogUtilities.GetEndLog());
        }
        void this_Loaded(object sender, RoutedEventArgs e) {
            logger.Info(LogUtilities.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            logger.DebugFormat("vm:{0}", vm);
            logger.DebugFormat("DataContext:{0}", DataContext);
            // The null check attaches the handlers only once, even if `Loaded` fires again. The
            // cast throws if `DataContext` holds another type.
            if (vm == null && DataContext != null) {
                vm = (OptionViewModel)DataContext;
                vm.PropertyChanged += new PropertyChangedEventHandler(vm_PropertyChanged);
                vm.EnterCloseViewHandler = () => {
                    // Setting `DialogResult` on a window shown with `ShowDialog` closes it and
                    // returns true to the caller.
                    DialogResult = true;
                };
                vm.CloseViewHandler = () => {
                    Close();
                };
                vm.SetOkButtonFocusHandler = () => {
                    okButton.Focus();
                };
            }

            logger.Info(LogUtilities.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }
        void vm_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            //inputErrorのbooleanは通知設定がされていないので以下でViewを更新している。
            if (e.PropertyName == "this") {
                var wkContext = DataContext;
                // Clearing and then restoring `DataContext` makes every binding re-read its
                // source. Assigning the same object alone would not raise a change.
                DataContext = null;
                DataContext = wkContext;
            }
        }
        #endregion
    }
}
