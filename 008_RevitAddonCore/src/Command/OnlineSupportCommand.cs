/*
 * Builds the online support address from the current license and opens it in the default browser.
 * IsCommandAvailable enables the ribbon button only while a document is open. Execute reads
 * Plugin.Core.Application.LicenseManager, adds a query string chosen by license type and passes
 * the finished address to Process.Start. Any exception while building or opening the address is
 * logged and shown in a dialog rather than passed back to Revit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

/// <summary>
/// 基本設計：ツールバーリボンタブのコマンドファイル
/// </summary>
namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for this command, which only starts an external
    /// process and never edits the model.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
	public class OnlineSupportCommand : IExternalCommand, IExternalCommandAvailability
	{
	    private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// オンラインサポートURL表示可否フラグ
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			// The null-conditional gives false both for a null application and when no document is
			// active, so the button is disabled on the start screen.
			return applicationData?.ActiveUIDocument != null;
		}

        /// <summary>
        /// オンラインサポートURL表示コマンド実行
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			//開始ログ出力
            logger.Info(LogUtilities.GetStartLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                              commandData, message, elements));
			try
			{
				//指定されたURLでブラウザを開く
                string url = "https://www.vendor-portal.example/support/UserLogin.cgi";
                logger.DebugFormat("Application.LicenseManager:{0} ", Plugin.Core.Application.LicenseManager);
                // With no license manager, or a license type that matches neither case below, the
                // base address is opened with no query string.
                if (Plugin.Core.Application.LicenseManager != null) {
                    switch (Plugin.Core.Application.LicenseManager.LicenseType) {
                        case Plugin.Core.LicenseManager.LicenseTypes.クラウド:
                            // Each parameter takes a hyphen-separated key segment only if it
                            // exists, otherwise an empty value. For key A-B-C-D-E-F this gives
                            // XP9=A, XP2=B, XPD=C, XPG=D, XP1=E and XP8=F. Key A-B-C leaves XPG,
                            // XP1 and XP8 empty.
                            var pkSplit = Plugin.Core.Application.LicenseManager.ProductKey.Split('-');

                            url += "?mode=online";
                            url += "&XP1=" + ( pkSplit.Length >= 5 ? pkSplit[4] : "");
                            url += "&XP2=" + ( pkSplit.Length >= 2 ? pkSplit[1] : "");
                            url += "&XP3=" + "XV9R";
                            url += "&XP4=" + "2";
                            url += "&XP5=" + "0";
                            url += "&XP6=" + "6VB7";
                            // This is today plus the remaining contract days, written as an
                            // eight-digit yyyyMMdd value. With 30 days left it is the date 30 days
                            // ahead.
                            url += "&XP7=" + DateTime.Now.AddDays(Plugin.Core.Application.LicenseManager.ContractRemainderDays).ToString("yyyyMMdd");
                            url += "&XP8=" + ( pkSplit.Length >= 6 ? pkSplit[5] : "");
                            url += "&XP9=" + ( pkSplit.Length >= 1 ? pkSplit[0] : "");
                            url += "&XPA=" + "1";
                            url += "&XPB=" + "4CQ5";
                            url += "&XPC=" + "0";
                            url += "&XPD=" + ( pkSplit.Length >= 3 ? pkSplit[2] : "");
                            url += "&XPE=" + Plugin.Core.Application.LicenseManager.UserNumber.ToString();
                            url += "&XPF=" + Plugin.Core.Application.LicenseManager.AppNumberOfUniversal.ToString();
                            url += "&XPG=" + ( pkSplit.Length >= 4 ? pkSplit[3] : "");
                            break;
                        case Plugin.Core.LicenseManager.LicenseTypes.USB:
                            // The USB case sends the whole product key without splitting it,
                            // together with the universal app number.
                            url += "?mode=usb";
                            url += "&app=" + Plugin.Core.Application.LicenseManager.AppNumberOfUniversal.ToString();
                            url += "&pkey=" + Plugin.Core.Application.LicenseManager.ProductKey;
                            break;
                    }
                }
                Process.Start(url);
			}
			catch (Exception ex)
			{
				//[EXCEPTIONログ出力] 
				ExceptionUtilities.DebugException(ex);
                // オンライン確認WEBサイトを開くことができない場合
                TaskDialog.Show(StringUtilities.GetMessage(CommonParams.オンラインサポート_表示エラー_タイトル),
                                StringUtilities.GetMessage(CommonParams.オンラインサポート_表示エラー_メッセージ));
                // The dialog is the only feedback. Because the result is still Succeeded, Revit
                // adds no message of its own, and the end log is skipped.
                return Result.Succeeded;
            }

            //終了ログ出力
            logger.Info(LogUtilities.GetEndLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                            commandData, message, elements));
            return Result.Succeeded;
        }
	}
}
