/*
 * Code-behind for the options dialog. On Loaded it takes its OptionViewViewModel from DataContext
 * and gives the view model callbacks to close the dialog with a true result, close it plainly, or
 * focus the OK button. Whenever any view-model property changes, the whole DataContext is
 * reassigned so every binding refreshes.
 */
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel;
using AlriDex.Common;
using log4net;
using System.ComponentModel;
using System.Windows;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.View
{
    /// <summary>
    /// OptionView.xaml の相互作用ロジック
    /// </summary>
    public partial class OptionView : Window
    {
        private ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType);

        OptionViewViewModel vm = null;

        public OptionView()
        {
            logger.Info(LogUtility.GetStartLog());
            InitializeComponent();
            logger.Info(LogUtility.GetEndLog());
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // DataContext must already hold an OptionViewViewModel before Loaded fires. The direct
            // cast throws on any other type.
            vm = (OptionViewViewModel)DataContext;
            vm.PropertyChanged += vm_PropertyChanged;
            // In WPF, setting DialogResult on a window shown with ShowDialog also closes it and
            // returns true to the caller.
            vm.EnterCloseViewHandler = (() => DialogResult = true);
            vm.CloseViewHandler = (() => Close());
            vm.SetOkButtonFocusHandler = (() => okButton.Focus());

            // structureSymbolTypeName is bound to the view model explicitly, in addition to
            // inheriting the window's DataContext.
            structureSymbolTypeName.DataContext = vm;
            okButton.Focus();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //強制的に再描画
            var context = DataContext;
            // Reassigning the same object would raise no change, so clearing DataContext to null
            // first makes WPF re-evaluate every binding.
            DataContext = null;
            DataContext = context;
        }
    }
}
