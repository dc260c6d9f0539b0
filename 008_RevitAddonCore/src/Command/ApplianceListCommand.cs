/*
 * Opens a PDF list of supported equipment from the manual folder, using the program associated
 * with the file type. Execute builds the path and starts the shell process. On any exception it
 * logs the details and shows a task dialog naming Application.ProgramName, then returns Failed.
 * IsCommandAvailable needs only an active UI document, so the button works without a license.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;
using AlriDex.Revit.Model;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  取扱機器一覧コマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ApplianceListCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region 外部コマンド
        /// <summary>
        ///  取扱機器一覧コマンド実行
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
                // 取扱機器一覧pdfを起動
                var manualFilePath = Path.Combine(SefRApp.ManualFolderPath, StringUtilities.GetMessage("SeACD for Revit取り扱い機器一覧.pdf"));

                logger.DebugFormat("pdfPath:{0}", manualFilePath);

                // Process.Start with a file path opens the file through the shell. A missing file
                // or a missing PDF viewer throws, and the catch below handles it.
                Process.Start(manualFilePath);

            }
            catch (Exception exception)
            {
                ExceptionUtilities.DebugException(exception, "■■■Exception Information■■■\r\n");

                TaskDialog.Show(StringUtilities.GetMessage(CommonParams.マニュアル_インストールエラー_タイトル),
                    StringUtilities.GetMessage(CommonParams.マニュアル_インストールエラー_メッセージ, Application.ProgramName));

                // This early return skips the end log line, so a failed run leaves only the start
                // entry in the log.
                return Result.Failed;
            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }
        /// <summary>
        /// 有効状態判断
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return applicationData?.ActiveUIDocument != null;
        }
    }
    #endregion

}
