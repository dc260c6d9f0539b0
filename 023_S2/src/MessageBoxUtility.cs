/*
 * Thin wrappers over the WPF MessageBox that log each message through log4net before showing it.
 * Every method follows the same three steps: fill an empty title from a message resource, log the
 * title and message at a level tied to the method, then show a modal box and return the button the
 * user clicked. The owner overload is the only one that ties the box to a window. Error boxes log
 * at Error and warning boxes at Warn, while information and stop boxes both log at Info.
 */
using System.Reflection;
using System.Windows;
using log4net;

namespace AlriDex.Common
{
    /// <summary> メッセージボックスユーティリティ </summary>
    public static class MessageBoxUtility
    {
        /// <summary>
        /// One logger shared by every method, named after this class through reflection on the
        /// running method's declaring type.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 汎用メッセージボックスを表示する
        /// </summary>
        /// <param name="message">表示内容</param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static MessageBoxResult MessageBox
        (
            string message,
            string title = ""
            , MessageBoxButton button = MessageBoxButton.OK
            , MessageBoxImage image = MessageBoxImage.Information
        )
        {
            // Both null and "" trigger the fallback, so callers that pass an empty title get the
            // resource information title, while any non-empty title is kept as given.
            if (string.IsNullOrEmpty(title)) title = StringUtility.GetMessage(CommonParams.メッセージ_タイトル_情報);
            // The title and message are logged before the box opens, so the entry exists even
            // while the box is still waiting for the user.
            logger.InfoFormat("Title：{0}\r\n{1}\r\n", title, message);
            // Blocks until the user closes the box and returns the clicked button, for example
            // MessageBoxResult.OK with the default OK button.
            return System.Windows.MessageBox.Show(message, title, button, image);
        }

        /// <summary>
        /// 汎用メッセージボックスを表示する
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="message">表示内容</param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static MessageBoxResult MessageBox
        (
            Window owner,
            string message,
            string title = ""
            , MessageBoxButton button = MessageBoxButton.OK
            , MessageBoxImage image = MessageBoxImage.Information
        )
        {
            if (string.IsNullOrEmpty(title)) title = StringUtility.GetMessage(CommonParams.メッセージ_タイトル_情報);
            logger.InfoFormat("Title：{0}\r\n{1}\r\n", title, message);
            // Same as the ownerless overload except that the box is shown with the given window as
            // its owner.
            return System.Windows.MessageBox.Show(owner, message, title, button, image);
        }

        /// <summary>
        /// エラーメッセージボックスを表示する
        /// </summary>
        /// <param name="message">表示内容</param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static MessageBoxResult ErrorMessageBox
        (
            string message,
            string title = ""
            , MessageBoxButton button = MessageBoxButton.OK
            , MessageBoxImage image = MessageBoxImage.Error
        )
        {
            if (string.IsNullOrEmpty(title)) title = StringUtility.GetMessage(CommonParams.メッセージ_タイトル_エラー);
            // Logged at Error level, unlike the information overloads.
            logger.ErrorFormat("Title：{0}\r\n{1}\r\n", title, message);
            return System.Windows.MessageBox.Show(message, title, button, image);
        }

        /// <summary>
        /// 警告メッセージボックスを表示する
        /// </summary>
        /// <param name="message">表示内容</param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static MessageBoxResult WarningMessageBox
        (
            string message,
            string title = ""
            , MessageBoxButton button = MessageBoxButton.OK
            , MessageBoxImage image = MessageBoxImage.Warning
        )
        {
            if (string.IsNullOrEmpty(title)) title = StringUtility.GetMessage(CommonParams.メッセージ_タイトル_警告);
            // Logged at Warn level.
            logger.WarnFormat("Title：{0}\r\n{1}\r\n", title, message);
            return System.Windows.MessageBox.Show(message, title, button, image);
        }

        /// <summary>
        /// 停止メッセージボックスを表示する
        /// </summary>
        /// <param name="message">表示内容</param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static MessageBoxResult StopMessageBox
        (
            string message,
            string title = ""
            , MessageBoxButton button = MessageBoxButton.OK
            , MessageBoxImage image = MessageBoxImage.Stop
        ) {
            if (string.IsNullOrEmpty(title)) title = StringUtility.GetMessage(CommonParams.メッセージ_タイトル_中止);
            // Logged at Info level even though the default icon is Stop.
            logger.InfoFormat("Title：{0}\r\n{1}\r\n", title, message);
            return System.Windows.MessageBox.Show(message, title, button, image);
        }
    }
}
