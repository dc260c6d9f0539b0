/*
 * Switches the license state from a ribbon button: when licensed, it asks the user and then
 * releases the license; otherwise it tries to activate one. All license state lives in
 * Application.LicenseManager and is read through Application.IsLicensed, so this class keeps no
 * state of its own. GetLicense checks, in turn, that a manager exists, that a product key is
 * present and that activation succeeded, and shows a different message for each outcome. Whatever
 * happens, the finally block refreshes the ribbon key icon through SefRApp.SetLicenseButtonIcon so
 * the icon matches the new state.
 */
using System;
using System.Reflection;
using System.Windows;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;

using AlriDex.WPF;
using log4net;
using Belnedex.Seacd.Revit.Plugin.Core;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;

using static Belnedex.Seacd.Revit.Plugin.Core.LicenseManager;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    /// ライセンス認証（SeACD for Revitリボン右のキーアイコンボタンを押下時）
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LicenseCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///  有効状態判断
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Only an active UI document is required, so the button stays usable while unlicensed,
            // which is the state in which activation is needed.
            return applicationData?.ActiveUIDocument != null;
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtilities.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            try
            {
                // ライセンス認証済みの場合
                if (Application.IsLicensed())
                {
                    // ライセンスを無効にするか？
                    if (MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.機能_無効確認),
                                                     Application.Title, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        ReleaseLicense();
                    }
                }
                else
                {
                    GetLicense();
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged after the finally block below refreshes the
                // icon. In that case the end log line and the return are skipped.
                throw;
            }
            finally
            {
                // This runs on success and on exception, so the icon shows the license state after
                // every attempt.
                SefRApp.SetLicenseButtonIcon();
            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }

        /// <summary>
        /// ライセンスを取得する
        /// </summary>
        private void GetLicense()
        {
            logger.Info(LogUtilities.GetStartLog());

            // With a null manager, no activation is tried and no message is shown.
            if (Application.LicenseManager == null)
            {
                //未保護モードなので何もしない
                return;
            }

            // 製品キーが記入されているかどうか
            if (Application.LicenseManager.IsProductKey)
            {
                // ライセンス認証実行（ReadOnly）
                Application.LicenseManager.TryActivate(ActivatePointTypes.ReadOnly);

                // Success is judged by reading IsLicense after TryActivate with
                // ActivatePointTypes.ReadOnly, not by anything TryActivate returns.
                if (Application.LicenseManager.IsLicense)
                {
                    // サーバ接続障害モードの場合
                    if (Application.LicenseManager.IsServerConnectionDisorderMode)
                    {
                        // In connection-disorder mode the user first sees that notice and then the
                        // normal success message, so activation still counts as successful.
                        Application.LicenseManager.ShowMessageConnectionDisorderStarting();
                    }

                    // After a successful activation, Application.DoUpdateCheckStart runs the
                    // update check right after this message.
                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.機能_有効完了),
                        Application.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    // アップデートチェック（手動起動）
                    Application.DoUpdateCheckStart();
                }
                else
                {
                    // ライセンス認証失敗のメッセージ表示
                    Application.LicenseManager.ShowMessageNonActivate();

                    logger.Debug("ライセンス認証失敗");
                }
            }
            else
            {
                // Without a product key, activation is never attempted. The same message text is
                // shown in an error box and written to the debug log.
                MessageBoxUtility.ErrorMessageBox(StringUtilities.GetMessage(RevitMessage.ライセンス_インストール不完全),
                    Application.Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                logger.Debug(StringUtilities.GetMessage(RevitMessage.ライセンス_インストール不完全));
            }
            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// ライセンスを無効にする
        /// </summary>
        private void ReleaseLicense()
        {
            // This is reached only from Execute, after IsLicensed returned true and the user
            // answered Yes. The completion message follows the release with no check in between.
            logger.Info(LogUtilities.GetStartLog());

            // ライセンスを開放する
            Application.LicenseManager.ReleaseLicense();

            MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.機能_無効完了),
                Application.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

            logger.Info(LogUtilities.GetEndLog());
        }
    }
}
