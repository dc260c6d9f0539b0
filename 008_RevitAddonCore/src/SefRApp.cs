/*
 * Acts as the Revit add-in entry point, preparing shared state on the `Application` class and then
 * building the ribbon UI. `OnStartup` first stores the Revit version and version-specific folder
 * paths on `Application`, since the logger reads them next. It then configures log4net if needed,
 * loads the environment config and places the ribbon buttons. Next it hooks Revit document,
 * application and view events, and finally loads option settings, master data and the license
 * manager. The closing and view-activation events are forwarded to `Application`. `LicenseButton`
 * is kept static so `SetLicenseButtonIcon` can relabel it after startup.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Revit.Addon.Core.Command;
using Belnedex.Seacd.Revit.Addon.Core.Properties;
using Belnedex.Seacd.Revit.Plugin.Core;
using log4net;
using log4net.Config;
using log4net.Repository.Hierarchy;
using System;
using System.Reflection;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;
using Autodesk.Revit.DB.Events;
using System.IO;
using Belnedex.Seacd.Revit.Plugin.Core.Model;

namespace Belnedex.Seacd.Revit.Addon.Core {
    [Transaction(TransactionMode.Manual)]
    public class SefRApp : IExternalApplication {
        #region P r o p e r t i e s  ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>
        /// Starts as a logger named after this type. `initializeLogger` replaces it with the logger
        /// named by `logFile` once log4net is configured from file.
        /// </summary>
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Used both as the logger name and as the file name of the rolling log, so both change
        /// together.
        /// </summary>
        static readonly string logFile = "SEFR.log";

        /// <summary>SeacdForRevitの実行ファイルを保持します。　readonly</summary>
        public static Assembly Assembly { get; } = Assembly.GetExecutingAssembly();
        /// <summary>取扱説明書フォルダのパスを保持します。　readonly</summary>
        public static string ManualFolderPath { get; } = Path.Combine(Path.GetDirectoryName(Assembly.Location), "Document");
        /// <summary>ライセンスボタンを保持します。</summary>
        public static PushButton LicenseButton { get; private set; }
        #endregion
        #region P u b l i c ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>プラグインの初期化時に呼ばれます。</summary>
        public Result OnStartup(UIControlledApplication application) {
            // Returns before any shared state is touched, so a null application leaves
            // `Application` paths and the ribbon unset.
            if (application == null) return Result.Failed;

            ExceptionUtilities.IsProcessException = true;
            // Example: if `VersionNumber` is "2022", the generic family folder becomes
            // `AppDataRootDirPath`\2022\GenericFamily. `initializeLogger` also reads
            // `RevitVersion`, so this must run before the logger is configured.
            Application.RevitVersion = application.ControlledApplication.VersionNumber;
            var versionFilesFolderPath = Path.Combine(Application.AppDataRootDirPath, Application.RevitVersion);
            Application.GenericFamilyDirPath = Path.Combine(versionFilesFolderPath, "GenericFamily");
            Application.MakerFamilyDirPath = Path.Combine(versionFilesFolderPath, "MakerFamily");

            //ロガーの初期化
            if (!logger.Logger.Repository.Configured)
                initializeLogger(application);
            // Written after configuration so the start entry reaches the redirected file appender.
            logger.Info(LogUtilities.GetStartLog());
            logger.DebugFormat("CurrentApplication：{0}", System.Windows.Application.Current);

            // Seacdリボンメニューの配置
            SetRevitMenu(application);

            // Revit固有のイベント登録
            try {
                // Each handler is removed before it is added, so a handler this instance already
                // registered is not attached twice. Removing a handler that was never added does
                // nothing.
                application.ControlledApplication.DocumentOpened -= this.onDocumentOpened;
                application.ControlledApplication.DocumentOpened += this.onDocumentOpened;
                application.ControlledApplication.DocumentChanged -= this.onDocumentChanged;
                application.ControlledApplication.DocumentChanged += this.onDocumentChanged;
                //データベースの終了処理
                application.ControlledApplication.DocumentClosing -= this.onDocumentClosing;
                application.ControlledApplication.DocumentClosing += this.onDocumentClosing;
                //リボンメニューの終了処理
                application.ApplicationClosing -= this.onApplicationClosing;
                application.ApplicationClosing += this.onApplicationClosing;

                //アクティブビュー変更
                application.ViewActivated -= this.onViewActivated;
                application.ViewActivated += this.onViewActivated;
            } catch (Exception e) {
                // On a failed subscription, startup reports `Failed` after the ribbon has already
                // been built, and option settings, master data and license are not loaded.
                ExceptionUtilities.DebugException(e);
                return Result.Failed;
            }

            //Applicationの初期化
            OptionSettingCollection.Initialize(application.ControlledApplication.VersionNumber);
            SefrMaster.Load();
            //UpdateCheck。
            InitializeLicense();

            logger.Info(LogUtilities.GetEndLog());
            return Result.Succeeded;
        }
        /// <summary>SEFRアドインのリボンメニューを表示。</summary>
        static void SetRevitMenu(UIControlledApplication application) {
            // The environment config must be on `Application` before the buttons are deployed,
            // because commands and availability classes may read it.
            Application.SefrAppConfig = SefrAppConfig.LoadFile("Belnedex.SeacdForRevit.SeacdForRevitEnv.config.", 10000, Application.EnvironmentConfigFilePath);
            DeploySefrButtons(application);
        }
        /// <summary>刷新したSEFRアドインのリボンメニューを配置。</summary>
        static void DeploySefrButtons(UIControlledApplication application) {
            var dllPath = Assembly.Location;
            // The tab is created only when no tab with this title exists yet, so another add-in
            // sharing the title does not trigger a second creation.
            var tab = StringUtilities.GetMessage(RevitMessage.Revitリボン_タブ_タイトル);

            if (!RevitUIUtilities.HasSameTabTitle(tab)) {
                application.CreateRibbonTab(tab);
            }
            var panelName = StringUtilities.GetMessage(RevitMessage.製品名_SeACD);
            // Reuses an existing panel of the same name on the tab, or creates one (see
            // `CreateRibbonPanel`).
            RibbonPanel ribbonPanel = CreateRibbonPanel(application, tab, panelName);

            //Seacd
            SplitButtonData seacd = new SplitButtonData("Seacd", StringUtilities.GetMessage(RevitMessage.Revitリボン_開く_タイトル, RevitMessage.製品名_SeACD));
            SplitButton seacdSplitButton = ribbonPanel.AddItem(seacd) as SplitButton;
            // With false, the split button keeps showing its first item (open) instead of
            // switching its face to the last item the user ran.
            seacdSplitButton.IsSynchronizedWithCurrentItem = false;

            // Revit loads the command by its full type name from this assembly path. Setting
            // `AvailabilityClassName` to the same type makes that class also decide when the
            // button is enabled.
            PushButton seacdOpenCommand = seacdSplitButton.AddPushButton(new PushButtonData("SeacdOpenCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_開く_タイトル, RevitMessage.製品名_SeACD), dllPath, typeof(SeacdOpenCommand).FullName));
            seacdOpenCommand.AvailabilityClassName = typeof(SeacdOpenCommand).FullName;
            seacdOpenCommand.ToolTip = StringUtilities.GetMessage(RevitMessage.Revitリボン_開く_ツールチップ, RevitMessage.製品名_SeACD);
            RevitUIUtilities.TrySetBitmapResourceToButton(seacdOpenCommand, Resources.Seacd);

            PushButton projectDataDeleteCommand = seacdSplitButton.AddPushButton(new PushButtonData("SeacdProjectDataDeleteCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_SEACDデータ削除_タイトル), dllPath, typeof(SeacdProjectDataDeleteCommand).FullName));
            projectDataDeleteCommand.AvailabilityClassName = typeof(SeacdProjectDataDeleteCommand).FullName;
            projectDataDeleteCommand.ToolTip = StringUtilities.GetMessage(RevitMessage.Revitリボン_保存データ削除_ツールチップ, RevitMessage.製品名_SeACD);
            RevitUIUtilities.TrySetBitmapResourceToButton(projectDataDeleteCommand, Resources.Delete);

            //ツール

            PulldownButtonData toolPullDownButtonData = new PulldownButtonData("Tool", StringUtilities.GetMessage(RevitMessage.Revitリボン_ツール_タイトル));
            // The icon is set on the data object before `AddItem`, because the pulldown is created
            // from this data.
            RevitUIUtilities.TrySetBitmapResourceToButton(toolPullDownButtonData, Resources.Tool);

            PulldownButton tool = ribbonPanel.AddItem(toolPullDownButtonData) as PulldownButton;

            PushButton addSharedParametersCommand = tool.AddPushButton(new PushButtonData("AddSharedParametersCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_ツール_共有パラメータ追加), dllPath, typeof(AddSharedParametersCommand).FullName));
            addSharedParametersCommand.AvailabilityClassName = typeof(AddSharedParametersCommand).FullName;
            PushButton convertGenericFamiliesCommand = tool.AddPushButton(new PushButtonData("ConvertGenericFamiliesCommand", StringUtilities.GetMessage("rfaファイルのアップデート"), dllPath, typeof(ConvertGenericFamiliesCommand).FullName));
            convertGenericFamiliesCommand.AvailabilityClassName = typeof(ConvertGenericFamiliesCommand).FullName;

            // Kept in a static property so `SetLicenseButtonIcon` can change its text and icon
            // later, for example after the license state changes.
            LicenseButton = ribbonPanel.AddItem(new PushButtonData("LicenseCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_機能有効_タイトル), dllPath, typeof(LicenseCommand).FullName)) as PushButton;
            LicenseButton.AvailabilityClassName = typeof(LicenseCommand).FullName;
            LicenseButton.ToolTip = StringUtilities.GetMessage(RevitMessage.Revitリボン_ライセンス_ツールチップ, RevitMessage.製品名_SeACD);
            // Must run after `LicenseButton` is assigned. It overwrites the text above when
            // `Application.IsLicensed()` is true.
            SetLicenseButtonIcon();

            PushButton tool_OnlineSupportCommand = ribbonPanel.AddItem(new PushButtonData("OnlineSupportCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_オンラインサポート_タイトル), dllPath, typeof(OnlineSupportCommand).FullName)) as PushButton;
            tool_OnlineSupportCommand.AvailabilityClassName = typeof(OnlineSupportCommand).FullName;
            tool_OnlineSupportCommand.ToolTip = StringUtilities.GetMessage(RevitMessage.Revitリボン_オンラインサポート_ツールチップ);
            RevitUIUtilities.TrySetBitmapResourceToButton(tool_OnlineSupportCommand, Resources.Home_Help);

            ribbonPanel.AddSeparator();

            // オプション
            PushButtonData optionData = new PushButtonData("OptionCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_オプション_タイトル), dllPath, typeof(OptionCommand).FullName);

            // マニュアル
            PulldownButtonData manualData = new PulldownButtonData("Manual", StringUtilities.GetMessage(RevitMessage.Revitリボン_マニュアル_タイトル));

            // バージョン情報
            PulldownButtonData versionInfoData = new PulldownButtonData("Version", StringUtilities.GetMessage(RevitMessage.Revitリボン_バージョン情報_タイトル));

            // `AddStackedItems` returns the created items in argument order: index 0 is the option
            // button, 1 the manual pulldown and 2 the version pulldown. Reordering the arguments
            // would break the index lookups below.
            var ribbonItems = ribbonPanel.AddStackedItems(optionData, manualData, versionInfoData);

            // マニュアル
            PulldownButton manualPulldown = ribbonItems[1] as PulldownButton;
            // Pushbuttons appear in the pulldown in the order they are added, so these pairs list
            // the add-in document first and the standard-edition document second.
            var manualButtonData = new PushButtonData("OperationManualCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_マニュアル_操作マニュアル, Application.Title), dllPath, typeof(OperationManualCommand).FullName);
            manualPulldown.AddPushButton(manualButtonData);
            var sefrManualButtonData = new PushButtonData("SeacdOperationManualCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_マニュアル_操作マニュアル, RevitMessage.製品名_標準版SeACD), dllPath, typeof(SeacdOperationManualCommand).FullName);
            manualPulldown.AddPushButton(sefrManualButtonData);
            var userGuideButtonData = new PushButtonData("UserGuideCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_マニュアル_ユーザーガイド, Application.Title), dllPath, typeof(UserGuideCommand).FullName);
            manualPulldown.AddPushButton(userGuideButtonData);
            var sefrUserGuideButtonData = new PushButtonData("SeacdUserGuideCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_マニュアル_ユーザーガイド, RevitMessage.製品名_標準版SeACD), dllPath, typeof(SeacdUserGuideCommand).FullName);
            manualPulldown.AddPushButton(sefrUserGuideButtonData);
            var sampleFileDownloadCommand = new PushButtonData("SampleFileDownloadCommand", StringUtilities.GetMessage("Revitサンプルファイルをダウンロード", Application.Title), dllPath, typeof(SampleFileDownloadCommand).FullName);
            manualPulldown.AddPushButton(sampleFileDownloadCommand);

            // バージョン情報
            PulldownButton versionInfoPulldown = ribbonItems[2] as PulldownButton;
            var versionInfoButtonData = new PushButtonData("VersionInfoCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_バージョン情報_タイトル), dllPath, typeof(VersionInfoCommand).FullName);
            versionInfoPulldown.AddPushButton(versionInfoButtonData);
            var updateHistoryData = new PushButtonData("UpdateHistoryCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_更新履歴_タイトル), dllPath, typeof(UpdateHistoryCommand).FullName);
            versionInfoPulldown.AddPushButton(updateHistoryData);
            // The separator divides the informational entries from the update check below it.
            versionInfoPulldown.AddSeparator();
            var updateCheckData = new PushButtonData("UpdateCheckCommand", StringUtilities.GetMessage(RevitMessage.Revitリボン_オプション_最新版のチェック), dllPath, typeof(UpdateCheckCommand).FullName);
            // Availability is set on the data before adding, so the update check can be enabled or
            // disabled by its own command class.
            updateCheckData.AvailabilityClassName = typeof(UpdateCheckCommand).FullName;
            versionInfoPulldown.AddPushButton(updateCheckData);
        }

        /// <summary>
        /// 同名パネルが見つかれば既存のパネル、見つからなければ新規パネルを作成して返す
        /// </summary>
        /// <param name="application">Revit Application</param>
        /// <param name="tabTitle">タブ名</param>
        /// <param name="panelTitle">パネル名</param>
        public static RibbonPanel CreateRibbonPanel(UIControlledApplication application, string tabTitle, string panelTitle) {
            // Returns the first panel on the tab whose `Name` equals `panelTitle` exactly. Only
            // when none matches is a new panel created, so repeated calls with the same titles
            // yield one panel.
            var panels = application.GetRibbonPanels(tabTitle);
            foreach (RibbonPanel panel in panels) {
                if (panel.Name == panelTitle) {
                    return panel;
                }
            }
            return application.CreateRibbonPanel(tabTitle, panelTitle);
        }

        /// <summary>ロガーを初期化。</summary>
        private static void initializeLogger(UIControlledApplication application) {
            //ロガー初期化
            var resourcesFolderPath = Path.Combine(Application.AssemblyDirPath, "Resources");
            // The config path is `AssemblyDirPath`\Resources\<config file name>, so the file must
            // ship next to the assembly.
            var log4NetConfigFilePath = Path.Combine(resourcesFolderPath, CommonParams.ファイル_Log4NetConfig_ファイル名);
            // Loads the appenders and levels from the XML config before any named logger is
            // fetched.
            XmlConfigurator.Configure(new FileStream(log4NetConfigFilePath, FileMode.Open, FileAccess.Read));
            // Replaces the static logger so all later entries from this class go through the
            // logger named "SEFR.log".
            logger = LogManager.GetLogger(logFile);
            // The root appender named "RollingFileAppender_Size" is taken from the config and cast
            // to `FileAppender`. Its target is then moved into the per-version data folder.
            var dynamicAppender = ((Hierarchy)logger.Logger.Repository).Root.GetAppender("RollingFileAppender_Size") as log4net.Appender.FileAppender;
            var logFolderPath = Path.Combine(Application.AppDataRootDirPath, Application.RevitVersion);
            // Example: with Revit 2022 the log file becomes `AppDataRootDirPath`\2022\SEFR.log.
            dynamicAppender.File = Path.Combine(logFolderPath, logFile);
            // log4net applies a changed `File` only after `ActivateOptions`, so without this call
            // logging would stay at the path from the config file.
            dynamicAppender.ActivateOptions();

            logger.Debug("OnStartup Log準備完了。");
            var logSysInfo = LogUtilities.GetSystemInformation();
            var logRevitInfo = LogUtilities.GetProjectInformation(application.ControlledApplication.VersionName, application.ControlledApplication.VersionNumber, application.ControlledApplication.VersionBuild);
            var logBelnedexInfo = LogUtilities.GetProjectInformation(Application.Title, Application.ProgramVersion.ToString(), "");
            // Writes one combined entry: system info, Revit name/number/build, then this add-in's
            // title and program version.
            logger.Info(logSysInfo + logRevitInfo + logBelnedexInfo);
        }

        private static void InitializeLicense() {
                logger.Info(LogUtilities.GetStartLog());
                // A null `LicenseManager` means none was loaded. In that case the update check is
                // skipped and only the flag is logged.
                Application.LicenseManager = Application.LoadLicenseManager();
                var isLicenseManager = true;
                if (Application.LicenseManager == null) {
                    isLicenseManager = false;
                }
                logger.DebugFormat("isLicenseManager：{0}", isLicenseManager);
                if (isLicenseManager) {
                    Application.DoUpdateCheckStart();
                }
                logger.Info(LogUtilities.GetEndLog());
        }

        public static void SetLicenseButtonIcon() {
            logger.Info(LogUtilities.GetStartLog());
            // When licensed, the button shows the disable-title text with the `LicenseGet` icon.
            // Otherwise it shows the enable-title text used at creation with the `LicenseRelease`
            // icon.
            if (Application.IsLicensed()) {
                LicenseButton.ItemText = StringUtilities.GetMessage(RevitMessage.Revitリボン_機能無効_タイトル);
                RevitUIUtilities.TrySetBitmapResourceToButton(LicenseButton, Resources.LicenseGet);
            } else {
                LicenseButton.ItemText = StringUtilities.GetMessage(RevitMessage.Revitリボン_機能有効_タイトル);
                RevitUIUtilities.TrySetBitmapResourceToButton(LicenseButton, Resources.LicenseRelease);
            }
            logger.Info(LogUtilities.GetEndLog());
        }
        /// <summary>
        /// Nothing is released here. Shutdown work runs in `onApplicationClosing` through
        /// `Application.OnRvtApplicationClosing`.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application) {
            return Result.Succeeded;
        }
        void onDocumentOpened(object sender, DocumentOpenedEventArgs eventArgs) {
        }
        void onDocumentChanged(object sender, DocumentChangedEventArgs eventArgs) {
        }
        void onDocumentClosing(object sender, DocumentClosingEventArgs eventArgs) {
            logger.Info(LogUtilities.GetStartLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
            // `ExceptionUtilities.Try` wraps the call, so an exception in `OnRvtDocumentClosing`
            // lets the close proceed. Only an explicit false result cancels the close.
            ExceptionUtilities.Try(() => {
                //SEACDFORREVIT_ADDIN_S ファイルが不正に閉じられる問題対応
                if (!Application.OnRvtDocumentClosing(sender, eventArgs)) {
                    //ドキュメントクローズの中断は不正終了が起ここる可能性が高いため推奨されていない。
                    //RevitAPI
                    //ドキュメントのクローズをキャンセルするのは推奨されない方法です。
                    //キャンセルは元に戻せる変更が行われているなどのケースでのみ考慮するべきです。
                    //このメソッドを呼ぶ前に、元に戻す処理を呼んでおくことを推奨します。
                    eventArgs.Cancel();
                }
            });
            logger.Info(LogUtilities.GetEndLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
        }
        void onApplicationClosing(object sender, ApplicationClosingEventArgs eventArgs) {
            logger.Info(LogUtilities.GetStartLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
            // Wrapped in `ExceptionUtilities.Try` so a failure in the shared closing logic does
            // not propagate into Revit's closing event.
            ExceptionUtilities.Try(() => {
                Application.OnRvtApplicationClosing(sender, eventArgs);
            });
            logger.Info(LogUtilities.GetEndLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
        }
        void onViewActivated(object sender, ViewActivatedEventArgs eventArgs) {
            // Forwarded directly with no logging or `Try` wrapper, so exceptions from
            // `OnRvtViewActivated` reach Revit's event dispatch.
            Application.OnRvtViewActivated(sender, eventArgs);
        }

        #endregion
    }
}
