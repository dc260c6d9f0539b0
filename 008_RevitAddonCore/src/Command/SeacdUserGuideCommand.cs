/*
 * Opens the online user guide in the default browser by passing a fixed URL to Process.Start. If
 * that throws, the exception is logged through ExceptionUtilities.DebugException and a task dialog
 * is shown, and the command returns Failed. The dialog reuses the operation manual's error title
 * and message texts, with Application.ProgramName filled in. Availability requires only an active
 * UI document, so no license is needed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  SeacD ユーザーガイドコマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SeacdUserGuideCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///  ユーザーガイド実行コマンド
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
                var url = "https://userguide.example/guide/";

                // The address is written to the debug log before the launch, so a failed launch
                // can be matched to the address that was tried.
                logger.DebugFormat("url:{0}", url);

                // Passing a URL to Process.Start uses shell execution, which opens it in the
                // registered browser.
                System.Diagnostics.Process.Start(url);

            }
            catch (Exception exception)
            {
                ExceptionUtilities.DebugException(exception, "■■■Exception Information■■■\r\n");

                var msg = StringUtilities.GetMessage(CommonParams.操作マニュアル_インストールエラー_メッセージ, Application.ProgramName);

                TaskDialog.Show(StringUtilities.GetMessage(CommonParams.操作マニュアル_インストールエラー_タイトル),msg);

                // This early return skips the end log line.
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
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            return true;
        }
    }
}
