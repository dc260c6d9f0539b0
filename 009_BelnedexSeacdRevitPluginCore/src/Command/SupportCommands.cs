/*
 * Provides two WPF commands that check for a newer version of the add-in: one for startup and one
 * started by hand. Both call updateCheckDo, which builds a product name from the license type and
 * asks GetUpdateCheck for update information. When that information is obtained, updateCheckDo
 * shows UpdateInfoView modally. GetUpdateCheck queries only when ContractRemainderDays is zero or
 * more, and returns null when the query fails. The manual command then shows a message box
 * explaining why no dialog appeared, while the startup command shows nothing. All inputs come from
 * static properties on Application.
 */
using System.Windows;
using System.Windows.Input;

using AlriDex.Common;
using AlriDex.WPF;

using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.View;

using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// サポートに関するコマンドの提供を行います。
    /// </summary>
    public static class SupportCommands
    {
        /// <summary>
        /// 起動時の最新版確認の実行が可能かを判定します。
        /// </summary>
        private static bool canUpdateCheckStart()
        {
            // The startup check needs a license manager and the StartingUpdateChecked config flag;
            // if either is missing or false, the command cannot run.
            return Application.LicenseManager != null
                && Application.SefrAppConfig.StartingUpdateChecked;
        }

        private static void updateCheckStartExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            // The result of updateCheckDo is ignored, so at startup nothing is shown when no
            // update information was obtained.
            ExceptionUtilities.Try(() =>
            {
                updateCheckDo();
            });

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// 最新版確認の実行が可能かを判定します。
        /// </summary>
        private static bool CanUpdateCheck()
        {
            // Unlike the startup check, the manual check ignores StartingUpdateChecked and only
            // needs a license manager.
            return Application.LicenseManager != null;
        }

        private static void UpdateCheckExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                var status = updateCheckDo();

                logger.DebugFormat("status：{0}", status);

                // True means UpdateInfoView was already shown, so no extra message is needed.
                if (status) return;

                var title = StringUtilities.GetMessage(CommonParams.最新版チェック_タイトル);

                logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Application.LicenseManager.ContractRemainderDays);

                // Zero or more days means GetUpdateCheck did query but got nothing usable, so the
                // "no newer version" information message is shown. For example, 30 days with a
                // failed query reaches here, while -1 days goes to the warning branch.
                if (Application.LicenseManager.ContractRemainderDays >= 0)
                {
                    MessageBoxUtility.MessageBox(
                        StringUtilities.GetMessage(CommonParams.最新版チェック_最新版無し),
                        title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }
                else
                {
                    // With negative remaining days, IsLicense picks the message: a licensed user
                    // is told the maintenance contract has lapsed, and an unlicensed user is told
                    // the license is not authenticated.
                    var messageJp = Application.LicenseManager.IsLicense ?
                        StringUtilities.GetMessage(CommonParams.最新版チェック_メンテナンス契約期間外) :
                        StringUtilities.GetMessage(CommonParams.最新版チェック_ライセンス認証無し);

                    MessageBoxUtility.MessageBox(
                        messageJp,
                        title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            });

            logger.Info(LogUtilities.GetEndLog());
        }

        // 最新版チェック
        private static bool updateCheckDo()
        {
            logger.Info(LogUtilities.GetStartLog());

            var executeResult = false;

            logger.DebugFormat("Application.LicenseManager：{0}", Application.LicenseManager);

            // With no license manager the result stays false and no dialog appears.
            if (Application.LicenseManager != null)
            {
                // License types other than Online and USB leave this empty, and the empty name is
                // still passed to GetUpdateCheck.
                var productShortName = "";
                switch (Application.LicenseManager.LicenseType)
                {
                    case LicenseManager.LicenseTypes.Online:
                        // The Online name is a format string filled with RevitVersion, so each
                        // Revit version gets its own product name.
                        productShortName = string.Format(Application.ProgramNameForUpdateCheckOnline, Application.RevitVersion);
                        break;
                    case LicenseManager.LicenseTypes.USB:
                        productShortName = Application.ProgramNameForUpdateCheckUsb;
                        break;
                }

                var updateCheck = GetUpdateCheck(Application.LicenseManager, productShortName, Application.SefrWebConfig.UpdateInfoFileUrl);

                logger.DebugFormat("updateCheck：{0}", updateCheck);

                if (updateCheck != null)
                {
                    // Copies the current startup flag onto the update object before the view is
                    // built from it.
                    updateCheck.StartingUpdateChecked = Application.SefrAppConfig.StartingUpdateChecked;

                    var view = new UpdateInfoView(updateCheck, Application.Title);

                    // FrontView is applied before ShowDialog because ShowDialog blocks until the
                    // dialog closes.
                    Logic.SefrUtilities.FrontView(view);

                    view.ShowDialog();

                    // True only after the dialog has been shown and closed.
                    executeResult = true;
                }
            }

            logger.Info(LogUtilities.GetEndLog());

            return executeResult;
        }

        /// <summary>
        /// Returns null when licenseManager is null, when remaining days are negative, when
        /// CheckStart(false) returns false, or when UpdateInfo is null; otherwise it returns the
        /// filled update object.
        /// </summary>
        public static Belnedex.UpdateCheck.UpdateCheck GetUpdateCheck(LicenseManager licenseManager, string productShortName, string updateInfoFileUrl)
        {
            logger.Info(
                 LogUtilities.GetStartLog("LicenseManager:{0} - productShortName:{1} - updateInfoFileUrl:{2}",
                                    licenseManager, productShortName, updateInfoFileUrl));

            Belnedex.UpdateCheck.UpdateCheck updateCheck = null;

            logger.DebugFormat("licenseManager.ContractRemainderDays:{0}", licenseManager?.ContractRemainderDays);

            // With a null manager the lifted comparison null >= 0 is false, so the query is
            // skipped.
            if (licenseManager?.ContractRemainderDays >= 0)
            {
                // The previous override cursor is saved so that it is restored afterwards, rather
                // than cleared to null.
                var cursor = System.Windows.Input.Mouse.OverrideCursor;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // The executing assembly's version is passed as the installed version for
                // comparison, together with LicenseRegKey.
                updateCheck = new Belnedex.UpdateCheck.UpdateCheck(productShortName, updateInfoFileUrl, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, Application.LicenseRegKey);

                if (!updateCheck.CheckStart(false) || updateCheck.UpdateInfo == null)
                {
                    // Web情報取得に失敗
                    updateCheck = null;
                }

                // カーソルを戻す
                System.Windows.Input.Mouse.OverrideCursor = cursor;
            }

            logger.Info(
                 LogUtilities.GetEndLog("LicenseManager:{0} - productShortName:{1} - updateInfoFileUrl:{2}",
                                    licenseManager, productShortName, updateInfoFileUrl));

            return updateCheck;
        }

        /// <summary>
        /// Log4net logger named after the declaring type, shared by every method here.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 起動時の最新版確認を行います。
        /// </summary>
        public static ICommand UpdateCheckStart { get; set; } = new DelegateCommand(canUpdateCheckStart, updateCheckStartExecute);

        /// <summary>
        /// 最新版確認を行います。
        /// </summary>
        public static ICommand UpdateCheck { get; set; } = new DelegateCommand(CanUpdateCheck, UpdateCheckExecute);
    }
}
