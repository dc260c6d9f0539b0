/*
 * Runs as the Revit add-in's startup and shutdown entry point. OnStartup configures logging, then
 * builds the ribbon tab and panel with its command buttons. It then subscribes to document,
 * application and view events, loads the parameter master and the license manager, and records the
 * Revit version and the current exception manager in the static Application class.
 * Document-closing, application-closing and view-activation events are forwarded to Application
 * methods. LicenseButton is kept in a static field so SetLicenseButtonIcon can refresh its text,
 * icon and enabled state from Application.IsLicensed. CanUSBLicenseExecute re-checks a USB license
 * before work that needs it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Properties;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core
{
    [Transaction(TransactionMode.Manual)]
    public class SfRApp : IExternalApplication
    {
        /// <summary>ロガー</summary>
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Its Location is passed as the assembly path to every PushButtonData below, so Revit
        /// loads each command class from this same file.
        /// </summary>
        public static readonly Assembly Assembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// Null until setRevitMenu adds the button. It is static so SetLicenseButtonIcon can be
        /// called from anywhere after startup to refresh the button.
        /// </summary>
        public static PushButton LicenseButton = null;

        /// <summary>
        /// SfRAppのエントリーポイント。
        /// </summary>
        /// <param name="application"></param>
        public Result OnStartup(UIControlledApplication application)
        {
            // With no application there is nothing to attach the ribbon or events to, so startup
            // is reported as failed before any logging or UI work.
            if (application == null) return Result.Failed;
            ExceptionUtility.IsProcessException = true;

            //ログ機能初期化
            if (logger.Logger.Repository.Configured==false) initializeLogger(application);
            // initializeLogger runs only when the log4net repository is not yet configured, so a
            // repository that is already configured is reused as is. This start log is written
            // either way.
            logger.Info(LogUtility.GetStartLog());

            //リボン機能初期化
            setRevitMenu(application);

            //Revitイベント追加
            var result = ExceptionUtility.Try(
                delegate
                {
                    // The five handlers are attached inside ExceptionUtility.Try. If any
                    // attachment throws, Try reports false and startup fails on the next line.
                    application.ControlledApplication.DocumentOpened += onDocumentOpened;
                    application.ControlledApplication.DocumentChanged += onDocumentChanged;
                    application.ControlledApplication.DocumentClosing += onDocumentClosing;
                    application.ApplicationClosing += onApplicationClosing;
                    application.ViewActivated += onViewActivated;
                });
            // Returning here leaves the parameter master, license manager, Revit version and
            // exception manager unset, although the ribbon has already been built.
            if (result == false) return Result.Failed;

            //アドイン初期化
            SfrParameterMaster.TryLoad();
            // Application.LicenseManager is assigned here. It is read later by
            // Application.IsLicensed and CanUSBLicenseExecute.
            InitializeLicense();

            //バージョン情報
            Application.RevitVersion = application.ControlledApplication.VersionNumber;


            new ExceptionManager();

            // The ExceptionManager is constructed first, and only then is the result of
            // ExceptionManager.Get() stored as the current manager.
            ExceptionManager.CurrentExceptionManager = ExceptionManager.Get();
            logger.Info(LogUtility.GetEndLog());

            return Result.Succeeded;
        }

        /// <summary>
        /// Loads the environment config and builds the whole ribbon. It is called outside any
        /// ExceptionUtility.Try, so an exception here propagates out of OnStartup.
        /// </summary>
        private static void setRevitMenu(UIControlledApplication application)
        {
            //アドインの場所
            var addInAssebblyName = Assembly.Location;

            //Revit用コンフィグ初期化
            Application.SfrConfig = new SfrAppConfig(
                "Belnedex.BrarerexForRevit.BrarerexForRevitEnv.config.",
                10000,
                Application.EnviromentConfigFilePath);
            SfrAppConfig.LoadFile(
                "Belnedex.BrarerexForRevit.BrarerexForRevitEnv.config.",
                10000,
                Application.EnviromentConfigFilePath);
            
            //TelneLin負荷計算タブ
            if (RevitUIUtilities.HasSameTabTitle(StringUtility.GetMessage(RevitMessage.REVITリボン_タブ_タイトル)) == false)
            {
                // Revit's CreateRibbonTab rejects a title that already exists, so the tab is
                // created only when no tab with this title is present. The panel below is always
                // created under that title.
                application.CreateRibbonTab(StringUtility.GetMessage(RevitMessage.REVITリボン_タブ_タイトル));
            }

            //TelneLin負荷計算パネル
            var brarerexAcLoadPanel = application.CreateRibbonPanel(StringUtility.GetMessage(RevitMessage.REVITリボン_タブ_タイトル), StringUtility.GetMessage(RevitMessage.製品名_BRAREREX_負荷計算));

            //開くボタン
            SplitButtonData brarerexOpenSplitButtonData = new SplitButtonData("Brarerex", StringUtility.GetMessage(RevitMessage.REVITリボン_開く_タイトル, RevitMessage.製品名_BRAREREX));
            // The split button groups three commands: open, open without update, and delete saved
            // data. IsSynchronizedWithCurrentItem is set to false so the main face keeps showing
            // the first command.
            var brarerexOpenMenu = brarerexAcLoadPanel.AddItem(brarerexOpenSplitButtonData) as SplitButton;

            //メインボタン設定
            brarerexOpenMenu.IsSynchronizedWithCurrentItem = false;       //メインボタンの表示を固定化

            //開く
            var brarerexOpenCommand = brarerexOpenMenu.AddPushButton(new PushButtonData("BrarerexOpen", StringUtility.GetMessage(RevitMessage.REVITリボン_開く_タイトル, RevitMessage.製品名_BRAREREX), addInAssebblyName, typeof(BrarerexOpenCommand).FullName));
            // The command type is also named as its availability class. Revit then asks that
            // class, as an IExternalCommandAvailability, whether the button is enabled in the
            // current context.
            brarerexOpenCommand.AvailabilityClassName = typeof(BrarerexOpenCommand).FullName;
            brarerexOpenCommand.ToolTip = StringUtility.GetMessage(RevitMessage.REVITリボン_開く_ツールチップ, RevitMessage.製品名_BRAREREX);
            // The bitmap is applied after the button exists. Each split-button item gets its own
            // icon this way.
            RevitUIUtilities.TrySetBitmapResourceToButton(brarerexOpenCommand, Resources.Alm);

            //開く(更新無し)
            var brarerexNoUpdateCommand = brarerexOpenMenu.AddPushButton(new PushButtonData("BrarerexOpenNoUpdate", StringUtility.GetMessage(RevitMessage.STABROリボン_開く_更新無し), addInAssebblyName, typeof(BrarerexOpenNoUpdateCommand).FullName));
            // Same pattern as the open command: the command type decides its own availability.
            brarerexNoUpdateCommand.AvailabilityClassName = typeof(BrarerexOpenNoUpdateCommand).FullName;
            brarerexNoUpdateCommand.ToolTip = StringUtility.GetMessage(RevitMessage.STABROリボン_開く_更新無し_ツールチップ, RevitMessage.製品名_BRAREREX);
            RevitUIUtilities.TrySetBitmapResourceToButton(brarerexNoUpdateCommand, Resources.Open);

            //データ削除
            var clearSchameStrageCommand = brarerexOpenMenu.AddPushButton(new PushButtonData("ClearSchameStrageCommand", StringUtility.GetMessage(RevitMessage.REVITリボン_保存データ削除_タイトル), addInAssebblyName, typeof(ClearSchameStrageCommand).FullName));
            // Same pattern for the saved-data deletion command.
            clearSchameStrageCommand.AvailabilityClassName = typeof(ClearSchameStrageCommand).FullName;
            clearSchameStrageCommand.ToolTip = StringUtility.GetMessage(RevitMessage.REVITリボン_保存データ削除_ツールチップ, RevitMessage.製品名_BRAREREX);
            RevitUIUtilities.TrySetBitmapResourceToButton(clearSchameStrageCommand, Resources.Delete);

            //ツール
            var brarerexOpTool = new PulldownButtonData("Tool", StringUtility.GetMessage("ツール"));
            // For the pulldown, the icon is set on the data object before AddItem creates the
            // button from it.
            RevitUIUtilities.TrySetBitmapResourceToButton(brarerexOpTool, Resources.Tool);
            var brarerexOpTool2 = brarerexAcLoadPanel.AddItem(brarerexOpTool);
            var toolMenu = brarerexOpTool2 as PulldownButton;
            // In the four tool entries, AvailabilityClassName is set in the PushButtonData
            // initializer, because the created buttons are not kept in variables.
            toolMenu.AddPushButton(new PushButtonData("tool1", StringUtility.GetMessage(RevitMessage.REVITリボン_ツール_共有パラメータ追加), addInAssebblyName, typeof(AddExtendParametersCommand).FullName) { AvailabilityClassName = typeof(AddExtendParametersCommand).FullName });
            toolMenu.AddPushButton(new PushButtonData("tool2", StringUtility.GetMessage(RevitMessage.STABROリボン_ツール_ユーザー構造体_登録_タイトル), addInAssebblyName, typeof(UserStructureEditCommand).FullName) { AvailabilityClassName = typeof(UserStructureEditCommand).FullName });
            toolMenu.AddPushButton(new PushButtonData("tool3", StringUtility.GetMessage(RevitMessage.STABROリボン_ツール_ユーザー構造体_紐付け_タイトル), addInAssebblyName, typeof(UserStructureMappingCommand).FullName) { AvailabilityClassName = typeof(UserStructureMappingCommand).FullName });
            toolMenu.AddPushButton(new PushButtonData("tool4", StringUtility.GetMessage(RevitMessage.REVITリボン_ツール_標準版ファイル出力_タイトル, RevitMessage.製品名_BRAREREX), addInAssebblyName, typeof(OutputBrarerexFileCommand).FullName) { AvailabilityClassName = typeof(OutputBrarerexFileCommand).FullName });

            //ライセンス抹消/取得ボタン
            LicenseButton = brarerexAcLoadPanel.AddItem(new PushButtonData("LicenseToggle", StringUtility.GetMessage(RevitMessage.REVITリボン_機能有効_タイトル), addInAssebblyName, typeof(LicenseGetReleaseCommand).FullName)) as PushButton;
            LicenseButton.AvailabilityClassName = typeof(LicenseGetReleaseCommand).FullName;
            LicenseButton.ToolTip = StringUtility.GetMessage(RevitMessage.REVITリボン_ライセンス_ツールチップ, RevitMessage.製品名_BRAREREX);
            // This runs while the ribbon is built, which is before OnStartup calls
            // InitializeLicense. The initial label therefore reflects whatever
            // Application.IsLicensed reports at this point.
            SetLicenseButtonIcon();

            //オンラインサポートボタン
            var onlineSupportCommand = brarerexAcLoadPanel.AddItem(new PushButtonData("OnlineSupport", StringUtility.GetMessage(RevitMessage.REVITリボン_オンラインサポート_タイトル), addInAssebblyName, typeof(OnlineSupportCommand).FullName)) as PushButton;
            onlineSupportCommand.AvailabilityClassName = typeof(OnlineSupportCommand).FullName;
            onlineSupportCommand.ToolTip = StringUtility.GetMessage(RevitMessage.REVITリボン_オンラインサポート_ツールチップ);
            RevitUIUtilities.TrySetBitmapResourceToButton(onlineSupportCommand, Resources.home_help);

            //ヘルプ
            var helpMenu = new PulldownButtonData("Help", StringUtility.GetMessage(RevitMessage.REVITリボン_マニュアル_タイトル));
            var versionMenu = new PulldownButtonData("Version", StringUtility.GetMessage(RevitMessage.REVITリボン_バージョン情報_タイトル));

            // The separator sets the stacked Option/Help/Version group apart from the larger
            // buttons above.
            brarerexAcLoadPanel.AddSeparator();
            var items = brarerexAcLoadPanel.AddStackedItems(
                new PushButtonData("Option", StringUtility.GetMessage(RevitMessage.REVITリボン_オプション_タイトル), addInAssebblyName, typeof(OptionCommand).FullName),
                helpMenu,
                versionMenu
                );

            var helpPullDownMenu = items[1] as PulldownButton;
            // Help1, Help3 and Help4 format their message with Application.Title. Help2 instead
            // formats with a nested message built from the product name.
            var helpCmd1 = new PushButtonData("Help1", StringUtility.GetMessage(RevitMessage.REVITリボン_ヘルプ_操作マニュアルを開く, Application.Title), addInAssebblyName, typeof(OperationManualCommand).FullName);
            helpPullDownMenu.AddPushButton(helpCmd1);
            var helpCmd2 = new PushButtonData("Help2", StringUtility.GetMessage(RevitMessage.REVITリボン_ヘルプ_操作マニュアルを開く, StringUtility.GetMessage(RevitMessage.REVITリボン_ヘルプ_標準版, RevitMessage.製品名_BRAREREX)), addInAssebblyName, typeof(BrarerexOperationManualCommand).FullName);
            helpPullDownMenu.AddPushButton(helpCmd2);
            var helpCmd3 = new PushButtonData("Help3", StringUtility.GetMessage(RevitMessage.REVITリボン_ヘルプ_ユーザーガイドを開く, Application.Title), addInAssebblyName, typeof(UserGuidCommand).FullName);
            helpPullDownMenu.AddPushButton(helpCmd3);
            var helpCmd4 = new PushButtonData("Help4", StringUtility.GetMessage(RevitMessage.REVITリボン_ヘルプ_モデリングガイドを開く, Application.Title), addInAssebblyName, typeof(ModelingGuidCommand).FullName);
            helpPullDownMenu.AddPushButton(helpCmd4);
            // The message key here is a literal string rather than a RevitMessage constant.
            var helpCmd5 = new PushButtonData("Help5", StringUtility.GetMessage("Revitサンプルファイルをダウンロード", Application.Title), addInAssebblyName, typeof(DownloadSampleFileCommand).FullName);
            helpPullDownMenu.AddPushButton(helpCmd5);

            var verPullDownMenu = items[2] as PulldownButton;
            var verCmd1 = new PushButtonData("Ver1", StringUtility.GetMessage(RevitMessage.REVITリボン_バージョン情報_タイトル), addInAssebblyName, typeof(VersionInfoCommand).FullName);
            verPullDownMenu.AddPushButton(verCmd1);
            var verCmd3 = new PushButtonData("Ver3", StringUtility.GetMessage(RevitMessage.REVITリボン_更新履歴_タイトル), addInAssebblyName, typeof(UpdateHistoryCommand).FullName);
            verPullDownMenu.AddPushButton(verCmd3);
            // The separator splits the version pulldown: version info and update history above,
            // the latest-version check below.
            verPullDownMenu.AddSeparator();
            var verCmd2 = new PushButtonData("Ver2", StringUtility.GetMessage(RevitMessage.REVITリボン_ヘルプ_最新版チェック), addInAssebblyName, typeof(UpdateCheckCommand).FullName);
            verPullDownMenu.AddPushButton(verCmd2);
        }

        /// <summary>
        /// ログ機能の初期化
        /// </summary>
        private static void initializeLogger(UIControlledApplication application)
        {
            //ログ設定セットアップ
            log4net.Config.XmlConfigurator.Configure(new FileStream(
                Path.Combine(Application.AssemblyDirPath, CommonParams.DirectoryResources, CommonParams.ファイル_Log4NetConfig_ファイル名),
                FileMode.Open, FileAccess.Read));
            // The static logger is replaced by the logger named SFR.log, and every later log call
            // in this class uses it. The config is read from the Resources folder beside the
            // add-in assembly.
            logger = LogManager.GetLogger("SFR.log");
            var log = ((log4net.Repository.Hierarchy.Logger)logger.Logger).Repository as log4net.Repository.Hierarchy.Hierarchy;

            var root = log.Root;
            // The appender is looked up by name on the root logger and used as a FileAppender, so
            // its File property can be redirected.
            var appender = root.GetAppender("RollingFileAppender_Size") as log4net.Appender.FileAppender;

            appender.File = Path.Combine(Application.AppDataRootDirPath, "SFR.log");
            // The log4net appender applies the new File path only after ActivateOptions, so
            // without this call logging keeps going to the configured path.
            appender.ActivateOptions();
            logger.Debug("OnStartup Log準備完了。");

            var sysInfo = LogUtility.GetSysmteInfometion();
            var revitInfo = LogUtility.GetProjectInfometion(
                application.ControlledApplication.VersionName,
                application.ControlledApplication.VersionNumber,
                application.ControlledApplication.VersionBuild);
            var sfrInfo = LogUtility.GetProjectInfometion(Application.Title, Application.ProgramVersion.ToString(), "");
            // System, Revit (name, number, build) and program (title, version, empty build)
            // details are joined into one startup line.
            logger.Info(sysInfo + revitInfo + sfrInfo);
        }

        /// <summary>
        /// Public so the license manager can be reloaded after startup. Each call replaces
        /// Application.LicenseManager.
        /// </summary>
        public static void InitializeLicense()
        {
            logger.Info(LogUtility.GetStartLog());
            Application.LicenseManager = Application.LoadLicenseManager();
            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// When licensed, the button shows the 機能無効 title with the LicenseGet icon and is disabled.
        /// When unlicensed, it shows the 機能有効 title with the LicenseRelease icon and is enabled.
        /// </summary>
        public static void SetLicenseButtonIcon()
        {
            logger.Info(LogUtility.GetStartLog());
            if( Application.IsLicensed()==true)
            {
                LicenseButton.ItemText = StringUtility.GetMessage(RevitMessage.REVITリボン_機能無効_タイトル);
                RevitUIUtilities.TrySetBitmapResourceToButton(LicenseButton, Properties.Resources.LicenseGet);
            }
            else
            {
                LicenseButton.ItemText = StringUtility.GetMessage(RevitMessage.REVITリボン_機能有効_タイトル);
                RevitUIUtilities.TrySetBitmapResourceToButton(LicenseButton, Properties.Resources.LicenseRelease);
            }

            if (LicenseButton !=null)
                LicenseButton.Enabled = !Application.IsLicensed();

            logger.Info(LogUtility.GetEndLog());
        }
        /// <summary>
        /// Returns false only when a USB license was active and is lost after re-activation.
        /// Traced: not licensed gives true; licensed with a non-USB type or a null manager gives
        /// true; licensed USB that is still licensed after TryActivate gives true; licensed USB
        /// that is unlicensed after TryActivate shows a warning and gives false.
        /// </summary>
        public static bool CanUSBLicenseExecute()
        {
            //ライセンスチェッカーの場合読む。
            if (Application.IsLicensed() == true && Application.LicenseManager?.LicenseType == Plugin.Core.LicenseManager.LicenseTypes.USB)
            {
                // Re-activation uses the 保存後 activation point. IsLicensed is read again
                // immediately afterwards to detect a removed USB key.
                Application.LicenseManager.TryActivate( Plugin.Core.LicenseManager.ActivatePointTypes.保存後);
                if (Application.IsLicensed() == false)
                {
                    MessageBoxUtility.WarningMessageBox(
                        SfRConst.メッセージ_USB_認識不可,
                        Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Application.ProgramName,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SfRアプリケーションを終了をします。
        /// </summary>
        /// <param name="application"></param>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// プロジェクトが開いたときの処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void onDocumentOpened(object sender, DocumentOpenedEventArgs eventArgs)
        {
        }

        /// <summary>
        /// プロジェクトに変更があったときの処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void onDocumentChanged(object sender, DocumentChangedEventArgs eventArgs)
        {
        }

        /// <summary>
        /// プロジェクトをアプリケーションが閉じる時の処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void onDocumentClosing(object sender, DocumentClosingEventArgs eventArgs)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
            ExceptionUtility.Try(
                delegate
                {
                    // The closing decision comes from Application.OnRvtDocumentClosing. A false
                    // result cancels the close through the event args, so the document stays open.
                    var result = Application.OnRvtDocumentClosing(sender, eventArgs);
                    if (result == false) eventArgs.Cancel();
                });
            logger.Info(LogUtility.GetEndLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, eventArgs));
        }

        /// <summary>
        /// アプリケーションが閉じる時に行われる処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void onApplicationClosing(object sender, ApplicationClosingEventArgs eventArgs)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - ApplicationClosingEventArgs:{1}", sender, eventArgs));
            ExceptionUtility.Try(
                delegate
                {
                    // Any return value is ignored. Exceptions are handled by ExceptionUtility.Try
                    // as in the other closing handler.
                    Application.OnRvtApplicationClosing(sender, eventArgs);
                });
            logger.Info(LogUtility.GetEndLog("sender:{0} - ApplicationClosingEventArgs:{1}", sender, eventArgs));
        }

        /// <summary>
        /// ビューがアクティブになった時に行われる処理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void onViewActivated(object sender, ViewActivatedEventArgs eventArgs)
        {
            // Unlike the closing handlers, this forwarding is not wrapped in ExceptionUtility.Try
            // and writes no start or end log.
            Application.OnRvtViewActivated(sender, eventArgs);
        }
    }
}
