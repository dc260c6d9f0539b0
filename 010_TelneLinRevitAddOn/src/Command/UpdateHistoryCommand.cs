using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// 更新履歴のページを開く
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class UpdateHistoryCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 有効状態判断
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            // URLを書式化
            var uri = Plugin.Core.Application.WebConfig?.UpdateHistoryUrlFormat;
            if (string.IsNullOrEmpty(uri))
            {
                MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.REVITリボン_更新履歴_タイトル)
                             + "を開くことができません。" + System.Environment.NewLine
                             + "アドレスを取得できませんでした。"
                             , StringUtility.GetMessage(RevitMessage.REVITリボン_更新履歴_タイトル), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return Result.Succeeded;
            }

            var v = Plugin.Core.Application.ProgramVersion;
            uri = string.Format(uri, v.Major, v.Minor, v.Build);
            SfRUtils.OpenUrl(uri, StringUtility.GetMessage(RevitMessage.REVITリボン_更新履歴_タイトル));

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
