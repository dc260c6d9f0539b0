/*
 * Opens the operation manual, a file in SefRApp.ManualFolderPath whose name comes from
 * StringUtilities.GetMessage with CommonParams.ファイル_操作マニュアル_ファイル名, using the program associated
 * with its type. If it fails to start, the exception is logged through
 * ExceptionUtilities.DebugException and a task dialog naming Application.ProgramName is shown,
 * then the command returns Failed. Availability needs only an active UI document.
 */
using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;
using System.Reflection;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  SeacD 操作マニュアルコマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SeacdOperationManualCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///  操作マニュアル実行コマンド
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
                // Process.Start with a plain file path goes through the shell, so a missing file
                // or a missing handler throws here.
                Process.Start(Path.Combine(SefRApp.ManualFolderPath, StringUtilities.GetMessage(CommonParams.ファイル_操作マニュアル_ファイル名)));
            }
            catch (Exception exception)
            {
                ExceptionUtilities.DebugException(exception, "■■■Exception Information■■■\r\n");

                TaskDialog.Show(StringUtilities.GetMessage(CommonParams.操作マニュアル_インストールエラー_タイトル),
                    StringUtilities.GetMessage(CommonParams.操作マニュアル_インストールエラー_メッセージ, Application.ProgramName));

                // This early return skips the end log line, so a failed run leaves only the start
                // entry.
                return Result.Failed;

            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }

        /// <summary>
        ///  有効状態判断
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // There is no license check, so the manual can be opened before activation.
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            return true;
        }
    }
}
