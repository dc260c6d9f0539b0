/*
 * Runs the add-in's update check, either automatically at startup or on demand, and shows the
 * result. Both commands go through updateCheckDo, which picks a product name from the license
 * type, asks GetUpdateCheck for update information and, when some is found, shows it in a modal
 * UpdateInfoView. The startup command shows nothing when no dialog appears, while the manual
 * command then explains why in a message box. All of them read shared state from Application: the
 * license manager, the configs, the title and the version strings.
 */
using Autodesk.Revit.DB;
using Belnedex.UpdateCheck;
using AlriDex.Common;
using AlriDex.WPF;
using log4net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Command
{
    public static class SupportCommands
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region アップデートチェック

        //起動時に実行するアップデートチェック
        public static ICommand UpdateCheckStart { get; set; } = new GenericCommand(canUpdateCheckStart, updateCheckStartExecute);
        /// <summary>
        /// Enabled only when a license manager exists and the config asks for a check at startup,
        /// so a false IsExecUpdatecheck turns the automatic check off entirely.
        /// </summary>
        private static bool canUpdateCheckStart() { return Application.LicenseManager != null && Application.SfrConfig.IsExecUpdatecheck; }
        private static void updateCheckStartExecute() {
            logger.Info(LogUtility.GetStartLog());

            // The check runs inside ExceptionUtility.Try, and unlike the manual command no message
            // follows when no dialog was shown.
            ExceptionUtility.Try(() =>
            {
                updateCheckDo();
            });

            logger.Info(LogUtility.GetEndLog());
        }

        //アップデートチェック
        public static ICommand UpdateCheck { get; set; } = new GenericCommand(canUpdateCheck, updateCheckExecute);
        /// <summary>
        /// Unlike the startup command, this one ignores the IsExecUpdatecheck setting and needs
        /// only a license manager.
        /// </summary>
        private static bool canUpdateCheck() { return Application.LicenseManager != null; }
        private static void updateCheckExecute() {
            logger.Info(LogUtility.GetStartLog());

            ExceptionUtility.Try(() =>
            {
                bool status = updateCheckDo();
                logger.DebugFormat("status：{0}", status);
                // True means the update dialog was already shown and closed, so no further message
                // is needed.
                if (status){
                    return;
                }

                string title = StringUtility.GetMessage(CommonParams.最新版チェック_タイトル);
                logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Application.LicenseManager.ContractRemainderDays);

                // When no dialog appeared there are three outcomes: licensed with zero or more
                // contract days left gets the information message, licensed with negative days
                // gets the maintenance warning, and unlicensed gets the license warning. For
                // example, IsLicense true with ContractRemainderDays -3 takes the second branch.
                if (Application.LicenseManager.IsLicense && Application.LicenseManager.ContractRemainderDays >= 0)
                {
                    //最新版の情報なしです。
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(CommonParams.最新版チェック_最新版無し), title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    if (Application.LicenseManager.IsLicense)
                    { // 期間外警告
                        //メンテナンス終了日を経過しています。
                        MessageBoxUtility.MessageBox(StringUtility.GetMessage(CommonParams.最新版チェック_メンテナンス契約期間外), title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        //ライセンス認証を受けていません。<br/>ライセンス認証を行ってください。
                        MessageBoxUtility.MessageBox(StringUtility.GetMessage(CommonParams.最新版チェック_ライセンス認証無し), title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            });

            logger.Info(LogUtility.GetEndLog());
        }

        //アップデートチェック実行
        private static bool updateCheckDo() {
            logger.Info(LogUtility.GetStartLog());

            bool status = false;
            logger.DebugFormat("Application.LicenseManager：{0}", Application.LicenseManager);

            if (Application.LicenseManager != null){
                string productShortName = "";
                // Online licenses fill a format string with the Revit version, USB licenses use a
                // fixed name, and any other license type leaves the name empty.
                switch (Application.LicenseManager.LicenseType){
                    case LicenseManager.LicenseTypes.Online:
                        productShortName = string.Format(Application.ProgramNameForUpdateCheckOnline, Application.RevitVersion);
                        break;
                    case LicenseManager.LicenseTypes.USB:
                        productShortName = Application.ProgramNameForUpdateCheckUsb;
                        break;
                }

                Belnedex.UpdateCheck.UpdateCheck updateCheck = GetUpdateCheck(Application.LicenseManager, productShortName, Application.WebConfig.UpdateInfoFileUrl);
                logger.DebugFormat("updateCheck：{0}", updateCheck);
                if (updateCheck != null){
                    // Seeds the dialog's StartingUpdateChecked value from the same config setting
                    // that enables the startup check.
                    updateCheck.StartingUpdateChecked = Application.SfrConfig.IsExecUpdatecheck;
                    var view = new View.UpdateInfoView(updateCheck, Application.Title);
                    SfRUtils.FrontView(view);
                    // ShowDialog blocks until the user closes the window, and status becomes true
                    // only after that.
                    view.ShowDialog();

                    status = true;
                }
            }

            logger.Info(LogUtility.GetEndLog());

            return status;
        }

        //updateCheck取得処理
        public static Belnedex.UpdateCheck.UpdateCheck GetUpdateCheck(LicenseManager licenseManager, string productShortName, string updateInfoFileUrl)
        {
            logger.Info(LogUtility.GetStartLog("LicenseManager:{0} - productShortName:{1} - updateInfoFileUrl:{2}", licenseManager, productShortName, updateInfoFileUrl));

            Belnedex.UpdateCheck.UpdateCheck updateCheck = null;
            logger.DebugFormat("licenseManager.ContractRemainderDays:{0}", licenseManager?.ContractRemainderDays);
            // The lifted comparison is false when licenseManager is null or the contract days are
            // negative, so in both cases no request is made and null is returned.
            if (licenseManager?.ContractRemainderDays >= 0){
                // The previous override cursor is saved so it can be put back afterwards instead
                // of being reset to null.
                Cursor currentCrusr = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;

                //最新情報を取得
                updateCheck = new Belnedex.UpdateCheck.UpdateCheck(productShortName, updateInfoFileUrl, Application.ProgramVersion);

                // A failed check and a result without UpdateInfo both count as no update, so
                // callers only need to test for null.
                if (!updateCheck.CheckStart(false)
                    || updateCheck.UpdateInfo == null) {
                    updateCheck = null;
                }

                Mouse.OverrideCursor = currentCrusr;
            }

            logger.Info(LogUtility.GetEndLog("LicenseManager:{0} - productShortName:{1} - updateInfoFileUrl:{2}", licenseManager, productShortName, updateInfoFileUrl));

            return updateCheck;
        }
        #endregion

    }

}
