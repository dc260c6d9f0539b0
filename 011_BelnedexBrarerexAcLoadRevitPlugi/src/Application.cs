/*
 * Connects Revit commands and events to a static session that tracks one linked Revit document,
 * its stored model data and the main and 3D viewer windows. The open commands reject unsaved
 * documents, read or rebuild the stored data, and then either create the main window on first use
 * or refresh and reshow the existing one. Document-closing and view-activation handlers keep
 * RvtDocument and IsRevitLinkableStatus in step with which document is active, and application
 * closing releases any held license. The path constants, license manager and update-check helpers
 * are shared static state that the rest of the add-in reads.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Main;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad.Presentation;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.CustomParams;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Command;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.WebFileUpdater;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using static Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.LicenseManager;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Properties;
using log4net;
using AlriDex.Geometory;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Autodesk.Revit.Exceptions;
using System.Windows.Controls;
using AlriDex.ThreeDViewer.SALFR.TelneLin;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core
{
    /// <summary>
    /// Revit Addin Application
    /// </summary>
    public class Application
    {
        /// <summary>
        /// レジストリキー コンバーターのインストール場所(値)
        /// </summary>
        public const string InstallFolderRegValueName = "InstallFolder";

        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// BrarerexSchemaData
        /// </summary>
        public static BrarerexExSchemaStrage BrarerexModelData { get; set; }

        /// <summary>
        /// BrarerexRoot
        /// </summary>
        public static Root BrarerexRoot { get; set; } = null;

        /// <summary>
        /// SfrConfig
        /// </summary>
        public static SfrAppConfig SfrConfig { get; set; } = null;

        /// <summary>
        /// ユーザーマッピング Application
        /// </summary>
        public static UserMapping.App UserMappingApp { get; set; } = null;

        /// <summary>
        /// 3次元ビューワー
        /// </summary>
        public static SALER3DViewerWindow Saler3DViewWindow { get; set; } = null;

        /// <summary>
        /// Stabro連携対象ドキュメント
        /// </summary>
        public static Autodesk.Revit.DB.Document RvtDocument { get; set; } = null;

        /// <summary>
        /// Stabro連携対象UIドキュメント
        /// </summary>
        public static UIDocument RvtUIDocument { get; set; } = null;

        /// <summary>
        /// BRAREREXRevit連携可能ステータス
        /// </summary>
        public static bool IsRevitLinkableStatus { get; set; }

        /// <summary>
        /// ライセンスマネージャー
        /// </summary>
        public static LicenseManager LicenseManager { get; set; } = null;

        /// <summary>
        /// ToRevitExternalEventの変更ハンドラ
        /// </summary>
        public static ToRevitExternalEvent ToRevitEventHandler { get; set; }

        /// <summary>
        /// ToRevitEvent
        /// </summary>
        public static ExternalEvent ToRevitEvent { get; set; }

        /// <summary>
        ///　RevitVersion
        /// </summary>
        public static string RevitVersion { get; set; }

        /// <summary>
        /// 設定フォルダ名
        /// </summary>
        public static readonly string ConfigDirName = "Config";

        /// <summary>
        /// 発行元
        /// </summary>
        public static readonly string ProgramCompanyName = "Belnedex System Planning";

        /// <summary>
        /// 製品名
        /// </summary>
        public static readonly string ProgramName = "TelneLin for Revit";

        /// <summary>
        /// ライセンス数(汎用)
        /// </summary>
        public static readonly int AppNumberOfUniversal = 243;

        /// <summary>
        /// ライセンス数(社内)
        /// </summary>
        public static readonly int AppNumberOfInCompany = 255;

        /// <summary>
        /// 製品キー 頭
        /// </summary>
        public static readonly string ProductKeyFirstName = "SFR";

        /// <summary>
        /// 教えてStabrofR用製品キーのオンラインUPDATE名
        /// </summary>
        public static readonly string ProgramNameForUpdateCheckOnline = "Sfr_{0}_Online";

        /// <summary>
        /// プラグインのアセンブリ
        /// </summary>
        public static readonly Assembly Assembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// Static readonly initializers run in textual order, so AssemblyName, AssemblyDirPath and
        /// every path built from them depend on Assembly being declared above them. Moving a
        /// dependent field above its source would make it read null during type initialization.
        /// </summary>
        public static readonly AssemblyName AssemblyName = Assembly.GetName();

        /// <summary>
        /// The plugin's folder, taken from the executing assembly's location. The user-mapping
        /// executable path and the setup copy of the web config are both resolved relative to it.
        /// </summary>
        public static readonly string AssemblyDirPath = Path.GetDirectoryName(Assembly.Location);

        public static readonly string UserMappingAssemblyName = Path.Combine(AssemblyDirPath, "Belnedex.Brarerex.AcLoad.Revit.UserMapping.exe");

        /// <summary>
        /// Per-user data root, combining the local application data folder with a subfolder taken
        /// from application settings. ConfigDirPath, EnviromentConfigFilePath and
        /// Constant.AppUserDataPath are all built on this value.
        /// </summary>
        public static readonly string AppDataRootDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Properties.Settings.Default.AppDataSubDirPath);

        /// <summary>
        /// Window and message-box title, formed by joining two resource strings.
        /// </summary>
        public static readonly string Title = RevitMessage.製品名_BRAREREX_負荷計算 + RevitMessage.製品名_forRevit;

        /// <summary>
        /// 教えてSTABROforRevit用オンラインサポートページ
        /// </summary>
        public static readonly string OnlineSupportUrl = "https://www.vendor-support.example/support/UserLogin.cgi";

        /// <summary>
        /// 教えてSTABROforRevit用オンラインユーザーガイドページ
        /// </summary>
        public static readonly string OnlineUserGuideUrl = "https://teachme.jp/43512/f/roomFrsb9yXm/";

        /// <summary>
        /// ユーザーマッピングの初期名称
        /// </summary>
        public static readonly string UserMappingAppDomainName = "AD UserMaster";

        /// <summary>
        /// 格納ファイル名
        /// </summary>
        public static readonly string ReadBrarerexFileName = "temp.issal6";

        /// <summary>
        /// マッピングファイル名
        /// </summary>
        public static readonly string UserMappingFileName = "AlmMappingData.json";

        /// <summary>
        /// ユーザーマスターファイル名
        /// </summary>
        public static readonly string UserMasterFileName = "SfrVariableData.json";

        /// <summary>
        /// マッピング設定(単体)のアセンブリ名(exe名)
        /// </summary>
        public static readonly string UserStructureEditFileName = "Belnedex.Brarerex.AcLoad.Revit.UserMapping.exe";

        /// <summary>
        /// 環境定義フォルダパス
        /// </summary>
        public static readonly string ConfigDirPath = Path.Combine(AppDataRootDirPath, ConfigDirName);

        /// <summary>
        /// 環境定義ファイルパス
        /// </summary>
        public static readonly string EnviromentConfigFilePath = Path.Combine(ConfigDirPath, Properties.Settings.Default.EnvConfigFile);

        /// <summary>
        /// プログラム バージョン(プラグイン)
        /// </summary>
        public static readonly Version ProgramVersion = Assembly.GetName().Version;

        /// <summary>
        /// Web環境定義ファイルパス
        /// </summary>
        public static readonly string WebConfigFilePath = Path.Combine(ConfigDirPath, WebConfig.ConfigFileName);

        /// <summary>
        /// セットアップフォルダ内 Web環境定義ファイルパス
        /// </summary>
        public static readonly string SetupWebConfigFilePath = Path.Combine(Path.Combine(AssemblyDirPath, WebConfig.DefaultConfigDirName), WebConfig.ConfigFileName);

        /// <summary>
        /// 教えてStabrofR用製品キーのUSB UPDATE名
        /// </summary>
        public static readonly string ProgramNameForUpdateCheckUsb = "SfrU";

        /// <summary>
        /// Web環境定義
        /// </summary>
        public static readonly WebConfig WebConfig = WebConfig.LoadAndUpdateFile("Belnedex.BrarerexForRevit.Config.", 10000, SetupWebConfigFilePath, WebConfigFilePath);

        /// <summary>
        /// Process-wide flag that keeps DoUpdateCheckStart from launching the start-up update check
        /// more than once. It is set only after the command has actually executed.
        /// </summary>
        private static bool isAlreadyStartingUpdateChecked = false;

        /// <summary>
        /// The private constructor prevents instances; every member is static and is reached
        /// through the class name.
        /// </summary>
        private Application()
        {
        }

        /// <summary>
        /// Brarerex デバッグ起動
        /// </summary>
        public static bool OnDebugBrarerexOpenExecute(
            Autodesk.Revit.UI.ExternalCommandData commandData,
            BrarerexExSchemaStrage schemaStrageData,
            bool isNewDocument = true)
        {
            // Any exception from loading or showing the windows is caught below and shown in a
            // detail window instead of reaching Revit.
            try
            {
                // The active UI document and its document become the linked pair that the close
                // and view-activation handlers compare against later.
                RvtUIDocument = commandData.Application.ActiveUIDocument;
                RvtDocument = RvtUIDocument.Document;
                // An unsaved document has an empty PathName, and IsBrarerexLinkedDocument matches
                // documents by that path, so linking is refused until the user saves.
                if (string.IsNullOrEmpty(RvtDocument.PathName))
                {
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.起動処理_未保存, RevitMessage.製品名_BRAREREX), "", MessageBoxButton.OK, MessageBoxImage.Information);
                    // This is the only path that returns false; the method returns true both after
                    // a successful start and after a caught error.
                    return false;
                }
                // Unlike OnBrarerexOpenExecute, this path uses the schema data passed in by the
                // caller instead of reading it from the document.
                BrarerexModelData = schemaStrageData;
                IsRevitLinkableStatus = true;

                // A null main window means this is the first launch in the session; otherwise the
                // existing window is refreshed and reused.
                if (Root.CurrentMainWindow == null)
                {
                    startBrarerexExectute(isNewDocument);
                }
                else
                {
                    restartBrarerexExectute(isNewDocument);
                }
            }
            catch (Exception exception)
            {
                // Builds the error notice from the exception message, with the stack trace carried
                // in Tag for the detail view.
                Notification notification = new Notification
                {
                    Title = Application.Title,
                    Message = "予期せぬエラーが発生しました。\r\n理由:\r\n" + exception.Message,
                    Tag = exception.StackTrace
                };
                SfRUtils.ShowMessageDetailWindow(notification);
            }
            return true;
        }

        /// <summary>
        /// Stabro起動処理実行
        /// </summary>
        public static Result OnBrarerexOpenExecute(
            ExternalCommandData commandData,
            ref string message,
            ElementSet elements,
            bool doReAnalyze)
        {
            // A null commandData fails immediately, before anything is logged.
            if (commandData == null)
            {
                return Result.Failed;
            }

            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            try
            {
                RvtUIDocument = commandData.Application.ActiveUIDocument;
                RvtDocument = RvtUIDocument.Document;
                // An unsaved document returns Succeeded after the message, so Revit does not also
                // show its own failure dialog.
                if (string.IsNullOrEmpty(RvtDocument.PathName))
                {
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.起動処理_未保存, RevitMessage.製品名_BRAREREX), "", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Returns without changing the linked-document state beyond the two
                    // assignments above.
                    return Result.Succeeded;
                }

                // isCreateNewWizard is true when the project information holds no data stored
                // under the Brarerex key.
                bool isCreateNewWizard = true;
                var strage = new CustomParamStorage();
                isCreateNewWizard = !strage.IsExistsData(CustomParamStorage.SystemReferenceKey.Brarerex, RvtDocument?.ProjectInformation);
                // Without stored data, only a re-analysis can continue. Example: no data and
                // doReAnalyze false gives Cancelled; no data and doReAnalyze true opens the wizard
                // in new mode; stored data and doReAnalyze false opens with the saved data.
                if (isCreateNewWizard && !doReAnalyze)
                {
                    return Result.Cancelled;
                }

                // Reads the stored schema data from the active document. It is also read when
                // nothing is stored yet, because the wizard and SetAlmDocument fill it in
                // afterwards.
                BrarerexExSchemaStrage brarerexModelData = SfRUtils.GetBrarerexExSchemaStrage(RvtUIDocument.Document);

                // The phase check runs only for saved data: the saved PhaseText must still appear
                // in PhaseList, otherwise the user is told and nothing is opened.
                if (!isCreateNewWizard)
                {
                    //対象のフェーズが存在している場合
                    if (!brarerexModelData.AnalyzeArgs.PhaseList.Contains(brarerexModelData.AnalyzeArgs.PhaseText))
                    {
                        MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.起動処理_フェーズ未存在, RevitMessage.製品名_BRAREREX), "", MessageBoxButton.OK, MessageBoxImage.Information);
                        return Result.Succeeded;
                    }
                }

                // Re-analysis shows the wizard first; only an explicit false result stops here and
                // returns Succeeded without opening any window.
                if (doReAnalyze)
                {
                    if (SfRUtils.ShowWindowWizard(brarerexModelData, isCreateNewWizard) == false)
                    {
                        return Result.Succeeded;
                    }

                    // Sets the exception group before the data is gathered, and the messages
                    // collected during that call are shown by ShowExceptionManagerMessage right
                    // after.
                    ExceptionManager.CurrentGroupName = SfRConst.ExceptionGroup_STABRO連携;

                    // Stabroデータを取得
                    brarerexModelData.SetAlmDocument(isCreateNewWizard);

                    SfRUtils.ShowExceptionManagerMessage(logger);
                }

                // Publishes the data to the static property that start and restart both read.
                BrarerexModelData = brarerexModelData;
                // Room and zone loads are replaced with empty lists on every open, so the windows
                // never receive load results left over from an earlier run.
                BrarerexModelData.AlmDocument.RoomLoads = new List<RoomLoad>();
                BrarerexModelData.AlmDocument.ZoneLoads = new List<ZoneLoad>();

                // Marks the link as active so IsCanBrarerexOpen and the view-activation handler
                // treat this document as linked.
                IsRevitLinkableStatus = true;

                // isCreateNewWizard is passed on as the isNewDocument flag, so a freshly created
                // data set is loaded as a new document.
                if (Root.CurrentMainWindow == null)
                {
                    startBrarerexExectute(isCreateNewWizard);
                }
                else
                {
                    restartBrarerexExectute(isCreateNewWizard);
                }
            }
            catch (Exception exception)
            {
                // Unlike the debug path, this notice also attaches the log file contents and puts
                // commandData into the title.
                Notification notification = new Notification
                {
                    Title = Application.Title + " - " + commandData,
                    Message = "予期せぬエラーが発生しました。\r\n理由:\r\n" + exception.Message,
                    Tag = exception.StackTrace,
                    Content = SfRUtils.GetLogFile(logger)
                };
                // The failure is written to the log at fatal level before the window is shown; the
                // method still goes on to log the end entry and return Succeeded.
                logger.FatalFormat("タイトル：{0}\r\n説明：\r\n{1}\r\n詳細：\r\n{2}", commandData, notification.Message, notification.Tag);
                SfRUtils.ShowMessageDetailWindow(notification);
            }

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }

        /// <summary>
        /// STABROの初期化処理
        /// </summary>
        private static void initializeBrarerex()
        {
            // アプリケーション共通(URI,PATH等)を設定
            Constant.AppUri = new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName.Split(",".ToCharArray()).First() + ";component", UriKind.Absolute);
            // Constant.AppUri, assigned above, is a WPF pack URI built from the assembly's simple
            // name, which is the part of FullName before the first comma.
            Constant.AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The shared user-data path points to the same per-user root as this class's config
            // paths.
            Constant.AppUserDataPath = Application.AppDataRootDirPath;

            // The main window is created only after the Constant values are assigned. Callers
            // invoke this method only when no main window exists yet.
            Root.CurrentMainWindow = new MainWindow();
        }

        /// <summary>
        /// Stabroを起動処理を実行
        /// </summary>
        private static void startBrarerexExectute(bool isNewDocument)
        {
            // Linking is marked active again here, matching the value set by both open commands.
            IsRevitLinkableStatus = true;

            //PluginManagerのプラグインフォルダにプラグインをロード
            string myPath = Assembly.Location;
            // Registers this plugin's own assembly with PluginManager; OnRvtApplicationClosing
            // later calls PluginManager's exit hook.
            PluginManager.Current.LoadPluginAssembly(myPath);

            //外部要求イベント取得
            ExceptionUtility.Try(() =>
            {
                // The handler and the ExternalEvent are created once, on first start, from within
                // a Revit command. This is the API context in which Revit allows
                // ExternalEvent.Create.
                ToRevitEventHandler = new ToRevitExternalEvent();
                // ToRevitEvent is the event later raised to run ToRevitEventHandler in Revit's API
                // context.
                ToRevitEvent = ExternalEvent.Create(ToRevitEventHandler);
            });

            // Builds the main window, so the SetBrarerexData call that follows has a window to
            // fill.
            initializeBrarerex();

            //対象フェーズのアドインデータを取得
            SfRUtils.SetBrarerexData(BrarerexModelData, Root.CurrentMainWindow, isNewDocument);
            // The main window is shown before the 3D viewer is created, because the viewer is
            // given the main window as an argument.
            Root.CurrentMainWindow.Show();
            ExceptionUtility.Try(() =>
            {
                // Saler3DViewWindow keeps its previous value if creating the viewer throws, which
                // is why it is null-checked below.
                Saler3DViewWindow = SfRUtils.ShowWindow3DViewer(BrarerexModelData, Root.CurrentMainWindow);
            });
            // Passes the viewer, which may be null, to the error-logging helper together with the
            // model data.
            SfRUtils.ErrorLog3DViewer(BrarerexModelData, Saler3DViewWindow, logger);

            PresentationUtility.RestoreFromAppearanceInfo(Root.CurrentMainWindow);
            // The saved appearance is restored only for windows that exist; the main window always
            // exists at this point.
            if (Saler3DViewWindow != null)
            {
                PresentationUtility.RestoreFromAppearanceInfo(Saler3DViewWindow);
            }
        }

        /// <summary>
        /// Stabroを起動処理を再実行
        /// </summary>
        private static void restartBrarerexExectute(bool isNewDocument)
        {
            // Restart path: the main window already exists, and only its data and visibility are
            // refreshed.
            logger.DebugFormat("Application.Document:{0}", RvtDocument);

            SfRUtils.SetBrarerexData(BrarerexModelData, Root.CurrentMainWindow, isNewDocument);
            // OnRvtDocumentClosing hides the main window rather than closing it, so it is shown
            // again here.
            if (!Root.CurrentMainWindow.IsVisible)
            {
                Root.CurrentMainWindow.Show();
            }
            // Activate brings the window to the front even when it was already visible.
            Root.CurrentMainWindow.Activate();
            // A 3D viewer is requested again on every restart, and the property is reassigned with
            // the result.
            ExceptionUtility.Try(() =>
            {
                Saler3DViewWindow = SfRUtils.ShowWindow3DViewer(BrarerexModelData, Root.CurrentMainWindow);
            });
            SfRUtils.ErrorLog3DViewer(BrarerexModelData, Saler3DViewWindow, logger);

            // Restores the saved window appearance after a restart, just as the first start does.
            PresentationUtility.RestoreFromAppearanceInfo(Root.CurrentMainWindow);
            if (Saler3DViewWindow != null)
            {
                PresentationUtility.RestoreFromAppearanceInfo(Saler3DViewWindow);
            }
        }

        /// <summary>
        /// Revit連携データ・メタ情報削除(StorageSchemaData)
        /// </summary>
        public static Result OnClearStrageSchemaDataExecute(ExternalCommandData commandData, ref string message)
        {
            if (commandData == null)
            {
                return Result.Failed;
            }

            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1}", commandData, message));

            // This command sets only RvtUIDocument; RvtDocument and the link status are left as
            // they were.
            RvtUIDocument = commandData.Application.ActiveUIDocument;
            if (string.IsNullOrEmpty(RvtUIDocument.Document.PathName))
            {
                MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.起動処理_未保存, RevitMessage.製品名_BRAREREX), "", MessageBoxButton.OK, MessageBoxImage.Information);
                return Result.Succeeded;
            }

            // Any answer other than Yes leaves the data in place and returns Succeeded.
            if (MessageBoxUtility.MessageBox(StringUtility.GetMessage("{0}保存データを削除しますか？", RevitMessage.製品名_BRAREREX), Title, MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
            {
                return Result.Succeeded;
            }

            // Removing stored data modifies the document, and Revit requires an open transaction
            // for that; the transaction name appears in Revit's undo list.
            using (Transaction _t = new Transaction(RvtUIDocument.Document, "AnalysisSurfaceModel"))
            {
                _t.Start();

                var strage = new CustomParamStorage();
                // A successful clear is committed; a failed clear is rolled back, so no partial
                // change remains in the document.
                if (strage.TryClearData(CustomParamStorage.SystemReferenceKey.Brarerex,RvtUIDocument.Document?.ProjectInformation))
                {
                    _t.Commit();
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage("{0}データを削除しました。", RevitMessage.製品名_BRAREREX), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    _t.RollBack();
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage("{0}データを削除できませんでした。", RevitMessage.製品名_BRAREREX), Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1}", commandData, message));

            //Result.Failed　- プラグインが失敗したオペレーションを取り消す必要があることをRevitに指示し、メッセージダイアログを表示する
            //Result.Cancelled - プラグインがオペレーションを取り消しましたが その旨をRevitに通知する必要はないことをRevitに指示し、メッセージダイアログを表示しない
            //Result.Succeeded - プラグインが正常に終了したことをRevitに指示します
            return Result.Succeeded;
        }

        /// <summary>
        /// ドキュメント閉じる時の処理を実行 
        /// </summary>
        public static bool OnRvtDocumentClosing(object sender, DocumentClosingEventArgs eventArgs)
        {
            // Runs on every document close, whether or not the document is the linked one.
            logger.Info(LogUtility.GetStartLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));

            // Before the first launch there is no window or link to tear down.
            if (Root.CurrentMainWindow == null)
            {
                return true;
            }

            //連携対象プロジェクトが閉じる場合
            if (IsBrarerexLinkedDocument(eventArgs.Document))
            {
                // The current cursor is saved so the finally block can restore it whether or not
                // teardown throws.
                System.Windows.Forms.Cursor cr = System.Windows.Forms.Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // The main window is hidden, not closed, so a later restart can reshow it
                    // through restartBrarerexExectute.
                    Root.CurrentMainWindow.Visibility = Visibility.Hidden; //先に閉じる
                    SfRUtils.CloseWindow3DViewer(Saler3DViewWindow);
                    // Clearing RvtDocument makes OnRvtViewActivated return early and makes
                    // IsCanBrarerexOpen allow a new open.
                    RvtDocument = null;
                    IsRevitLinkableStatus = false;
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                    // The exception is passed to the debug helper and then rethrown to Revit.
                    throw;
                }
                finally
                {
                    Cursor.Current = cr;
                }
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
            // Always returns true once it reaches the end.
            return true;
        }

        /// <summary>
        /// アプリケーション（Revit）閉じる時の処理を実行 
        /// </summary>
        public static void OnRvtApplicationClosing(object sender, ApplicationClosingEventArgs eventArgs)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - ApplicationClosingEventArgs:{1}", sender, eventArgs));

            // The license is released only when a manager was created and reports that it holds a
            // license.
            if (LicenseManager != null && LicenseManager.IsLicense)
            {
                LicenseManager.ReleaseLicense();
            }
            // Lets plugins registered with PluginManager run their exit handling as Revit shuts
            // down.
            PluginManager.Current.CallOnExit(null);
            logger.Info(LogUtility.GetEndLog("sender:{0} - ApplicationClosingEventArgs:{1}", sender, eventArgs));
        }

        /// <summary>
        /// Rvtのドキュメント切り替える時に実行
        /// </summary>
        public static void OnRvtViewActivated(object sender, ViewActivatedEventArgs eventArgs)
        {
            // Nothing is tracked before the first launch or after the linked document has closed.
            if (Root.CurrentMainWindow == null)
            {
                return;
            }
            if (RvtDocument == null)
            {
                return;
            }

            // Activating a view of the linked document restores the link; a view of any other
            // document suspends it and reports which document is linked.
            if (IsBrarerexLinkedDocument(eventArgs?.Document))
            {
                IsRevitLinkableStatus = true;
                SetMessageStatusBarContent("");
            }
            else
            {
                IsRevitLinkableStatus = false;
                SetMessageStatusBarContent(StringUtility.GetMessage(RevitMessage.起動処理_同期ファイル, RvtDocument.Title));
            }
        }

        /// <summary>
        /// ステータスバーに表示するメッセージを表示する
        /// </summary>
        public static void SetMessageStatusBarContent(string msg)
        {
            logger.Info(LogUtility.GetStartLog("msg:{0}", msg));
            logger.Info(LogUtility.GetEndLog("msg:{0}", msg));
        }

        /// <summary>
        /// BrarerexExはコマンド実行可能
        /// </summary>
        /// <returns>true:実効可, false:実効不可</returns>
        public static bool IsCanBrarerexOpen(UIApplication applicationData)
        {
            // Without an active UI document the open command is disabled.
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            //Revitが起動してない、または、連携解除している場合
            if (RvtDocument == null || !IsRevitLinkableStatus)
            {
                return true;
            }

            //Stabroウィンドが存在してない場合
            if (Root.CurrentMainWindow == null)
            {
                return true;
            }

            //連携解除してない場合
            return !Root.CurrentMainWindow.IsVisible;
        }

        /// <summary>
        /// Stabroはライセンス状態を返す
        /// </summary>
        /// <returns>true:ライセンス済み, false:ライセンス未</returns>
        public static bool IsLicensed()
        {
            // A null manager, which LoadLicenseManager returns on failure, counts as unlicensed.
            if (LicenseManager == null)
            {
                return false;
            }

            if (!LicenseManager.IsLicense)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stabro連携対象のドキュメントかどうか
        /// </summary>
        public static bool IsBrarerexLinkedDocument(Document doc)
        {
            // Documents are matched by full file path. Example: with the linked document at
            // C:\a.rvt, a document at C:\a.rvt matches, and one at C:\b.rvt or a null document
            // gives false.
            if (RvtDocument != null && RvtDocument.PathName != null)
            {
                return RvtDocument.PathName == doc?.PathName;
            }
            return false;
        }

        /// <summary>
        /// ライセンス管理初期処理
        /// ※アプリ起動時に必ず実行する
        /// </summary>
        public static LicenseManager LoadLicenseManager()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Stays null if construction or LoadData throws inside ExceptionUtility.Try.
            LicenseManager result = null;
            ExceptionUtility.Try(() =>
            {
                Version version = ProgramVersion;
                result = new LicenseManager(
                    WebConfig.LicenseServerDir,
                    ContractTypes.サブスクリプション契約,
                    ProgramCompanyName,
                    ProgramName,
                    //ProgramVersionでは取得できなかったので取得情報修正
                    version.Major.ToString() + "." + version.Minor.ToString(),
                    "",
                    InstallFolderRegValueName,
                    AppNumberOfInCompany,
                    AppNumberOfUniversal,
                    ProductKeyFirstName
                );
                // Data is loaded right after construction, so a returned manager is already
                // populated.
                result.LoadData();
            });

            logger.Info(LogUtility.GetEndLog(""));
            // May return null; IsLicensed and OnRvtApplicationClosing both check for that.
            return result;
        }

        /// <summary>
        /// アップデートチェック実行
        /// </summary>
        public static void DoUpdateCheckStart()
        {
            logger.Info(LogUtility.GetStartLog(""));
            // A repeated call returns here without writing the end log entry.
            if (isAlreadyStartingUpdateChecked)
            {
                return;
            }

            // The flag is set only when CanExecute allowed the command, so a refused check can be
            // tried again on a later call.
            if (SupportCommands.UpdateCheckStart.CanExecute(null))
            {
                SupportCommands.UpdateCheckStart.Execute(null);
                isAlreadyStartingUpdateChecked = true;
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// アップデートチェック
        /// </summary>
        public static void DoUpdateCheck()
        {
            logger.Info(LogUtility.GetStartLog(""));
            // Unlike DoUpdateCheckStart, this skips both CanExecute and the once-only flag, so it
            // runs on every call.
            SupportCommands.UpdateCheck.Execute(null);
            logger.Info(LogUtility.GetEndLog(""));
        }
    }
}
