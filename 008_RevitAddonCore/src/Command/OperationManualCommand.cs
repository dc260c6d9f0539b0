/*
 * Opens the operation manual PDF from the manual folder with the program Windows associates with
 * it. The file name comes from a message resource formatted with the application title, and the
 * full path is logged before opening. If the file is missing or cannot be opened, the exception is
 * logged and an installation error dialog naming the program is shown. The command then returns
 * Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

/// <summary>
/// 基本設計：ツールバーリボンタブのコマンドファイル
/// </summary>
namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
	public class OperationManualCommand : IExternalCommand, IExternalCommandAvailability
	{
	    private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 操作マニュアルコマンド実行
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //開始ログ出力
            logger.Info(LogUtilities.GetStartLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                              commandData, message, elements));
            // アドインフォルダのパスを取得
            string docPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            try
            {
                // 操作マニュアルファイルの絶対パスを設定
                string pdfPath = Path.Combine(SefRApp.ManualFolderPath,
                        StringUtilities.GetMessage(CommonParams.ファイル_forRevit操作マニュアル_ファイル名, Plugin.Core.Application.Title));
                logger.DebugFormat(@"pdfPath:{0}", pdfPath);
                // Process.Start hands the path to the shell. A missing file or a missing PDF
                // viewer throws here and goes to the catch block.
                Process.Start(pdfPath);
            }
            catch (Exception ex)
            {
                //[EXCEPTIONログ出力] 
                ExceptionUtilities.DebugException(ex);

                // 操作マニュアルを開くことができない場合
                TaskDialog.Show(StringUtilities.GetMessage(CommonParams.マニュアル_インストールエラー_タイトル),
                                StringUtilities.GetMessage(CommonParams.マニュアル_インストールエラー_メッセージ, Plugin.Core.Application.ProgramName));
                // Returning here skips the end log, so a failed run leaves only the start entry.
                return Result.Failed;
            }

            //終了ログ出力
            logger.Info(LogUtilities.GetEndLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                            commandData, message, elements));
            return Result.Succeeded;
        }

        /// <summary>
        /// 操作マニュアルコマンド可否フラグ
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			// Gives false when no document is active or applicationData is null, so the button is
			// disabled on the start screen.
			return applicationData?.ActiveUIDocument != null;
		}
	}
}
