/*
 * Opens a download link for the sample project that matches the running Revit version. The link is
 * built from Application.SefrWebConfig.RevitResourceDir, a folder named after the version, and the
 * sample file name, and is passed to SefrUtilities.OpenUrl. Any exception is swallowed, so the
 * command always ends with Succeeded.
 */
using System;
using System.Reflection;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;

using log4net;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    /// サンプルファイルダウンロードメニューコマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    // ReSharper disable once InconsistentNaming
    public class SampleFileDownloadCommand : IExternalCommand, IExternalCommandAvailability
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
                // With a null SefrWebConfig, url is null, and the string concatenation below
                // treats it as empty, so the link then starts with "/".
                var url = Application.SefrWebConfig?.RevitResourceDir;
                var sample = "Revit " + Application.RevitVersion + " Sample.rvt";

                // For RevitVersion 2020 and a base X, the link becomes X/Revit 2020/Revit 2020
                // Sample.rvt; the local sample supplies only the last segment.
                SefrUtilities.OpenUrl(url + "/" + "Revit " + Application.RevitVersion + "/" + sample, Application.Title);

            }
            catch (Exception)
            {
                //ログ出さない
            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }
    }
}
