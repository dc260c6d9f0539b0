/*
 * Manages the lifecycle of the Seacd project held in SefrDocument.Current while it is attached to
 * a Revit document. It creates a new project or loads one stored as JSON in the Revit project
 * information, and it saves it back to the same place or to a separate file. It also handles
 * closing the main window and decides whether the window may open. Each load and create path hooks
 * ProjectDoRecordChanged so later record changes rebuild the main view's bindings. Each save and
 * load switches to the invariant culture and a wait cursor, and restores both before returning.
 */
using Autodesk.Revit.UI;

using Belnedex.CommonEntity;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Command;
using static Belnedex.Seacd.Revit.Plugin.Core.Logic.ExternalEvents;
using Belnedex.Seacd.View;

using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.WPF;

using log4net;

using Microsoft.Win32;

using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// .:プロジェクトファイルロジック:.
    /// </summary>
    public static class ProjectFileLogic
    {

        //##################################################################################
        // 変数宣言(Private Static)
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        //##################################################################################
        // 関数定義(Public Static)

        public static bool TryExecuteFromAppStartType(Root.AppStartTypes startType)
        {
            // Start types other than New and Load fall to the default case and report failure
            // without touching the current document.
            switch (startType)
            {
                case Root.AppStartTypes.New:
                    return TryNewExecute();

                case Root.AppStartTypes.Load:
                    return TryLoadExecute();

                default:
                    return false;
            }
        }

        public static bool CanSeacdOpen(UIApplication applicationData)
        {
            // Without an active UI document there is nothing to attach to, so opening is refused.
            if (applicationData?.ActiveUIDocument == null)
                return false;

            // If no Revit document is linked yet, or linking is not allowed, opening is permitted
            // so a fresh session can start.
            if (Application.RevitDocument == null || !Application.CanLinkToRevit)
                return true;

            if (MainView.Current == null)
                return true;

            // When the main view already exists, opening is allowed only while it is hidden, which
            // keeps a second visible instance from being requested.
            return !MainView.Current.IsVisible;
        }

        public static bool CanExportSeacd()
        {
            // Export needs both the master data and the application configuration to be loaded.
            return MasterData.Current != null && AppConfig.Current != null;
        }

        public static bool TryNewExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            var project = new Belnedex.Seacd.Model.Project();

            // A project created here is marked as not new.
            project.IsNew = false;
            project.FilePath = SefrUtilities.GetProjectFilePath();
            // The shared counter is read and then incremented, so successive new projects receive
            // 1, 2, 3 and so on when it starts at 1.
            project.NewFileNumber = Belnedex.Seacd.Model.Project.NextNewFileNumber;
            // Removing the handler before adding it keeps it attached exactly once, even if this
            // project instance already had it.
            project.DoRecordChanged -= ProjectDoRecordChanged;
            project.DoRecordChanged += ProjectDoRecordChanged;

            Belnedex.Seacd.Model.Project.NextNewFileNumber++;

            project.Update();

            SefrDocument.Current = new SefrDocument { SeacdDocument = project };

            logger.Info(LogUtilities.GetEndLog());

            return true;
        }

        /// <summary>
        /// .:ウインドウ終了試行:.
        /// </summary>
        public static bool TryCloseWindow(bool showMessage = true)
        {
            logger.Info(LogUtilities.GetStartLog());

            logger.DebugFormat("Project.IsCurrent:{0} ", SefrDocument.IsCurrent);

            // With no current document the Revit link is also cleared and the close is reported as
            // not done.
            if (!SefrDocument.IsCurrent)
            {
                Application.RevitDocument = null;
                Application.CanLinkToRevit = false;
                return false;
            }

            // When showMessage is false the result stays No, so a silent close takes the discard
            // path.
            var closeDialogResult = MessageBoxResult.No;

            if (showMessage)
                closeDialogResult = Command.ViewCommands.ShowCloseMessageView();

            switch (closeDialogResult)
            {
                // Yes marks the document as saved and raises CloseSeacdEvent, so the write to
                // Revit happens in that external event handler rather than here.
                case MessageBoxResult.Yes: // Seacd → Revit
                    WorkViewLogic.Validation();
                    SefrDocument.Current.HasSaved = true;
                    CloseSeacdEvent.Raise();
                    break;
                // No only hides the main view and shows the space page window, so the Seacd data
                // stays in memory.
                case MessageBoxResult.No: // Seacd結果を廃棄
                    WorkViewLogic.Validation();
                    MainView.Current.Hide();
                    SefrUtilities.ShowWindowFromWorkViewKey(ModelConstants.WorkViewKeys.SpacePage);
                    break;
                // Any other result, such as Cancel, aborts the close and returns before the end
                // log is written.
                default:
                    return false;
            }


            logger.Info(LogUtilities.GetEndLog());

            return true;
        }

        /// <summary>
        /// .:Seacd設定ファイル出力試行:.
        /// </summary>
        public static bool TrySaveSeacdProjectData()
        {
            logger.Info(LogUtilities.GetStartLog());

            logger.DebugFormat("Project.IsCurrent:{0} ", SefrDocument.IsCurrent);

            if (!SefrDocument.IsCurrent)
                return false;

            WorkViewLogic.Validation();

            // The previous cursor is captured so the finally block can restore it however
            // serialization ends.
            var cursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;

            // The invariant culture makes numbers and dates serialize the same way whatever the
            // user's locale.
            var currentCulture = CultureTools.SetCurrentCulture(CultureInfo.InvariantCulture);

            try
            {
                // The whole SefrDocument is serialized to JSON and stored as a string entity on
                // the Revit ProjectInformation element, which is the same place TryLoadExecute
                // reads from.
                CustomParameterUtilities.SetStringEntity(Application.RevitDocument.ProjectInformation, EntityBase.SerializeJson(SefrDocument.Current));

                SefrDocument.Current.SeacdDocument.IsSaved = true;
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user and not rethrown, and the method still returns
                // true afterwards.
                ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n");
                ExceptionLogic.Show(ex);
            }
            finally
            {
                CultureTools.SetCurrentCulture(currentCulture);
                Mouse.OverrideCursor = cursor;
            }

            logger.Info(LogUtilities.GetEndLog());

            return true;
        }


        /// <summary>
        /// .:ロード処理試行:.
        /// </summary>
        public static bool TryLoadExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            var fileName = Path.GetFileName(Application.RevitDocument.PathName);
            // For an existing file such as C:\Work\Model.rvt the path stays in C:\Work; for a
            // document with no file on disk, the user's Documents folder is used instead.
            var path = (File.Exists(Application.RevitDocument.PathName) ? Path.GetDirectoryName(Application.RevitDocument.PathName) : Environment.GetFolderPath(Environment.SpecialFolder.Personal)) + @"\" + fileName;
            // The resulting FilePath has the Seacd extension in place of the Revit one, for
            // example Model.rvt becoming Model with that extension.
            var defPath = Path.ChangeExtension(path, RevitParams.ファイル_Seacd標準版ファイル拡張子);
            var cursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;

            var currentCulture = CultureTools.SetCurrentCulture(CultureInfo.InvariantCulture);

            SefrDocument sefrDocument = null;


            var entityStringKey = CustomParameterUtilities.GetEntityStringKey(Application.RevitDocument.ProjectInformation);

            var isValidate = false;


            try
            {
                // The first attempt reads the stored string as a full SefrDocument; a failure here
                // is swallowed on purpose so the fallback below can try the other format.
                sefrDocument = EntityBase.DeserializeJsonString<SefrDocument>(entityStringKey);

                if (sefrDocument.SeacdDocument != null)
                {
                    // On this path the culture and cursor are restored right away, because the
                    // finally block below only runs on the fallback path.
                    isValidate = true;
                    CultureTools.SetCurrentCulture(currentCulture);
                    Mouse.OverrideCursor = cursor;
                }

            }
            catch (Exception)
            {
            }

            // The fallback treats the stored string as a bare Project and wraps it in a new
            // SefrDocument stamped with format version 1.1.0.0.
            if (!isValidate)
            {
                sefrDocument = new SefrDocument();
                sefrDocument.Information.FormatVersion = SefrConstants.Version_1_1_0_0;

                try
                {
                    sefrDocument.SeacdDocument = EntityBase.DeserializeJsonString<Belnedex.Seacd.Model.Project>(entityStringKey);
                }
                catch (Exception ex)
                {
                    ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n");

                    // If neither format parses, the user sees an open error naming the Revit file,
                    // and loading stops with false.
                    ExceptionLogic.Show(new Exception(StringUtilities.GetMessage(CommonParams.ファイル_オープンエラー, Path.GetFileName(Application.RevitDocument.PathName), ex.Message)), MessageBoxImage.Exclamation);

                    logger.Info(LogUtilities.GetEndLog());

                    return false;
                }
                finally
                {
                    CultureTools.SetCurrentCulture(currentCulture);
                    Mouse.OverrideCursor = cursor;
                }



            }

            // A project that exceeds the limits of the running edition is rejected before it
            // becomes current.
            if (!EditionManager.ValidModelLimit(sefrDocument.SeacdDocument, Root.EditionMode))
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(CommonParams.ファイル_エディション編集不可, Application.RevitDocument.PathName, EditionManager.GetEditionText(Root.EditionMode)), Root.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                logger.Info(LogUtilities.GetEndLog());
                return false;
            }

            // The document is made current before Update runs.
            SefrDocument.Current = sefrDocument;
            sefrDocument.SeacdDocument.Update();

            sefrDocument.SeacdDocument.IsNew = false;
            sefrDocument.SeacdDocument.FilePath = defPath;
            sefrDocument.SeacdDocument.IsSaved = true;
            // The handler is attached only after the flags are set.
            sefrDocument.SeacdDocument.DoRecordChanged -= ProjectDoRecordChanged;
            sefrDocument.SeacdDocument.DoRecordChanged += ProjectDoRecordChanged;


            logger.Info(LogUtilities.GetEndLog());

            return true;
        }

        /// <summary>
        /// Seacdプロジェクト保存を試行する
        /// </summary>
        /// <returns></returns>
        public static bool TrySaveSeacdProject(Autodesk.Revit.DB.Document revitDocument)
        {
            // The SefrDocument is read straight from the Revit project information, not from
            // SefrDocument.Current.
            var sefrDoc = CustomParameterUtilities.GetEntity<SefrDocument>(revitDocument.ProjectInformation);
            if (sefrDoc == null)
            {
                MessageBoxUtility.MessageBox(
                    StringUtilities.GetMessage(@"{0}ファイルの出力に失敗しました。", RevitMessage.製品名_SeACD),
                    Application.Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                // A missing document still returns true after the message; only cancelling the
                // save dialog returns false.
                return true;
            }

            var dialog = new SaveFileDialog();

            dialog.Filter = SefrConstants.StandardApp_タイトル + "ファイル | *" + SefrConstants.StandardApp_拡張子;
            dialog.FileName = Path.GetFileNameWithoutExtension(revitDocument.Title) + SefrConstants.StandardApp_拡張子;
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // A closed or cancelled dialog gives a null result, which GetValueOrDefault turns into
            // false.
            if (!dialog.ShowDialog().GetValueOrDefault())
                return false;

            // The result of TrySaveSeacdFile is ignored, and the success message is shown
            // regardless.
            ProjectFileLogic.TrySaveSeacdFile(sefrDoc, dialog.FileName);
            MessageBoxUtility.MessageBox(
                StringUtilities.GetMessage(@"{0}ファイルを出力しました。", RevitMessage.製品名_SeACD),
                Application.Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);

            return true;
        }

        /// <summary>
        /// .:Seacdプロジェクト保存試行:.
        /// </summary>
        public static bool TrySaveSeacdFile(SefrDocument sefrDocument, String filePath)
        {
            // Only a null document is rejected; every other input returns true even when writing
            // fails.
            if (sefrDocument == null)
                return false;

            var cursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;

            var currentCulture = CultureTools.SetCurrentCulture(CultureInfo.InvariantCulture);

            try
            {
                // Two versions are recorded: the plugin assembly version on the wrapper and
                // Root.ProgramVersion on the inner project.
                sefrDocument.Information.ProgramVersion = Assembly.GetExecutingAssembly().GetName().Version;
                sefrDocument.SeacdDocument.Information.ProgramVersion = Root.ProgramVersion;
                ((EntityBase)sefrDocument.SeacdDocument).SaveFile(filePath);
                sefrDocument.SeacdDocument.IsSaved = true;
            }
            catch (Exception ex)
            {
                // Culture and cursor are restored before the error is shown so the dialog does not
                // appear under the wait cursor; finally restores them again harmlessly.
                CultureTools.SetCurrentCulture(currentCulture);
                Mouse.OverrideCursor = cursor;

                ExceptionLogic.Show(ex);
            }
            finally
            {
                CultureTools.SetCurrentCulture(currentCulture);
                Mouse.OverrideCursor = cursor;
            }

            return true;
        }

        /// <summary>
        /// プロジェクトデータ更新時にメインビューのビューモデルとバインドを再作成する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ProjectDoRecordChanged(object sender, EventArgs e)
        {
            // The view model is rebuilt before the bindings are reset, so the new bindings point
            // at fresh data.
            WorkViewLogic.RefreshViewModel(MainView.Current);
            WorkViewLogic.ResetViewBind(MainView.Current);
        }
    }
}
