/*
 * Re-saves every family file under a folder the user picks, by opening each one in Revit and
 * closing it with save. It then deletes any files that appeared in that folder during the pass.
 * Execute only fetches the active document and passes it to ConvertFamilies, which does all the
 * work inside ExceptionUtilities.Try. The order matters: the full file list is taken before any
 * family is opened, so the later comparison can tell new files from existing ones. The user
 * confirms after seeing the count, and nothing on disk changes before that answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.WPF;
using log4net;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;
using FolderBrowserDialog = AlriDex.WPF.FolderBrowserDialog;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  ファミリ変換コマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ConvertGenericFamiliesCommand : IExternalCommand, IExternalCommandAvailability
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
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            if (!Application.IsLicensed())
            {
                return false;
            }

            // The button is enabled only with an active UI document, a valid license and a project
            // that ProjectFileLogic.CanSeacdOpen accepts.
            return ProjectFileLogic.CanSeacdOpen(applicationData);
        }

        #region 外部コマンド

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

            // The document is needed only for its Application, which opens the family files; the
            // families are not loaded into this project.
            var document = commandData?.Application?.ActiveUIDocument?.Document;

            //rfaファイル変換
            ConvertFamilies(document);

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }

        #endregion

        #region privateメソッド

        /// <summary>
        /// rfaファイル変換
        /// </summary>
        /// <param name="revitDocument"></param>
        private void ConvertFamilies(Autodesk.Revit.DB.Document revitDocument)
        {
            logger.Info(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                var dialog = new FolderBrowserDialog
                {
                    Description = "変換元のrfaフォルダを指定してください。",
                    RootFolder = Environment.SpecialFolder.Desktop,
                    SelectedPath = "C:\\Windows",
                    ShowNewFolderButton = false,
                };

                // ShowDialog returns a nullable bool, so both false and null end the conversion
                // before any file is touched.
                if (dialog.ShowDialog() != true)
                {
                    return;
                }

                var folderPath = dialog.SelectedPath;

                // Both listings search subfolders too, so families in nested folders are converted
                // as well.
                var files = System.IO.Directory.GetFiles(folderPath, "*.rfa", System.IO.SearchOption.AllDirectories);    //フォルダ内ファイルリスト取得（*.rfaのみ)

                // This snapshot covers every file, not just rfa files, and serves as the baseline
                // for the cleanup after the loop.
                var beforeFiles = System.IO.Directory.GetFiles(folderPath, "*", System.IO.SearchOption.AllDirectories);    //フォルダ内ファイルリスト取得（一旦全部取る）

                int count = files.GetLength(0); //rfa数取得

                // Only an explicit Yes continues; No, Cancel or closing the box returns with
                // nothing changed. For example, with 3 families found, the prompt starts with the
                // count 3.
                if (MessageBoxUtility.MessageBox(count.ToString() + "個のrfaファミリがあります。\r\n" + "rfaファイルは上書き保存されます。\r\n" + "アップデートしますか？", "確認", MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                {
                    return;
                }

                foreach (var file in files)
                {
                    // Each family opens as a separate document. An exception from one file leaves
                    // the loop, so the remaining files are not converted and the cleanup does not
                    // run.
                    var familyDocument = revitDocument.Application.OpenDocumentFile(file); //family開く

                    var saveOptions = new SaveOptions();//保存じゃない説 close(true)でよい 
                    if (familyDocument != null)
                    {
                        // Close(true) saves the family over its own file before closing it; this
                        // is the overwrite the confirmation prompt warns about.
                        familyDocument.Close(true);
                    }
                }


                var afterFiles = System.IO.Directory.GetFiles(folderPath, "*", System.IO.SearchOption.AllDirectories);    //フォルダ内ファイルリスト取得（一旦全部取る）

                var afterFileList = new List<string>(afterFiles);

                var beforeFileList = new List<string>(beforeFiles);

                // Except keeps the paths present after the loop but not before, comparing them as
                // case-sensitive strings. For example, with a.rfa before and a.rfa plus a.0001.rfa
                // after, only a.0001.rfa is deleted. Files that existed beforehand are never
                // removed by this step.
                var deletedFiles = afterFileList.Except(beforeFileList);

                foreach (var file in deletedFiles)
                {
                    System.IO.File.Delete(file);
                }

                // This completion message appears only after every file has been opened and closed
                // and the cleanup has finished.
                MessageBoxUtility.MessageBox("変換処理が完了しました。", "確認", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            });

            logger.Info(LogUtilities.GetEndLog());
        }

        #endregion
    }
}
