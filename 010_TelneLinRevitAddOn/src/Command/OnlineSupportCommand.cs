using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// オンラインサポートページを開く(ライセンス情報をURLに付ける)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OnlineSupportCommand : IExternalCommand, IExternalCommandAvailability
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

            string url = Plugin.Core.Application.OnlineSupportUrl;
            var licenseManager = Plugin.Core.Application.LicenseManager;
            if (licenseManager != null)
            {
                switch (licenseManager.LicenseType)
                {
                    case Plugin.Core.LicenseManager.LicenseTypes.Online:
                        var pkSplit = licenseManager.ProductKey.Split('-');
                        url += "?mode=online";
                        url += "&XP1=" + (pkSplit.Length >= 5 ? pkSplit[4] : "");
                        url += "&XP2=" + (pkSplit.Length >= 2 ? pkSplit[1] : "");
                        url += "&XP3=" + "XV9R";
                        url += "&XP4=" + "2";
                        url += "&XP5=" + "0";
                        url += "&XP6=" + "6VB7";
                        url += "&XP7=" + DateTime.Now.AddDays(licenseManager.ContractRemainderDays).ToString("yyyyMMdd");
                        url += "&XP8=" + (pkSplit.Length >= 6 ? pkSplit[5] : "");
                        url += "&XP9=" + (pkSplit.Length >= 1 ? pkSplit[0] : "");
                        url += "&XPA=" + "1";
                        url += "&XPB=" + "4CQ5";
                        url += "&XPC=" + "0";
                        url += "&XPD=" + (pkSplit.Length >= 3 ? pkSplit[2] : "");
                        url += "&XPE=" + licenseManager.UserNumber.ToString();
                        url += "&XPF=" + licenseManager.AppNumberOfUniversal.ToString();
                        url += "&XPG=" + (pkSplit.Length >= 4 ? pkSplit[3] : "");
                        break;
                    case Plugin.Core.LicenseManager.LicenseTypes.USB:
                        url += "?mode=usb";
                        url += "&app=" + licenseManager.AppNumberOfUniversal.ToString();
                        url += "&pkey=" + licenseManager.ProductKey;
                        break;
                }
            }

            SfRUtils.OpenUrl(url, StringUtility.GetMessage(CommonParams.オンラインサポート_表示エラー_タイトル));

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
