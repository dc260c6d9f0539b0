using System.Reflection;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;
using static Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.LicenseManager;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// 機能有効/無効(ライセンスの取得・解放)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LicenseGetReleaseCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 有効状態判断
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return applicationData?.ActiveUIDocument != null;
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            try
            {
                // ライセンス認証済みの場合
                if (Plugin.Core.Application.IsLicensed())
                {
                    // ライセンスを無効にするか？
                    if (MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.機能_無効確認),
                                                     Plugin.Core.Application.Title, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        releaseLicense();
                    }
                }
                else
                {
                    getLicense();
                }
            }
            finally
            {
                SfRApp.SetLicenseButtonIcon();
            }

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }

        /// <summary>
        /// ライセンスを取得する
        /// </summary>
        private void getLicense()
        {
            logger.Info(LogUtility.GetStartLog());

            var licenseManager = Plugin.Core.Application.LicenseManager;
            if (licenseManager == null)
            {
                return;
            }

            // 製品キーが記入されているかどうか
            if (licenseManager.IsProductKey)
            {
                licenseManager.TryActivate(ActivatePointTypes.起動時);
                if (licenseManager.IsLicense)
                {
                    // サーバ接続障害モードの場合
                    if (licenseManager.IsServerConnectionDisorderMode)
                    {
                        licenseManager.ShowMessageConnectionDisorderStarting();
                    }
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.機能_有効完了),
                        Plugin.Core.Application.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    // アップデートチェック
                    Plugin.Core.Application.DoUpdateCheckStart();
                }
                else
                {
                    // ライセンス認証失敗のメッセージ表示
                    licenseManager.ShowMessageNonActivate();
                    logger.Debug("ライセンス認証失敗");
                }
            }
            else
            {
                MessageBoxUtility.ErrorMessageBox(StringUtility.GetMessage(RevitMessage.ライセンス_インストール不完全),
                    Plugin.Core.Application.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// ライセンスを無効にする
        /// </summary>
        private void releaseLicense()
        {
            logger.Info(LogUtility.GetStartLog());

            Plugin.Core.Application.LicenseManager.ReleaseLicense();
            MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.機能_無効完了),
                Plugin.Core.Application.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
