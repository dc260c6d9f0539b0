using System.Windows;
using System.Windows.Controls;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Main
{
    /// <summary>
    /// メインウィンドウのステータスバー (処理状況の通知先)
    /// </summary>
    public partial class StatusBar : UserControl, INotificator
    {
        public StatusBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// メッセージと進捗を表示します。
        /// </summary>
        /// <param name="notification">通知情報</param>
        public void Notify(Notification notification)
        {
            if (notification == null) return;

            if (notification.Message != null)
            {
                tbkMessage.Text = notification.Message;
            }

            var progress = notification.Progress;
            if (progress != null)
            {
                prgProgress.Visibility = progress.IsHidden ? Visibility.Collapsed : Visibility.Visible;
                prgProgress.IsIndeterminate = progress.IsIndeterminate;
                prgProgress.Value = progress.Rate;
            }
        }
    }
}
