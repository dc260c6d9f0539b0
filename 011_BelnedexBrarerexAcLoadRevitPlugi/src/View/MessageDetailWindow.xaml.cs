/*
 * A window that shows the details of one Notification: the constructor loads the XAML and makes
 * that notification the DataContext, so the bindings read from it.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    using AlriDex.Common;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MessageDetailWindow : Window
    {
        public MessageDetailWindow(Notification logInfo)
        {
            InitializeComponent();
            setDataContext(logInfo);
        }

        private void setDataContext(Notification logInfo)
        {
            this.DataContext = logInfo;
        }

        /// <summary>
        /// Focus is given here rather than in the constructor because a control can only take
        /// keyboard focus once the window is loaded.
        /// </summary>
        private void messageDetailWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ボタンにフォーカス
            btnCancel.Focus();
        }
    }
}
