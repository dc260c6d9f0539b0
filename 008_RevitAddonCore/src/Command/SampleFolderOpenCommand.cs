/*
 * Shows the local sample folder in Windows Explorer, with the sample project for the running Revit
 * version selected when that file exists. OpenForlder finds a Sample folder beside the executing
 * assembly and throws if it is missing. Otherwise it starts Explorer, either with a select switch
 * on the file or with the plain folder path. Execute turns any exception from that step into a
 * message box and a Failed result. Only an active UI document is needed to enable the button.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.WPF;
using log4net;
using System.Reflection;
using Belnedex.Seacd.Revit.Plugin.Core;
using AlriDex.Revit.Model;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  SampleFileフォルダオープンコマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SampleFolderOpenCommand : IExternalCommand, IExternalCommandAvailability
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
        ///  SampleFileフォルダオープンコマンド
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
                //sample フォルダパス
                OpenForlder();

            }
            catch (Exception)
            {
                // The exception, including the missing path in its text, is neither shown nor
                // logged. The user sees only the install error message, and the end log line is
                // skipped.
                MessageBoxUtility.MessageBox
                (
                    StringUtilities.GetMessage(StringUtilities.GetMessage(RevitMessage.サンプルデータ_インストールエラー_メッセージ, Application.Title))
                    , Application.Title
                    , MessageBoxButton.OK
                    , MessageBoxImage.Asterisk
                );

                return Result.Failed;
            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }

        /// <summary>
        /// フォルダオープン
        /// </summary>
        private void OpenForlder()
        {
            // The folder is found relative to the loaded add-in assembly, not the current
            // directory or the project file.
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Sample");

            if (!Directory.Exists(path))
            {
                // Execute's catch turns this exception into the install error message.
                throw new Exception("サンプルデータフォルダが存在しません。\r\n" + path);
            }

            //対象ファイルあるか
            var sampleFileName = "Revit " + Application.RevitVersion + " Sample.rvt";
            // For RevitVersion 2020, the file looked for is Sample\Revit 2020 Sample.rvt.
            var sampleFilePath = Path.Combine(path, sampleFileName);

            if (File.Exists(sampleFilePath))
            {
                Process.Start("EXPLORER.EXE", "/select" + ", " + "\"" + sampleFilePath + "\"");
            }
            else
            {
                // When the version's sample file is absent, the folder itself is opened.
                Process.Start("EXPLORER.EXE", "\"" + path + "\"");
            }
        }
    }
}
