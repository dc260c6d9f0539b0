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
    /// Revit のサンプルファイルをダウンロードする(Revitのバージョンごとのサンプルを開く)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DownloadSampleFileCommand : IExternalCommand, IExternalCommandAvailability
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

            var url = Plugin.Core.Application.WebConfig?.RevitResourceDir;
            var sample = "Revit " + Plugin.Core.Application.RevitVersion + " Sample.rvt";
            SfRUtils.OpenUrl(url + "/" + "Revit " + Plugin.Core.Application.RevitVersion + "/" + sample, Plugin.Core.Application.Title);

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
