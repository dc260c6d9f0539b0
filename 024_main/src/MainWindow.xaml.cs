/*
 * Runs the main ribbon window of a WPF desktop application that edits one project document at a
 * time and walks the user through a fixed set of input pages. The constructor works through a
 * chain of startup checks: a plugin veto, a duplicate-file check by window title, an optional
 * splash, a product-key check, an initial load, page setup, license activation and creation of an
 * update checker. Any failed check closes the window before startup finishes. Loading and saving
 * go through BM, while WM holds the pages, the window status flags and the two "changed" flags
 * that decide whether a save prompt appears. When DataManagementSys.IsStartFrom is set, drag and
 * drop and the new, open and import commands are switched off, the save prompts change, controls
 * are locked under input lock, and the process exit code is set according to how the session
 * ended.
 */
using C1.WPF.FlexGrid;
using AlriDex.Common;
using AlriDex.WPF;
using AlriDex.WPF.C1;
using Belnedex.CommonEntity;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.Brarerex.AcLoad.Model.Logic.IO.CSV;
using Belnedex.Brarerex.AcLoad.Presentation;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Presentation.Content.About;
using Belnedex.Brarerex.AcLoad.Presentation.Content.Credit;
using Belnedex.Brarerex.AcLoad.Presentation.Content.DesignCondition;
using Belnedex.Brarerex.AcLoad.Presentation.Content.DistrictData;
using Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure;
using Belnedex.Brarerex.AcLoad.Presentation.Content.Import;
using Belnedex.Brarerex.AcLoad.Presentation.Content.IndoorData;
using Belnedex.Brarerex.AcLoad.Presentation.Content.LoadCheck;
using Belnedex.Brarerex.AcLoad.Presentation.Content.Option;
using Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist;
using Belnedex.Brarerex.AcLoad.Presentation.Content.ZoneRegist;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;

namespace Belnedex.Brarerex.AcLoad.Main
{
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        /// <summary>
        /// One logger shared by every instance, named after the declaring type; most methods
        /// bracket their work with its start and end log entries.
        /// </summary>
        private static ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// このメインウィンドウが起動される前の状態を表すJSONデータ文字列
        /// </summary>
        public string OriginalDocDataJson
        {
            // Plain pass-through to the backing field; nothing in this class reads or writes the
            // value apart from this property.
            get { return this._originalDocDataJson; }
            set { this._originalDocDataJson = value; }
        }
        string _originalDocDataJson;

        /// <summary>
        /// ウィンドウ管理機能
        /// </summary>
        public AppWindowManager WM { get; set; } = new AppWindowManager(AppWindowManager.InstanceID);

        /// <summary>
        /// データ管理機能
        /// </summary>
        public BindManager BM { get; set; } = new BindManager(BindManager.InstanceID);

        /// <summary>
        /// 通知表示用データ
        /// </summary>
        public TempInfomationPnlDataContext notificationitemsource = new TempInfomationPnlDataContext();

        #region Splash
        /// <summary>
        /// スプラッシュ
        /// </summary>
        public CreditWindow Splash { get; set; }

        #endregion

        #region フィールド
        /// <summary>
        /// Last file name put into the title. SetWindowTitle falls back to it when called without a
        /// name, so switching pages keeps the file name in the title.
        /// </summary>
        private string lstFileName;

        /// <summary>
        /// Tempフォルダに保存されているデータのパス
        /// </summary>
        public string DocDataFilePath { get; set; } = "";

        /// <summary>
        /// コマンドラインからデータ取得
        /// </summary>
        protected string _commandLineFilePath;

        /// <summary>
        /// Handed to WM.App in the constructor so that pages reach the application object through
        /// the window manager.
        /// </summary>
        protected App app;

        /// <summary>
        /// Filled from the executing assembly's file at startup; its ProductName is the caption of
        /// the product-key error box and is written to the log with FileVersion.
        /// </summary>
        private FileVersionInfo fileVersionInfo;

        /// <summary>
        /// Created in the constructor only for Online and USB license types. UpdateCheck()
        /// dereferences it, so the update commands depend on the license gates that come before
        /// them.
        /// </summary>
        private Belnedex.UpdateCheck.UpdateCheck updateCheck;
        #endregion

        /// <summary>
        /// コマンドラインからデータ取得
        /// </summary>
        public string CommandLineFilePath
        {
            // Exposes the same field that the constructor sets from the command line and that
            // MainWindow_Loaded clears after loading the file.
            get { return _commandLineFilePath; }
            set { _commandLineFilePath = value; }
        }

        #region コンストラクタ

        /// <summary>
        /// Startup sequence. Every early return either leaves the window empty (plugin veto) or
        /// calls Close() first, so anything added after a gate only runs when the earlier gates
        /// passed. The order matters: InitializeComponent must come before statusBar is used, the
        /// pages must exist before the license gate, and the Loaded and Closing handlers are
        /// attached only once the initial load has succeeded.
        /// </summary>
        public MainWindow()
        {
            // Paired with the end-log entries written at each exit of the constructor.
            logger.Info(LogUtility.GetStartLog());

            #region PLGメソッド実行
            // A plugin can stop construction entirely; this return comes before
            // InitializeComponent, so the window has no content and no handlers.
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod(), this))
            {
                logger.Info(LogUtility.GetEndLog());
                return;
            }
            #endregion

            #region 物件ファイルパス指定にてプログラム起動してるかどうかをチェック
            // Element 0 of the command-line array is the executable, so a document path counts
            // only as element 1, and only if that file exists on disk.
            string filePath = null;
            string[] clargs = System.Environment.GetCommandLineArgs();
            if (clargs.Length >= 2 && File.Exists(clargs[1]))
            {
                filePath = clargs[1];

                // The window title starts with the file name (see SetWindowTitle), so a running
                // process whose title contains this name is taken to be editing a file with the
                // same name.
                var processes = Root.GetProcessesByWindowTitle(Path.GetFileName(filePath));
                if (processes.Any())
                {
                    MessageBox.Show("'" + Path.GetFileName(filePath) + "'と同じ名前のファイルが既に開いています。" + Environment.NewLine +
                                "既に開いているファイルを閉じるか、いずれかのファイルの名前を変更して下さい。",
                                Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    // Brings the first matching process's main window to the front before this
                    // instance closes, so the user ends up on the copy that is already open.
                    Root.WakeupWindow(processes[0].MainWindowHandle);
                    logger.DebugFormat("'" + Path.GetFileName(filePath) + "'と同じ名前のファイルが既に開いています。 {0}",
                                ReflectionUtility.GetCurrentMethodName(1));

                    // Closing from inside the constructor; the return stops every later startup
                    // step from running.
                    this.Close();
                    return;
                }
            }

            #endregion

            // データ管理システムからの起動かどうかの判定
            DataManagementSys.Judgment();
            // Sets an initial exit code for the data management launch, so a session that ends
            // without reaching any later assignment still reports this value.
            if (DataManagementSys.IsStartFrom)
            {
                System.Environment.ExitCode = -10000;
            }

            #region ライセンス認証
            //多重起動していない場合のみスプラッシュを表示する
            if (Root.GetPreviousProcess() == null)
            {

                #region PLGメソッド実行
                // Reached only when no earlier instance is running, so a second instance never
                // shows a splash; the plugin can still suppress it.
                if (PluginManager.Current.CallCanExecute("SplashShow", this))
                {
                    Splash = new CreditWindow(null);
                    Splash.Show();
                }
                #endregion

            }
            #endregion

            #region コンポーネント初期化
            // Replaced by FileLoading while loading, by FileLoading|Loaded in MainWindow_Loaded,
            // and by Loaded once the dispatcher first goes idle.
            WM.Status = WindowStatus.NowLoading;

            InitializeComponent();
            // statusBar comes from the XAML, so this assignment is only valid after
            // InitializeComponent; every later Notify call goes to it.
            WM.Notificator = statusBar;

            // A single space is used as the "empty" status message throughout this class; IsHidden
            // removes the progress bar.
            WM.Notificator.Notify(new Notification { Message = " ", Progress = new ProgressSettings { IsHidden = true } });
            #endregion

            #region バージョン情報取得
            // The assembly is kept for later use, because the update checker is given its version.
            var assembly = Assembly.GetExecutingAssembly();
            fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            #endregion

            #region ログ出力
            // System details and then product name and file version are logged before any license
            // or file work begins.
            logger.Info(LogUtility.GetSysmteInfometion());
            logger.Info(LogUtility.GetProjectInfometion(fileVersionInfo.ProductName, fileVersionInfo.FileVersion, ""));
            #endregion

            #region PLGメソッド実行
            // A missing product key is treated as an incomplete installation; the splash is closed
            // first so the message box is not hidden behind it.
            if (PluginManager.Current.CallCanExecute("CanMainWindow_CheckLisence", this))
            {
                if (!Root.LicenseManager.IsProductKey)
                {
                    if (Splash != null)
                    {
                        Splash.Close();
                    }
                    MessageBox.Show("インストールが正しく完了していない可能性があります。\r\nプログラムを終了します。",
                    fileVersionInfo.ProductName, MessageBoxButton.OK, MessageBoxImage.Hand);

                    logger.DebugFormat("インストールが正しく完了していない可能性があります。 {0}", ReflectionUtility.GetCurrentMethodName(1));

                    // In data management mode the failure is reported to the launcher through the
                    // exit code before the window closes.
                    if (DataManagementSys.IsStartFrom)
                    {
                        System.Environment.ExitCode = 10001;
                    }

                    this.Close();
                    return;

                }
            }
            #endregion


            // Repeats the command-line test made earlier. The path is kept here and only loaded in
            // MainWindow_Loaded, after the window has been shown.
            this._commandLineFilePath = null;
            if (clargs.Length >= 2 && File.Exists(clargs[1]))
            {
                this._commandLineFilePath = clargs[1];
            }
            bool loaded = false;
            // Called with no path, so none of FileLoad's checks on extension, existence or
            // duplicate title apply, and BM.TryLoad receives null. The command-line file itself is
            // loaded later in MainWindow_Loaded.
            loaded = this.FileLoad();
            // If even the initial load fails, the window closes and none of the page, event or
            // license setup runs.
            if (!loaded)
            {
                if (Splash != null)
                {
                    Splash.Close();
                }
                this.Close();

                logger.Info(LogUtility.GetEndLog());
                return;
            }

            // Restores the window placement and appearance saved under the same instance id by
            // MainWindow_Closing.
            PresentationUtility.RestoreFromAppearanceInfo(this, AppWindowManager.InstanceID);

            // A binding with an empty handler consumes the Refresh command at the frame, so
            // refresh does nothing there.
            mainFrame.CommandBindings.Add(new CommandBinding(NavigationCommands.Refresh, doNothing));

            // WM gets the window, frame, application, data manager and the selection callback;
            // pages built in SetPage reach all of these through WM.
            WM.MainWindow = this;
            WM.MainFrame = mainFrame;
            WM.App = this.app;
            WM.BM = BM;
            WM.SelectAction = SelectItems;

            // Removing the default input gestures of the browse commands stops keyboard shortcuts
            // from moving the frame back or forward through its journal.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();

            //Drag and Drop
            this.AllowDrop = true;

            // Closing runs the save prompt and releases the license; Drop opens a dropped file;
            // Loaded loads the command-line file and schedules the first-idle work.
            this.Closing += MainWindow_Closing;
            this.Drop += new DragEventHandler(mainWindow_Drop);
            this.Loaded += MainWindow_Loaded;

            //データ管理システムから起動
            if (DataManagementSys.IsStartFrom)
            {
                // Both the window-level flag and the handler are undone; SetPage also turns off
                // AllowDrop on each page in this mode.
                this.AllowDrop = false;
                //データ管理システムのExe経由はドラッグアンドドロップを不許可
                this.Drop -= mainWindow_Drop;
            }

            // Builds the pages on the first call and shows the design condition page. When the
            // command line named a file, filePath is that path, so the title, DocDataFilePath and
            // file history use it.
            SetPage(loaded, filePath);

            #region ライセンス認証
            // Activation runs after the pages exist. The wait cursor is set around the blocking
            // TryActivate call and cleared before any message box is shown.
            if (PluginManager.Current.CallCanExecute("CanMainWindow_CheckLisence", this))
            {

                //カーソルを待機状態に
                this.Cursor = System.Windows.Input.Cursors.Wait;
                logger.DebugFormat("ライセンス認証 開始");

                //ライセンス認証
                WM.Notificator.Notify(new Notification { Message = "ライセンス認証中..." });
                // The activation point passed here identifies startup; tryActivateAfterSave passes
                // the after-save point instead.
                Root.LicenseManager.TryActivate(LicenseManager.ActivatePointTypes.起動時);
                WM.Notificator.Notify(new Notification { Message = " " });

                //カーソルを元に戻す
                this.Cursor = null;

                // A valid license can still be in server-connection-disorder mode; in that case
                // the splash is closed first so the warning from the license manager is visible.
                if (Root.LicenseManager.IsLicense)
                {
                    //ライセンス認証成功
                    if (Root.LicenseManager.IsServerConnectionDisorderMode)
                    {
                        if (Splash != null)
                        {
                            Splash.Close();
                        }
                        Root.LicenseManager.ShowMessageConnectionDisorderStarting();
                    }
                }
                else
                {
                    //ライセンス認証失敗
                    if (Splash != null)
                    {
                        Splash.Close();
                    }
                    // On failure the user is told, the data management exit code is set and the
                    // window closes; setLicenseInfo and the update checker are never reached.
                    Root.LicenseManager.ShowMessageNonActivate();
                    if (DataManagementSys.IsStartFrom)
                    {
                        System.Environment.ExitCode = 10001;
                    }

                    logger.DebugFormat("ライセンス認証 失敗");

                    this.Close();
                    return;
                }

                // Fills the license label only after a successful activation.
                setLicenseInfo();

                logger.DebugFormat("ライセンス認証 終了");
            }
            #endregion

            #region updateCheck
            // The update package name depends on the license type and on the process bitness:
            // IntPtr.Size is 8 in a 64-bit process, which picks the x64 name. Other license types
            // get no checker.
            if (Root.LicenseManager?.LicenseType == LicenseManager.LicenseTypes.Online)
            {
                var packageName = IntPtr.Size == 8 ? "Sal_Online_x64" : "Sal_Online";
                this.updateCheck = new Belnedex.UpdateCheck.UpdateCheck(packageName, "https://vendor.example/updater/updateinfo.xml", assembly.GetName().Version);
            }
            else if (Root.LicenseManager?.LicenseType == LicenseManager.LicenseTypes.USB)
            {
                var packageName = IntPtr.Size == 8 ? "Sal_USB_x64" : "Sal_USB";
                this.updateCheck = new Belnedex.UpdateCheck.UpdateCheck(packageName, "https://vendor.example/updater/updateinfo.xml", assembly.GetName().Version);
            }
            #endregion

            //例外処理の設定
            AppWindowManager.ProcessExceptionAction = AppWindowManager.ProcessExceptionDefault;

            #region PLGメソッド実行
            // Plugins are told only after every startup step has succeeded, because each failure
            // path above returns before this point.
            PluginManager.Current.CallMethod("MainWindowCreated", this);
            #endregion

            logger.Info(LogUtility.GetEndLog());
        }


        #endregion

        /// <summary>
        /// グリッド選択時の集計表示イベント
        /// </summary>
        private List<EventDefinition> makeEvents()
        {
            // Builds two grid event definitions, each throttled to 100 ms. On SelectionChanged, a
            // sum is shown in the status bar only when at least two selected cells hold numbers.
            // On LostFocus, the status message is cleared.
            return new List<EventDefinition>()
            {
                new EventDefinition
                {
                    TargetType = typeof(C1FlexGrid),
                    EventName = "SelectionChanged",
                    ThrottleDueMilliseconds = 100,
                    ExecuteAction = (sender, args) =>
                    {
                        var grid = sender as C1FlexGrid;
                        if (grid == null) return;

                        // Counts cells whose text parses as decimal and stops at two, because two
                        // is all the decision needs. For a selection of "10", "abc" and "5" the
                        // count reaches 2 at the third cell and the sum message is shown; a single
                        // numeric cell gives an empty message.
                        int numericCount = 0;
                        foreach (var cell in grid.Selection.Cells.ToList())
                        {
                            if (grid[cell.Row, cell.Column] != null)
                            {
                                decimal value;
                                if (decimal.TryParse(grid[cell.Row, cell.Column].ToString(), out value))
                                {
                                    numericCount++;
                                }
                                if (numericCount >= 2) break;
                            }
                        }

                        string message = "";
                        if (numericCount >= 2)
                        {
                            // The label text is followed by whatever TryGetSelectionSummary
                            // returns for the whole selection, converted to a string.
                            message = "合計=" + C1FlexGridUtility.TryGetSelectionSummary(grid).ToString();
                        }
                        WM.Notificator.Notify(new Notification { Message = message });
                    }
                },
                new EventDefinition
                {
                    TargetType = typeof(C1FlexGrid),
                    EventName = "LostFocus",
                    ThrottleDueMilliseconds = 100,
                    ExecuteAction = (sender, args) =>
                    {
                        var grid = sender as C1FlexGrid;
                        if (grid == null) return;

                        // The summary result is discarded here; only the status message is reset,
                        // to the usual single space.
                        C1FlexGridUtility.TryGetSelectionSummary(grid);
                        WM.Notificator.Notify(new Notification { Message = " " });
                    }
                }
            };
        }

        #region メソッド(public)

        /// <summary>
        /// データファイルの読み込み
        /// </summary>
        public bool FileLoad(string filePath = null)
        {
            // Returns whether BM loaded the document. A null path means no file is given, and the
            // checks below are skipped.
            logger.Info(LogUtility.GetStartLog("filePath:{0}", filePath));

            bool loaded = false;

            // The flag is OR-ed into the status; SetPage clears it again by subtraction.
            WM.Status |= WindowStatus.FileLoading;

            if (filePath != null)
            {
                // String != is an ordinal comparison, so the extension must match
                // Constant.AppExtension exactly, including case. A mismatch returns false before
                // anything is loaded.
                if (Path.GetExtension(filePath) != Constant.AppExtension)
                {
                    string message = "'" + filePath + "' は" + Constant.AppTitle + "で作成したファイルではありません。";
                    MessageBox.Show(this, message,
                                    Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Hand);

                    logger.DebugFormat(message, ReflectionUtility.GetCurrentMethodName(1));
                    return loaded;
                }

                // The existence check comes after the extension check, so a wrong extension is
                // reported even when the file is missing.
                if (!File.Exists(filePath))
                {
                    string message = filePath + "は見つかりません。";
                    MessageBox.Show(this, message,
                                    Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Hand);

                    logger.DebugFormat(message, ReflectionUtility.GetCurrentMethodName(1));
                    return loaded;
                }

                var processes = Root.GetProcessesByWindowTitle(Path.GetFileName(filePath) + " "); // タイトルの一部に地区20(北見市)があるため、末尾にスペースをつける
                // Any process whose title matches blocks the load, and this instance keeps its
                // current document.
                if (processes.Count() > 0)
                {
                    string message = "'" + Path.GetFileName(filePath) + "'と同じ名前のファイルが既に開いています。" + Environment.NewLine +
                                "既に開いているファイルを閉じるか、いずれかのファイルの名前を変更して下さい。";
                    MessageBox.Show(this, message,
                                    Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    logger.DebugFormat(message, ReflectionUtility.GetCurrentMethodName(1));
                    return loaded;
                }
            }

            // The indeterminate progress bar and DoEvents let the status bar repaint before the
            // blocking TryLoad call.
            WM.Notificator.Notify(new Notification { Message = "物件ファイル読み込み中...", Progress = new ProgressSettings { IsIndeterminate = true } });
            //再描画
            WPFUtility.DoEvents();
            // The result of TryLoad is returned unchanged; the status bar is reset whether it
            // succeeded or not.
            loaded = BM.TryLoad(filePath);

            WM.Notificator.Notify(new Notification { Message = " ", Progress = new ProgressSettings { IsHidden = true } });

            logger.Info(LogUtility.GetEndLog("filePath:{0}", filePath));
            return loaded;
        }

        /// <summary>
        /// ページの設定
        /// </summary>
        public void SetPage(bool isFileLoad, string filePath = null)
        {
            // Rebinds all pages to BM's current data and resets the view to the design condition
            // page. When isFileLoad is true it also records the path, sets the title and clears
            // the changed flag.
            logger.Info(LogUtility.GetStartLog("isFileLoad:{0} - filePath:{1}", isFileLoad, filePath));

            // The page list is built only once. Later calls reuse the same page objects, so the
            // event wiring inside this block is never repeated.
            if (WM.Pages == null)
            {
                WM.Pages = new List<ContentPage>()
                {
                    new DesignConditionPage(WM),
                    new DistrictDataPage(WM),
                    new IndoorDataPage(WM),
                    new GlassStructurePage(WM),
                    new RoomRegistPage(WM),
                    new ZoneRegistPage(WM),
                    new LoadCheckPage(WM),
                };

                // The same general event definitions are attached to the matching controls of
                // every page.
                var events = PresentationUtility.CreateGeneralEventDefinitions(WM);

                WM.Pages.ForEach(page =>
                {
                    page.AddAllAssignableEventForControls(events);

                    // Together these two handlers track unsaved view edits: loading a page clears
                    // WM.IsViewPageDataContextChanged, and any binding on it that raises
                    // SourceUpdated sets it. TryFileSave and Undo read this flag.
                    page.Loaded += (sender, e) =>
                    {
                        WM.IsViewPageDataContextChanged = false;
                    };
                    page.SourceUpdated += (sender, e) =>
                    {
                        WM.IsViewPageDataContextChanged = true;
                    };
                    // Only the room registration page gets the grid-selection linkage from
                    // addLinkageEvent.
                    if (page is RoomRegistPage)
                    {
                        addLinkageEvent(page as RoomRegistPage);
                    }

                    //データ管理システムから起動
                    // Exe経由もドラッグアンドドロップを不許可
                    if (DataManagementSys.IsStartFrom)
                    {
                        page.AllowDrop = false;
                    }
                });
            }

            //Documentのデータ表示
            WM.Pages.ForEach(page =>
            {
                // Every page is rebound and its undo history cleared, so Undo can never restore
                // values from before this load.
                page.SetDataContext(BM);
                WM.ClearPageHistory(page);
            });

            // Used whenever there is no path or the load failed, so the title falls back to the
            // default document name.
            var fileName = Constant.DefaultFileName;

            if (!String.IsNullOrWhiteSpace(filePath) && isFileLoad)
            {
                fileName = Path.GetFileName(filePath);
                //建物名にファイル名を反映する
                string buildingName = fileName;
                // Strips the application extension to get the building name. A file called Tower
                // followed by the extension gives Tower; if the extension is not in the name, the
                // whole file name is used.
                int extLeng = fileName.LastIndexOf(Constant.AppExtension);
                if (extLeng > -1) buildingName = Path.GetFileName(fileName.Remove(extLeng));
                BM.DocData.Information.Subject = buildingName;

                // A read-only file gets Constant.ReadOnlyString appended to its title name;
                // doFileSave later refuses to overwrite such a file.
                bool isReadOnly = (File.GetAttributes(filePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                fileName += isReadOnly ? Constant.ReadOnlyString : "";
            }

            // Subtracting a flag that is not set would corrupt the enum value, hence the HasFlag
            // test first.
            if (WM.Status.HasFlag(WindowStatus.FileLoading)) WM.Status -= WindowStatus.FileLoading;

            // First() is valid here because the page list always contains a DesignConditionPage.
            DesignConditionPage page4view = WM.Pages.OfType<DesignConditionPage>().First();
            WM.ViewPage(page4view);

            // If focus on the design page sits in a TextBox, its text is selected so typing
            // replaces it.
            var focusedElement = FocusManager.GetFocusedElement(page4view);
            if (focusedElement != null && focusedElement is TextBox)
            {
                ((TextBox)focusedElement).SelectAll();
            }

            // Only a successful load updates DocDataFilePath and the title and marks the document
            // unchanged; a failed load leaves the previous path in place.
            if (isFileLoad)
            {
                DocDataFilePath = filePath;
                SetWindowTitle(fileName, page4view);
                WM.IsDocumentDataChanged = false;
            }

            #region 入力ガイド
            // The design page uses none of the page-specific ribbon groups, so all five are
            // collapsed and the design radio button is checked to match.
            designButton.IsChecked = true;
            this.RibbonMenu.grpStructure.Visibility =
            this.RibbonMenu.grpRoom.Visibility =
            this.RibbonMenu.grpRoomList.Visibility =
            this.RibbonMenu.grpRoomStructure.Visibility =
            this.RibbonMenu.grpZone.Visibility = Visibility.Collapsed;
            #endregion

            //読み込んだファイルのUpdate
            if (!String.IsNullOrWhiteSpace(filePath) && isFileLoad)
            {
                // Successful loads with a real path are moved to the top of the recent-file list.
                UpdHistry(filePath);
            }
            // Rebinding can raise SourceUpdated on the pages, so the view flag is cleared again
            // after all of it.
            WM.IsViewPageDataContextChanged = false;

            #region PLGメソッド実行
            PluginManager.Current.CallMethod("MainWindowFileOpened", this);
            #endregion

            // Keyboard focus is cleared and then put back on the element that last held logical
            // focus in this window.
            var focused = FocusManager.GetFocusedElement(this);
            if (focused != null)
            {
                Keyboard.ClearFocus();
                focused.Focus();
            }
            logger.Info(LogUtility.GetEndLog("isFileLoad:{0} - filePath:{1}", isFileLoad, filePath));
        }
        #endregion

        /// <summary>
        /// Returns true only when the check reports an update and update info exists. The "check at
        /// startup" setting is passed into the checker before the dialog opens and copied back
        /// afterwards into the settings and the ribbon checkbox, and the settings are then saved.
        /// </summary>
        public bool UpdateCheck()
        {
            logger.Info(LogUtility.GetStartLog());
            bool ret = false;
            updateCheck.StartingUpdateChecked = BM.Settings.SettingInfo.IsStartingUpdateCheck;
            if (updateCheck.CheckStart(false) && updateCheck.UpdateInfo != null)
            {
                updateCheck.ShowUpdateInfoDialog();
                BM.Settings.SettingInfo.IsStartingUpdateCheck = updateCheck.StartingUpdateChecked;
                this.RibbonMenu.chkCheckVersion.IsChecked = updateCheck.StartingUpdateChecked;
                BM.SaveSettings();
                ret = true;
            }

            logger.Info(LogUtility.GetEndLog());
            return ret;
        }

        #region メソッド(private)

        /// <summary>
        /// MainWindowがロードされた時に呼び出される
        /// コマンドライン解析後にComponentDispatcher.ThreadIdleイベントを呼び出し、データ読み込み状態を表示
        /// </summary>
        public void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            #region PLGメソッド実行
            // Runs once the window is shown. The plugin is called first, then the data management
            // UI is locked down; this needs WM.Pages, which the constructor's SetPage built.
            PluginManager.Current.CallMethod("MainWindow_Loaded", this, sender, e);
            #endregion
            // Returns immediately unless the window was launched from the data management system.
            InitDataManagementSys();

            bool isFileLoad = false;
            //データ管理システムではファイルをロードしてメインウィンドウを表示したい
            //コマンドラインから起動
            if (!string.IsNullOrEmpty(this._commandLineFilePath))
            {
                // The real command-line document is loaded here. Status is set to
                // FileLoading|Loaded so that SetPage can clear the loading flag, and the field is
                // then nulled so the file is not loaded a second time.
                isFileLoad = this.FileLoad(this._commandLineFilePath);

                WM.Status = WindowStatus.FileLoading | WindowStatus.Loaded;
                SetPage(isFileLoad, this._commandLineFilePath);
                this._commandLineFilePath = null;
            }

            // The remaining work waits until the dispatcher first goes idle, which is after the
            // window has rendered.
            ComponentDispatcher.ThreadIdle += OnLoadedIdle;
        }

        /// <summary>
        /// メインウィンドウ表示後の処理
        /// </summary>
        private void OnLoadedIdle(object sender, EventArgs e)
        {
            // Unsubscribing first makes this handler run only once.
            ComponentDispatcher.ThreadIdle -= OnLoadedIdle;
            //メインウィンドウが表示したため、スプラッシュウィンドウを閉じる
            if (Splash != null)
            {
                Splash.Close();
            }

            // Status is replaced outright, which drops any leftover loading flag.
            WM.Status = WindowStatus.Loaded;

            // バージョンアップ情報の確認
            if (!BM.Settings.SettingInfo.IsStartingUpdateCheck) return;
            // The automatic update check runs only when the startup setting is on and the license
            // is valid, not a trial of either kind, and has zero or more days left.
            // updateCheckCanExecute uses the same test.
            if (Root.LicenseManager != null && !Root.LicenseManager.IsTrialUser && !Root.LicenseManager.IsNoLimitTrialUser && Root.LicenseManager.IsLicense && Root.LicenseManager.ContractRemainderDays >= 0)
            {
                this.UpdateCheck();
            }
        }

        private void mainWindow_Drop(object sender, DragEventArgs e)
        {
            // Drops that carry no file list are ignored; for a multi-file drop only the first path
            // is used.
            string[] filepath = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filepath == null)
            {
                return;
            }

            // The window is activated so the save prompt that may follow appears over it.
            this.Activate();
            //一旦保存する。同じファイルならダイアログを表示
            if (!TryFileSave())
            {
                return;
            }

            // FileLoad repeats the extension, existence and duplicate-title checks, and SetPage
            // only records the path when the load succeeded.
            string filePath = filepath[0];
            var loaded = FileLoad(filePath);
            SetPage(loaded, filePath);
        }

        #region Closing

        /// <summary>
        /// 終了時のイベントハンドラ
        /// </summary>
        public void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            #region PLGメソッド実行
            // A plugin veto skips everything below, including saving the appearance and releasing
            // the license, but the close still goes ahead because e.Cancel is left unchanged.
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod(), sender, e))
            {
                return;
            }
            #endregion

            logger.Info(LogUtility.GetStartLog());

            // The save prompts appear only while a license is held. After a failed activation the
            // window closes without asking and goes straight to saving the appearance.
            if (Root.LicenseManager.IsLicense)
            {
                // データ管理システムの場合は終了保存ダイアログをこちらで開かない
                if (DataManagementSys.IsStartFrom)
                {
                    // In data link mode the question is about sending edits to the server;
                    // otherwise it is about saving to the management system's data.
                    string message = "";
                    if (DataManagementSys.IsDataLinkMode)
                    {
                        message = "編集内容をサーバーへ反映してよろしいですか？";
                    }
                    else
                    {
                        message = "編集内容をB-LOOPデータに保存しますか？";
                    }
                    // Yes saves and sets exit code 10000; a failed save cancels the close. No sets
                    // 10002. Cancel, or closing the box, cancels the close with no exit code
                    // change.
                    switch (MessageBox.Show(message,
                                            Constant.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation))
                    {
                        case MessageBoxResult.Yes:
                            if (!doFileSave())
                            {
                                e.Cancel = true;
                                logger.Info(LogUtility.GetEndLog());
                                return;
                            }
                            System.Environment.ExitCode = 10000;

                            break;
                        case MessageBoxResult.No:
                            System.Environment.ExitCode = 10002;
                            break;
                        default:
                            e.Cancel = true;
                            logger.Info(LogUtility.GetEndLog());
                            return;
                    }
                }
                else
                {
                    // In normal mode the shared prompt is used; false means the user cancelled or
                    // the save failed, so the window stays open.
                    if (!TryFileSave())
                    {
                        e.Cancel = true;
                        logger.Info(LogUtility.GetEndLog());
                        return;
                    }
                }
            }

            // Runs for every close that was not cancelled: it persists the window appearance and
            // settings, including file history, and then releases the license.
            PresentationUtility.SaveToAppearanceInfo(this, AppWindowManager.InstanceID);

            BM.SaveSettings();
            Root.LicenseManager.ReleaseLicense();
            logger.DebugFormat("ライセンス解放");
            logger.Info(LogUtility.GetEndLog());
        }

        #endregion

        /// <summary>
        /// Target of the Refresh binding on mainFrame; being empty is what makes refresh a no-op.
        /// </summary>
        private void doNothing(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #region TryFileSave

        /// <summary>
        /// Returns true when the caller may go on and discard or replace the current data. Pending
        /// text edits are pushed to their sources first so that the changed flags include them. No
        /// prompt appears when neither flag is set. Answering No returns true without saving,
        /// Cancel returns false, and Yes returns the result of doFileSave.
        /// </summary>
        public bool TryFileSave()
        {
            bool ret = true;
            PresentationUtility.TextUpdateSource();
            // Non-short-circuit | on two bools; both are read and either one being set triggers
            // the prompt.
            if (WM.IsViewPageDataContextChanged
                | WM.IsDocumentDataChanged)
            {
                // The prompt names the document by its Subject plus the extension, or by the
                // default file name when Subject is null.
                string docName =
                    BM.DocData.Information.Subject != null ?
                        BM.DocData.Information.Subject + Constant.AppExtension : Constant.DefaultFileName;

                var result =
                    MessageBox.Show("'" + docName + "' の内容が変更されています。\r\n\r\n変更を保存しますか？",
                                    Constant.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Cancel)
                {
                    ret = false;
                }
                else if (result == MessageBoxResult.Yes)
                {
                    ret = doFileSave();
                }
            }
            return ret;
        }
        #endregion


        #region SaveNewFile

        /// <summary>
        /// 新規に物件ファイルを保存
        /// </summary>
        public bool SaveNewFile(string filePath = null)
        {
            // Save-as path. With no filePath argument a dialog asks for one, and cancelling it
            // returns false before any status change. On success the Subject, history, title, path
            // and changed flags all follow the new file.
            bool isFileSaved = true;

            PresentationUtility.TextUpdateSource();

            string curFilePath = filePath;
            if (string.IsNullOrEmpty(curFilePath))
            {
                var sfd = new SaveFileDialog();
                sfd.Filter = Constant.AppTitle + "ファイル | *" + Constant.AppExtension;
                sfd.FileName = getDialogFileName();

                // The dialog starts in the current document's folder when there is a path,
                // otherwise in the folder PresentationUtility considers current.
                if (string.IsNullOrWhiteSpace(DocDataFilePath))
                {
                    sfd.InitialDirectory = PresentationUtility.GetCurrentDocumentFolder();
                }
                else
                {
                    sfd.InitialDirectory = Path.GetDirectoryName(DocDataFilePath);
                }

                // A null dialog result counts as cancel through GetValueOrDefault.
                if (!sfd.ShowDialog().GetValueOrDefault()) return false;
                curFilePath = sfd.FileName;
            }
            WM.Notificator.Notify(new Notification { Message = "物件ファイル保存中...", Progress = new ProgressSettings { IsIndeterminate = true } });

            isFileSaved = BM.TrySave(curFilePath);
            if (isFileSaved)
            {
                // Same extension stripping as in SetPage, so the building name always follows the
                // saved file name.
                string buildingName = Path.GetFileName(curFilePath);
                int extLeng = buildingName.LastIndexOf(Constant.AppExtension);
                if (extLeng > -1) buildingName = Path.GetFileName(buildingName.Remove(extLeng));
                BM.DocData.Information.Subject = buildingName;
                // 保存時は読み込みファイルのupdate以外処理したくない
                this.UpdHistry(curFilePath);
                // Both flags are cleared, so TryFileSave will not prompt again until further
                // edits.
                WM.IsViewPageDataContextChanged = false;
                WM.IsDocumentDataChanged = false;
                SetWindowTitle(Path.GetFileName(curFilePath));
                DocDataFilePath = curFilePath;
            }

            // Focus is reset the same way as after loading; this runs whether or not the save
            // succeeded.
            var focused = FocusManager.GetFocusedElement(this);
            if (focused != null)
            {
                Keyboard.ClearFocus();
                focused.Focus();
            }

            WM.Notificator.Notify(new Notification { Message = " ", Progress = new ProgressSettings { IsHidden = true } });

            return isFileSaved;
        }
        #endregion

        #region SaveNewFileBLoop

        /// <summary>
        /// 新規に物件ファイルを保存(データ管理システムから起動した時に呼ばれる)
        /// </summary>
        public bool SaveNewFileBLoop()
        {
            // Save-as used in data management mode. It warns that the saved copy is local and
            // detached from the management service, and starts the dialog in the user's Personal
            // folder. Unlike SaveNewFile it leaves Subject, history, title and DocDataFilePath
            // unchanged; it only clears the changed flags on success.
            bool isFileSaved = true;

            PresentationUtility.TextUpdateSource();

            MessageBox.Show("ローカルデータに保存します。\r\n" +
                            "保存したデータはB-LOOPサービスから切り離されます。",
                            Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            var sfd = new SaveFileDialog();
            sfd.Filter = Constant.AppTitle + "ファイル | *" + Constant.AppExtension;
            sfd.FileName = getDialogFileName();
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Cancelling the dialog returns false after the warning has been shown, with nothing
            // written.
            if (!sfd.ShowDialog().GetValueOrDefault()) return false;
            string filePath = sfd.FileName;

            WM.Notificator.Notify(new Notification { Message = "物件ファイル保存中...", Progress = new ProgressSettings { IsIndeterminate = true } });

            // TrySave's result is the return value; the status bar is reset afterwards either way.
            isFileSaved = BM.TrySave(filePath);
            if (isFileSaved)
            {
                WM.IsViewPageDataContextChanged = false;
                WM.IsDocumentDataChanged = false;
            }

            var focused = FocusManager.GetFocusedElement(this);
            if (focused != null)
            {
                Keyboard.ClearFocus();
                focused.Focus();
            }

            WM.Notificator.Notify(new Notification { Message = " ", Progress = new ProgressSettings { IsHidden = true } });

            return isFileSaved;
        }
        #endregion

        #region UpdHistry

        /// <summary>
        /// ファイルのヒストリー登録
        /// </summary>
        public void UpdHistry(string filePath)
        {
            // プラグインのメソッドを呼び出し可能かどうか確認する
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod(), this))
            {
                return;
            }

            // データ管理システムの場合は何もしない
            if (DataManagementSys.IsStartFrom)
            {
                return;
            }

            // Maintains the recent-file list with the newest first. An exact match (case-sensitive
            // string equality) is moved to the front; a new path is inserted at the front.
            string sameFilePath = BM.Settings.SettingInfo.FileHistrys.
                                              Where(fh => fh == filePath).
                                              FirstOrDefault();
            if (sameFilePath == null)
                BM.Settings.SettingInfo.FileHistrys.Insert(0, filePath);
            else
            {
                BM.Settings.SettingInfo.FileHistrys.Remove(sameFilePath);
                BM.Settings.SettingInfo.FileHistrys.Insert(0, filePath);
            }

            // Trims from the end until at most MaxFileHistryCount entries remain. With a limit of
            // 10 and 11 entries, index 10 is removed and the loop ends.
            for (int idx = BM.Settings.SettingInfo.FileHistrys.Count - 1;
                                   idx >= Constant.MaxFileHistryCount; idx--)
            {
                BM.Settings.SettingInfo.FileHistrys.RemoveAt(idx);
            }

            // Settings are saved straight away, so the history survives even if the window later
            // closes abnormally.
            BM.SaveSettings();
        }
        #endregion

        #region SetWindowTitle

        /// <summary>
        /// タイトルの表示
        /// </summary>
        public void SetWindowTitle(string fileName = null, ContentPage currentPage = null)
        {
            // Builds the title as file name, application title and page name joined by " - ",
            // leaving out blank parts. In data management mode the file name is left out.
            var titles = new List<string>();

            // 1. ファイル名
            if (!DataManagementSys.IsStartFrom)
            {
                // A blank argument reuses the last name; the name used is then remembered for the
                // next call.
                if (string.IsNullOrWhiteSpace(fileName)) fileName = this.lstFileName;
                this.lstFileName = fileName;
                titles.Add(fileName);
            }

            // 2. プロジェクト名
            titles.Add(Constant.AppTitle);

            // 3. 現在のページ名
            ContentPage page = currentPage ?? WM?.NavigatedPage;
            // Pages not listed in getCurrentPageName give null, which the blank filter below
            // drops.
            string name = getCurrentPageName(page);
            titles.Add(name);

            // すべて結合
            string header = String.Join(" - ", titles.Where(x => !String.IsNullOrWhiteSpace(x)));

            // For a file Tower on the room page this gives "Tower - " plus the app title plus " -
            // " plus the room page name.
            this.Title = header;
        }
        #endregion

        #region setLicenseInfo
        /// <summary>
        /// Sets the license label. A negative remaining day count shows only a "no contract" text
        /// in blue. Otherwise the label shows the remaining days and an end date computed as today
        /// plus those days, in red when 30 or fewer days remain. For example, 30 days is red and 31
        /// is blue.
        /// </summary>
        private void setLicenseInfo()
        {
            string lblLicenseStr = "";
            SolidColorBrush foreGroundBrush = new SolidColorBrush(Colors.Blue);

            if (Root.LicenseManager.ContractRemainderDays < 0)
            {
                lblLicenseStr = "契約なし";
            }
            else
            {
                if (Root.LicenseManager.ContractRemainderDays <= 30)
                {
                    foreGroundBrush = new SolidColorBrush(Colors.Red);
                }

                DateTime date = DateTime.Today.AddDays(Root.LicenseManager.ContractRemainderDays);

                lblLicenseStr += "ライセンス期間:";
                lblLicenseStr += Environment.NewLine;
                lblLicenseStr += "残り" + Root.LicenseManager.ContractRemainderDays.ToString() + "日";
                lblLicenseStr += Environment.NewLine;
                // The invariant culture keeps the slash separators no matter what the user's
                // regional settings are.
                lblLicenseStr += "(" + date.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo) + "まで)";
            }

            lblLicense.Content = lblLicenseStr;
            lblLicense.Foreground = foreGroundBrush;
        }
        #endregion

        #region 保存処理
        /// <summary>
        /// 指定したパスに保存する
        /// </summary>
        /// <returns>処理成否</returns>
        private bool doFileSave()
        {
            // Saves over DocDataFilePath when that file exists; a read-only file is refused with a
            // message and false. When the path is empty or the file is missing, it falls through
            // to the save-as variant for the current mode.
            bool isFileSaved = false;

            if (File.Exists(DocDataFilePath))
            {
                if ((File.GetAttributes(DocDataFilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    MessageBox.Show("'" + DocDataFilePath + "' は読み取り専用です。",
                                    Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return isFileSaved;
                }

                WM.Notificator.Notify(new Notification { Message = "物件ファイル保存中...", Progress = new ProgressSettings { IsIndeterminate = true } });
                // Text edits still held in controls are pushed to their sources right before the
                // data is written.
                PresentationUtility.TextUpdateSource();
                if (!BM.TrySave(DocDataFilePath))
                {
                    // On a failed save the status bar is reset but the changed flags stay set, so
                    // the next close still prompts.
                    WM.Notificator.Notify(new Notification { Message = " ", Progress = new ProgressSettings { IsHidden = true } });
                    return isFileSaved;
                }

                WM.IsViewPageDataContextChanged = false;
                WM.IsDocumentDataChanged = false;

                // Focus is cleared and restored the same way as in the other save paths.
                var focused = FocusManager.GetFocusedElement(this);
                if (focused != null)
                {
                    Keyboard.ClearFocus();
                    focused.Focus();
                }
                isFileSaved = true;

                WM.Notificator.Notify(new Notification { Message = " ", Progress = new ProgressSettings { IsHidden = true } });
            }
            else
            {
                // 保存処理(データ管理システム経由)
                if (DataManagementSys.IsStartFrom)
                {
                    // In data management mode a missing file leads to the local-copy save, which
                    // does not make the copy the current path.
                    isFileSaved = this.SaveNewFileBLoop();
                }
                else
                {
                    isFileSaved = this.SaveNewFile();
                }
            }

            return isFileSaved;
        }
        #endregion


        #region ライセンス認証を行う
        /// <summary>
        /// Re-checks the license after a save, but only for non-Online licenses or while in
        /// connection-disorder mode. Leaving disorder mode produces a recovery message. A failed
        /// activation shows a message and closes the window; since IsLicense is now false, Closing
        /// skips its save prompts.
        /// </summary>
        private void tryActivateAfterSave()
        {
            logger.Info(LogUtility.GetStartLog());

            // ライセンス認証
            bool isServerConnectionDisorderMode = Root.LicenseManager.IsServerConnectionDisorderMode;
            // Non-short-circuit | on two bools; the disorder state was read before TryActivate so
            // it can be compared with the state afterwards.
            if (Root.LicenseManager.LicenseType != LicenseManager.LicenseTypes.Online | isServerConnectionDisorderMode)
            {
                //カーソルを待機状態に
                this.Cursor = System.Windows.Input.Cursors.Wait;

                //ライセンス認証
                Root.LicenseManager.TryActivate(LicenseManager.ActivatePointTypes.保存後);

                //カーソルを元に戻す
                this.Cursor = null;

                if (Root.LicenseManager.IsLicense)
                {
                    //ライセンス認証成功
                    if (isServerConnectionDisorderMode && !Root.LicenseManager.IsServerConnectionDisorderMode)
                    {
                        Root.LicenseManager.ShowMessageConnectionRecoveryActivate();
                    }
                }
                else
                {
                    Root.LicenseManager.ShowMessageNonActivateAfterSave();
                    this.Close();
                }
            }

            logger.Info(LogUtility.GetEndLog());
        }
        #endregion ライセンス認証を行う

        /// <summary>
        /// Maps a page's runtime type name to its display name for the title; null pages and any
        /// other type give null.
        /// </summary>
        private string getCurrentPageName(ContentPage page)
        {
            switch (page?.GetType().Name)
            {
                case nameof(DesignConditionPage): return "設計条件";
                case nameof(DistrictDataPage): return "地区データ";
                case nameof(IndoorDataPage): return "屋内データ";
                case nameof(GlassStructurePage): return "窓ガラス・構造体";
                case nameof(RoomRegistPage): return "室登録";
                case nameof(ZoneRegistPage): return "系統登録";
                case nameof(LoadCheckPage): return "負荷確認";
                default: return null;
            }
        }

        /// <summary>
        /// Proposes a file name for the save dialogs: the document Subject, else the design
        /// condition's Subject with any extension stripped, else the default name. The application
        /// extension is always appended.
        /// </summary>
        private string getDialogFileName()
        {
            string fileName = BM.DocData.Information.Subject;
            if (fileName == null)
            {
                // The second test already implies the first; together they require a Subject that
                // is not blank.
                if (!string.IsNullOrEmpty(BM.PageData.DesignCondition.Property.Subject) &&
                    !string.IsNullOrWhiteSpace(BM.PageData.DesignCondition.Property.Subject))
                {
                    fileName = BM.PageData.DesignCondition.Property.Subject;

                    int extLeng = fileName.LastIndexOf(Constant.AppExtension);
                    if (extLeng > -1) fileName = Path.GetFileName(fileName.Remove(extLeng));
                }
                else
                {
                    fileName = Constant.DefaultFileName;
                }
            }
            fileName += Constant.AppExtension;
            return fileName;
        }

        #endregion

        #region コマンドイベント
        #region FileMenu

        /// <summary>
        /// New document: after the save prompt, FileLoad with no path goes straight to
        /// BM.TryLoad(null), and SetPage without a path gives the default title name.
        /// DocDataFilePath becomes null, so the next save asks for a file.
        /// </summary>
        private void newExecuted(object target, ExecutedRoutedEventArgs e)
        {
            #region PLGメソッド実行
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod(), target, e))
            {
                return;
            }
            #endregion

            //一旦保存する。同じファイルならダイアログを表示
            if (!TryFileSave())
            {
                return;
            }

            bool loaded = FileLoad();
            SetPage(loaded);
        }

        /// <summary>
        /// Enablement comes from checkCmdCanExecute, which turns New off in data management mode.
        /// </summary>
        private void newCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        /// <summary>
        /// Opens a chosen file after the save prompt. The dialog also offers all files, and a wrong
        /// extension is then rejected by FileLoad.
        /// </summary>
        private void openExecuted(object target, ExecutedRoutedEventArgs e)
        {
            #region PLGメソッド実行
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod(), target, e))
            {
                return;
            }
            #endregion

            //一旦保存する。同じファイルならダイアログを表示
            if (!TryFileSave())
            {
                return;
            }

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "ファイルを開く";
            ofd.Filter = Constant.AppTitle + "ファイル | *" + Constant.AppExtension + "| すべてのファイル | *.*";
            ofd.InitialDirectory = PresentationUtility.GetCurrentDocumentFolder();

            // Value is false when the user cancels, so nothing is loaded.
            if (ofd.ShowDialog().Value)
            {
                string folderPath = Path.GetDirectoryName(ofd.FileName);
                var designConditionFilePath = Path.Combine(folderPath, Constant.MasterFileName);
                string filePath = ofd.FileName;
                // The chosen path goes through FileLoad's checks, and SetPage records it only if
                // loading succeeded.
                bool loaded = FileLoad(filePath);

                SetPage(loaded, filePath);
            }
        }

        private void openCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        /// <summary>
        /// Save command. Unlike the other file commands there is no plugin veto. After a successful
        /// save, data management mode without data link reports that the edits were only saved
        /// temporarily; plugins are then notified and the license is re-checked.
        /// </summary>
        public void SaveExecuted(object target, ExecutedRoutedEventArgs e)
        {
            PresentationUtility.TextUpdateSource();
            if (doFileSave())
            {
                // データ管理システム
                if (DataManagementSys.IsStartFrom && !DataManagementSys.IsDataLinkMode)
                {
                    //データ操作が完了した場合は メッセージボックスを表示
                    MessageBox.Show("編集内容を一時保存しましたが、B-LOOPデータには保存されていません。",
                                        Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                #region PLGメソッド実行
                PluginManager.Current.CallMethod("MainWindowFileSaved", this);
                #endregion
                tryActivateAfterSave();
            }
        }

        private void saveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        /// <summary>
        /// Save-as command. e.Handled carries the save result, and the plugin notification and
        /// license re-check run only when it is true.
        /// </summary>
        private void saveAsExecuted(object target, ExecutedRoutedEventArgs e)
        {
            #region PLGメソッド実行
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod(), target, e))
            {
                return;
            }
            #endregion

            PresentationUtility.TextUpdateSource();

            if (DataManagementSys.IsStartFrom)
            {
                e.Handled = this.SaveNewFileBLoop();
            }
            else
            {
                e.Handled = this.SaveNewFile();
            }

            if (e.Handled == true)
            {
                #region PLGメソッド実行
                PluginManager.Current.CallMethod("MainWindowFileSaved", this);
                #endregion

                tryActivateAfterSave();
            }
        }

        private void saveAsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        //アンドゥボタンイベント
        private void UndoExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Asks for confirmation and then rolls the current page back to its state when it was
            // navigated to, through WM's page history; No leaves everything as it is.
            logger.Info(LogUtility.GetStartLog());
            //メッセージ表示
            if (MessageBox.Show("本ページ遷移時の状態に全て戻します。よろしいですか？", Constant.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
            {
                logger.Info(LogUtility.GetEndLog());
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            //アンドゥボタンイベントを実施
            WM.UndoPageHistory(WM.NavigatedPage);
            this.Cursor = null;

            logger.Info(LogUtility.GetEndLog());
        }

        private void UndoCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Undo is available only while the current page has view edits, as tracked by the
            // SourceUpdated and Loaded handlers set up in SetPage.
            e.CanExecute = WM.IsViewPageDataContextChanged;
        }

        private void closeExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Goes through MainWindow_Closing, so the usual save prompt and cleanup apply.
            Close();
        }

        private void closeCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        private void importExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Runs before the save prompt, so it happens even when the user then cancels.
            ZoneRegist.SetRoomRegistZone(null);

            if (!TryFileSave())
            {
                return;
            }

            // The loading flag covers the modal import dialog and is cleared afterwards whatever
            // the result.
            WM.Status |= WindowStatus.FileLoading;
            var importWindow = new ImportWindow();
            importWindow.Owner = this;
            var result = importWindow.ShowDialog();

            // Pages are rebound and their histories cleared only when the import dialog returns
            // true.
            if (result.GetValueOrDefault())
                WM.Pages.ForEach(page =>
                {
                    page.SetDataContext(BM);
                    WM.ClearPageHistory(page);
                });

            if (WM.Status.HasFlag(WindowStatus.FileLoading)) WM.Status -= WindowStatus.FileLoading;

            // After a successful import the view resets to the design page, as SetPage does, but
            // the path, file history and document changed flag are left untouched.
            if (result.GetValueOrDefault())
            {
                DesignConditionPage page4view = WM.Pages.OfType<DesignConditionPage>().First();
                WM.ViewPage(page4view);
                SetWindowTitle(null, page4view);

                #region 入力ガイド
                designButton.IsChecked = true;
                this.RibbonMenu.grpStructure.Visibility =
                this.RibbonMenu.grpRoom.Visibility =
                this.RibbonMenu.grpRoomList.Visibility =
                this.RibbonMenu.grpRoomStructure.Visibility =
                this.RibbonMenu.grpZone.Visibility = Visibility.Collapsed;
                #endregion

                // Unlike SetPage, the focused element is also given focus explicitly before its
                // text is selected.
                var focusedElement = FocusManager.GetFocusedElement(page4view);
                if (focusedElement != null)
                {
                    focusedElement.Focus();
                    if (focusedElement is TextBox) ((TextBox)focusedElement).SelectAll();
                }
                WM.IsViewPageDataContextChanged = false;
            }
        }

        private void importCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        #endregion

        #region PrintMenu

        /// <summary>
        /// Flushes pending edits and opens the print window as a modal child of this window.
        /// </summary>
        private void printExecuted(object target, ExecutedRoutedEventArgs e)
        {
            PresentationUtility.TextUpdateSource();

            var printWindow = new PrintWindow();
            printWindow.Owner = this;
            printWindow.ShowDialog();
        }

        private void printCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        #endregion

        #region CsvMenu
        /// <summary>
        /// Flushes pending edits and asks for a target path, stopping if the user cancels. It then
        /// forces a layout pass between the plugin's pre and post layout hooks and writes the CSV.
        /// Only when writing succeeds is the user offered to open the file in Notepad.
        /// </summary>
        private void outputCsvExecuted(object target, ExecutedRoutedEventArgs e)
        {
            PresentationUtility.TextUpdateSource();

            string filePath = getCsvFilePath();
            if (string.IsNullOrWhiteSpace(filePath)) return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            #region PLGメソッド実行
            PluginManager.Current.CallMethod("preUpdateLayout");
            #endregion

            this.UpdateLayout();

            // && short-circuits, so the "open it?" question appears only after a successful write.
            if (CSVManager.TryOutputCSVFile(this, false, filePath) &&
                MessageBox.Show("CSVファイルを出力しました。" + Environment.NewLine +
                                Environment.NewLine +
                                "出力したCSVファイルを表示しますか？",
                                Constant.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Information)
                == MessageBoxResult.Yes)
            {
                Process.Start("notepad.exe", filePath);
            }

            #region PLGメソッド実行
            PluginManager.Current.CallMethod("postUpdateLayout");
            #endregion
            // The cursor is reset only at the end of this method; an exception on the way would
            // leave the wait cursor showing.
            this.Cursor = null;
        }

        private void outputCsvCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        /// <summary>
        /// Returns the chosen CSV path, or null when the dialog is cancelled. The proposed name is
        /// the document name plus .csv.
        /// </summary>
        private string getCsvFilePath()
        {
            string fileName = getDefaultName() + ".csv";

            var sfd = new SaveFileDialog();
            sfd.Title = "CSVファイルの保存";
            sfd.InitialDirectory = PresentationUtility.GetCurrentDocumentFolder();

            sfd.Filter = "CSV (コンマ区切り) | *.csv";
            sfd.FileName = fileName;

            if (sfd.ShowDialog().GetValueOrDefault())
            {
                return sfd.FileName;
            }
            return null;
        }

        /// <summary>
        /// Under input lock the name comes from BuildingInfo.Subject, otherwise from
        /// Information.Subject; null in either case falls back to the default file name.
        /// </summary>
        private string getDefaultName()
        {
            string fileName = "";
            if (DataManagementSys.IsInputLock)
            {
                fileName = BM.DocData.BuildingInfo.Subject;
            }
            else
            {
                fileName = BM.DocData.Information.Subject;
            }

            fileName = fileName ?? Constant.DefaultFileName;

            return fileName;
        }
        #endregion // CsvMenu

        #region OptionMenu

        /// <summary>
        /// The options dialog edits an Option object produced by CopyInstance from the settings.
        /// Only when the dialog returns true is it converted back into SettingInfo and saved.
        /// Afterwards the file history is always taken from the edited object.
        /// </summary>
        private void optionExecuted(object target, ExecutedRoutedEventArgs e)
        {
            var optionWindow = new OptionWindow();
            optionWindow.Owner = this;

            // This instance is replaced two lines below.
            Option optionData = new Option();

            // singletonの値が外部に見えていると困るので、ここでも再取得する。
            BM = BindManager.Get(BindManager.InstanceID);
            optionData = BM.Settings.SettingInfo.CopyInstance<Option>(true);

            optionWindow.DataContext = optionData;

            // .Value on the nullable dialog result; a cancelled or closed dialog gives false.
            bool dialogResult = optionWindow.ShowDialog().Value;

            if (dialogResult)
            {
                BM.Settings.SettingInfo = optionData.CopyInstance<SettingInfo>(true);
                BM.SaveSettings();
            }

            // ファイル履歴は別で管理しているのでオプション変更でデータが消えないように上書き
            BM.Settings.SettingInfo.FileHistrys = optionData.FileHistrys;
        }

        private void optionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }

        #endregion

        #region HelpMenu

        /// <summary>
        /// Shows the About window modally.
        /// </summary>
        private void versionExecuted(object target, ExecutedRoutedEventArgs e)
        {
            var aboutWindow = new AboutWindow(new Main.Presentation.Content.About());
            aboutWindow.Owner = this;
            aboutWindow.ShowDialog();
        }

        private void versionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            checkCmdCanExecute(e);
        }


        /// <summary>
        /// Opens the manual with the shell's default handler; a failure to start is shown to the
        /// user and logged.
        /// </summary>
        private void manualExecuted(object target, ExecutedRoutedEventArgs e)
        {
            string filePath = getOperationManualFilePath();

            try
            {
                Process.Start(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("'" + filePath + "' ファイルを開くことができませんでした。",
                                Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                logger.DebugFormat(ex.Message + "(" + filePath + ") {0}", ReflectionUtility.GetCurrentMethodName(1));
            }
        }

        private void manualCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The manual command is enabled only when the file exists, so an empty path from
            // getOperationManualFilePath disables it.
            e.CanExecute = File.Exists(getOperationManualFilePath());
        }

        /// <summary>
        /// Returns an empty path when there is no current Application, which disables the manual
        /// command.
        /// </summary>
        private string getOperationManualFilePath()
        {
            string filePath = "";

            if (Application.Current != null)
            {
                filePath = Path.Combine(Constant.AppPath, Constant.ManualFileName);
            }

            return filePath;
        }




        /// <summary>
        /// Builds a support login address from license data and opens it in the default browser.
        /// For Online licenses the product key is split on '-' and each segment goes into a fixed
        /// query parameter, with an empty value when the key has fewer segments. USB licenses send
        /// the app number and the whole key. Any exception along the way shows an error message.
        /// </summary>
        private void onlineSupportExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // テスト用（プラグイン対象かどうか問わず起動できるようにする）
            if (!(Application.Current is App)) return;

            try
            {
                var url = "https://support-vendor.example/support/UserLogin.cgi";

                var licMgr = Root.LicenseManager;
                // With a key of three segments, arr has length 3, so the parameters that take
                // indexes 3, 4 and 5 are left empty.
                var arr = licMgr.ProductKey.Split('-');

                if (licMgr.LicenseType == LicenseManager.LicenseTypes.Online)
                {
                    url += "?mode=online";
                    url += "&XP1=" + (arr.Length >= 5 ? arr[4] : "");
                    url += "&XP2=" + (arr.Length >= 2 ? arr[1] : "");
                    url += "&XP3=APPCODE1";
                    url += "&XP4=2";
                    url += "&XP5=0";
                    url += "&XP6=APPCODE2";
                    // Remaining contract days are added to the current date and written as
                    // yyyyMMdd with invariant digits.
                    url += "&XP7=" + DateTime.Now.AddDays(licMgr.ContractRemainderDays).ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                    url += "&XP8=" + (arr.Length >= 6 ? arr[5] : "");
                    url += "&XP9=" + (arr.Length >= 1 ? arr[0] : "");
                    url += "&XPA=1";
                    url += "&XPB=APPCODE3";
                    url += "&XPC=0";
                    url += "&XPD=" + (arr.Length >= 3 ? arr[2] : "");
                    url += "&XPE=" + licMgr.UserNumber.ToString();
                    url += "&XPF=" + licMgr.AppNumberOfUniversal.ToString();
                    url += "&XPG=" + (arr.Length >= 4 ? arr[3] : "");
                    Process.Start(url);
                }
                else if (licMgr.LicenseType == LicenseManager.LicenseTypes.USB)
                {
                    url += "?mode=usb";
                    url += "&app=" + Root.LicenseManager.AppNumberOfUniversal.ToString();
                    url += "&pkey=" + Root.LicenseManager.ProductKey;
                    Process.Start(url);
                }
                else
                {
                    // Any license type other than Online or USB gets a message and no browser
                    // launch.
                    MessageBox.Show("オンラインサポートはご利用いただけません。", "オンラインサポート",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("オンラインサポートページを表示出来ませんでした。", "オンラインサポート",
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation);

                ExceptionUtility.DebugException(ex);
            }
        }

        private void onlineSupportCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void belnedexHomePageExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Opened through the shell, which hands the address to the default browser.
            Process.Start("https://vendor.example/");
        }

        private void belnedexHomePageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }



        /// <summary>
        /// UpdateCheck returns false both when there is no update and when the check itself fails;
        /// the message is shown in either case.
        /// </summary>
        private void updateCheckExecuted(object target, ExecutedRoutedEventArgs e)
        {
            if (!UpdateCheck())
                MessageBox.Show("新しい更新プログラムはありません。", Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void updateCheckCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same license test as the automatic check in OnLoadedIdle.
            bool ret = false;
            if (Root.LicenseManager != null && !Root.LicenseManager.IsTrialUser && !Root.LicenseManager.IsNoLimitTrialUser &&
                 Root.LicenseManager.IsLicense && Root.LicenseManager.ContractRemainderDays >= 0)
            {
                ret = true;
            }
            e.CanExecute = ret;
        }

        private void startUpCheckExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Stores the ribbon checkbox state in the settings; it is written to disk on the next
            // BM.SaveSettings call, for example when the window closes.
            BM.Settings.SettingInfo.IsStartingUpdateCheck = this.RibbonMenu.chkCheckVersion.IsChecked.Value;
        }

        private void startUpCheckCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled under the same license conditions as the manual update check.
            bool ret = false;
            if (Root.LicenseManager != null && !Root.LicenseManager.IsTrialUser && !Root.LicenseManager.IsNoLimitTrialUser &&
                 Root.LicenseManager.IsLicense && Root.LicenseManager.ContractRemainderDays >= 0)
            {
                ret = true;
            }
            e.CanExecute = ret;
        }

        /// <summary>
        /// Opens the update history document with the shell's default handler; failures are shown
        /// and logged.
        /// </summary>
        private void showUpdateHistoryExecuted(object target, ExecutedRoutedEventArgs e)
        {
            string filePath = GetUpdateHistoryFilePath();

            try
            {
                Process.Start(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("'" + filePath + "' ファイルを開くことができませんでした。",
                                Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                logger.DebugFormat(ex.Message + "(" + filePath + ") {0}", ReflectionUtility.GetCurrentMethodName(1));
            }
        }

        private void showUpdateHistoryCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled when the file is missing or the path is empty.
            e.CanExecute = File.Exists(GetUpdateHistoryFilePath());
        }

        /// <summary>
        /// A fixed relative path under the application folder; empty when no Application instance
        /// exists.
        /// </summary>
        private static string GetUpdateHistoryFilePath()
        {
            string filePath = "";
            if (Application.Current != null)
            {
                filePath = Path.Combine(Constant.AppPath, "Documents\\update_brarerex-al6.html");
            }
            return filePath;
        }

        /// <summary>
        /// Passing a folder path to Process.Start opens it in the shell's file browser.
        /// </summary>
        private void openLogFolderExecuted(object target, ExecutedRoutedEventArgs e)
        {
            var basePath = getLogFolderPath();

            try
            {
                Process.Start(basePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("'" + basePath + "' フォルダを開くことができませんでした。",
                                Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                logger.DebugFormat(ex.Message + "(" + basePath + ") {0}", ReflectionUtility.GetCurrentMethodName(1));
            }
        }

        // サポート情報
        private void sendSupportInfoExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Delegates to the App class; this command is enabled only when the log folder exists.
            App.SendSupportInfo(null);
        }

        private void openLogFolderCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both log commands share this test, so a missing folder disables both.
            e.CanExecute = Directory.Exists(getLogFolderPath());
        }

        private void sendSupportInfoCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Directory.Exists(getLogFolderPath());
        }

        /// <summary>
        /// Returns the log directory from Root, or an empty string without an Application, in which
        /// case Directory.Exists is false.
        /// </summary>
        private string getLogFolderPath()
        {
            //フォルダーの表示
            var basePath = "";

            if (Application.Current != null)
            {
                basePath = Root.LogsDirPath;
            }

            return basePath;
        }

        #endregion // HelpMenu
        #endregion コマンドイベント


        #region PageNavigation
        /// <summary>
        /// Maps the pressed button to its page; any other sender falls through to the load check
        /// page. The radio button is checked even when it came in programmatically, as from
        /// SelectItems. Navigating to the page already shown returns before the ribbon and title
        /// are touched.
        /// </summary>
        private void navigatePage(object sender, RoutedEventArgs e)
        {
            ContentPage navigationTo;
            if (sender == designButton)
                navigationTo = WM.Pages.OfType<DesignConditionPage>().First();
            else if (sender == districtButton)
                navigationTo = WM.Pages.OfType<DistrictDataPage>().First();
            else if (sender == indoorButton)
                navigationTo = WM.Pages.OfType<IndoorDataPage>().First();
            else if (sender == structureButton)
                navigationTo = WM.Pages.OfType<GlassStructurePage>().First();
            else if (sender == roomButton)
                navigationTo = WM.Pages.OfType<RoomRegistPage>().First();
            else if (sender == systemButton)
                navigationTo = WM.Pages.OfType<ZoneRegistPage>().First();
            else
                navigationTo = WM.Pages.OfType<LoadCheckPage>().First();

            if (sender is RadioButton)
                ((RadioButton)sender).IsChecked = true;

            if (WM.NavigatedPage == navigationTo) return;

            WM.ViewPage(navigationTo);

            #region 入力ガイド
            // All page-specific ribbon groups are collapsed first, and then only those of the
            // target page are shown: structure for the glass/structure page, the three room groups
            // for room registration and zone for zone registration.
            this.RibbonMenu.grpStructure.Visibility =
            this.RibbonMenu.grpRoom.Visibility =
            this.RibbonMenu.grpRoomList.Visibility =
            this.RibbonMenu.grpRoomStructure.Visibility =
            this.RibbonMenu.grpZone.Visibility = Visibility.Collapsed;

            if (navigationTo is GlassStructurePage)
            {
                this.RibbonMenu.grpStructure.Visibility = Visibility.Visible;
            }
            else if (navigationTo is RoomRegistPage)
            {
                this.RibbonMenu.grpRoom.Visibility =
                this.RibbonMenu.grpRoomList.Visibility =
                this.RibbonMenu.grpRoomStructure.Visibility = Visibility.Visible;
            }
            else if (navigationTo is ZoneRegistPage)
            {
                this.RibbonMenu.grpZone.Visibility = Visibility.Visible;
            }
            #endregion

            // Passing the target page explicitly makes the title show its name.
            SetWindowTitle(null, navigationTo);
        }

        /// <summary>
        /// One throttled SelectionChanged definition (100 ms) is attached to both named grids of
        /// the room page, and both feed c1grdSelectedChanged.
        /// </summary>
        private void addLinkageEvent(RoomRegistPage page)
        {
            EventDefinition ed = new EventDefinition
            {
                ThrottleDueMilliseconds = 100
               ,
                ExecuteAction = c1grdSelectedChanged
               ,
                EventName = "SelectionChanged"
               ,
                TargetType = typeof(C1FlexGrid)
            };

            EventUtility.AddEvent(page.FindChild<C1FlexGrid>("c1grdRoomSheet"), ed);
            EventUtility.AddEvent(page.FindChild<C1FlexGrid>("c1grdStructure"), ed);
        }

        /// <summary>
        /// Broadcasts the selected rows of a room grid as entities through WM. Nothing is sent
        /// while the window is inactive or when no row is selected; rows whose item is not an
        /// EntityBase are added as null entries.
        /// </summary>
        private void c1grdSelectedChanged(object sender, object e)
        {
            if (!this.IsActive) return;

            if (!(sender is C1FlexGrid c1grid)) return;

            var items = new List<EntityBase>();
            c1grid.Rows.Selected.ForEach(x => items.Add(x.DataItem as EntityBase));
            if (items.Count == 0) return;
            WM.DoEventSelectedChanged(sender, new EntityEventArgs(items));
        }

        /// <summary>
        /// WM.SelectAction points here. An empty or null entity list is ignored; otherwise the view
        /// switches to the room page and its Room control is asked to select the given rooms and
        /// room structures.
        /// </summary>
        public void SelectItems(object sender, object e)
        {
            logger.Info(LogUtility.GetStartLog());
            var eventArg = e as EntityEventArgs;
            // eventArg is dereferenced directly, so e must be an EntityEventArgs.
            if (eventArg.EntityList == null || eventArg.EntityList.Count <= 0)
            {
                logger.Info(LogUtility.GetEndLog());
                return;
            }

            // Goes through navigatePage so the radio button, ribbon groups and title all match the
            // room page.
            navigatePage(roomButton, null);
            var page = WM.Pages.OfType<RoomRegistPage>().First();
            if (page == null) return;

            // OfType splits the mixed list by entity type; entries of other types and nulls are
            // dropped.
            var rooms = eventArg.EntityList.OfType<Belnedex.Brarerex.AcLoad6.Model.Entity.Room>().ToList();
            var rstruct = eventArg.EntityList.OfType<Belnedex.Brarerex.AcLoad6.Model.Entity.RoomStructure>().ToList();

            page.FindChild<Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.Room>("Room").SelectRoomStructure(rooms, rstruct);
            logger.Info(LogUtility.GetEndLog());
        }
        #endregion

        /// <summary>
        /// Adapts the UI when launched from the data management system: new, open, save-as and
        /// import are hidden, the save items are relabelled, the gallery is hidden and the
        /// application menu's submenu column is collapsed. Under input lock, listed controls on
        /// each page are also made read-only or disabled and some grid commands removed.
        /// </summary>
        private void InitDataManagementSys()
        {
            if (!DataManagementSys.IsStartFrom)
            {
                return;
            }

            RibbonMenu.rbnQBtnNew.Visibility = System.Windows.Visibility.Collapsed;
            RibbonMenu.rbnQBtnOpen.Visibility = System.Windows.Visibility.Collapsed;
            RibbonMenu.rbnQBtnSave.ToolTip = Constant.BLoopFileMenuTempSaved;

            RibbonMenu.rbnMenuNew.Visibility = System.Windows.Visibility.Collapsed;
            RibbonMenu.rbnMenuOpen.Visibility = System.Windows.Visibility.Collapsed;
            RibbonMenu.rbnMenuSaveAs.Visibility = System.Windows.Visibility.Collapsed;
            // Save As is disabled as well as hidden, so its shortcut cannot trigger the menu item
            // either.
            RibbonMenu.rbnMenuSaveAs.IsEnabled = false;
            RibbonMenu.rbnMenuImport.Visibility = System.Windows.Visibility.Collapsed;
            RibbonMenu.rbnMenuSave.Header = Constant.BLoopFileMenuTempSaved;
            
            RibbonMenu.rbnGalley.Visibility = Visibility.Collapsed; // クイックガレー メニュー無効
            // Works only if the ribbon's template contains this named part as a Border; otherwise
            // the column is left as it is.
            if (RibbonMenu.rbnAppMenu.Template.FindName("PART_SubmenuPlaceholder", RibbonMenu.rbnAppMenu) is Border submenuPlaceholder)
            {
                int submenuPlaceholderColumn = Grid.GetColumn(submenuPlaceholder);
                // The bounds test protects the indexer: a column index of 2 needs at least 3
                // column definitions.
                if (submenuPlaceholder.Parent is Grid appMenuGrid && appMenuGrid.ColumnDefinitions.Count >= submenuPlaceholderColumn + 1)
                {
                    // A zero-width column hides the submenu area that the collapsed menu items
                    // would otherwise leave empty.
                    appMenuGrid.ColumnDefinitions[submenuPlaceholderColumn].Width = new GridLength(0);
                }
            }

            if (DataManagementSys.IsInputLock)
            {
                RibbonMenu.rdbZoneRegistNew.IsEnabled = false;
                RibbonMenu.rdbZoneRegistRename.IsEnabled = false;
                RibbonMenu.rdbZoneRegistDelete.IsEnabled = false;
                RibbonMenu.rdbZoneRegistMoveStratum.IsEnabled = false;

                DesignConditionPage designConditionPage = WM.Pages.OfType<DesignConditionPage>().FirstOrDefault();
                // Each key is the control type and each value lists logical names that
                // Constant.BLoopControlName turns into element names; setBLoopControls finds and
                // locks every match on the page.
                var designConditionElements = new Dictionary<Type, BLoopControl[]>
                {
                    { typeof(System.Windows.Controls.TextBox),
                        new BLoopControl[] {
                             BLoopControl.MyProjectSearchKeyTextBox
                            ,BLoopControl.FilterKeyTextBox
                            ,BLoopControl.GuideSearchKeyTextBox
                            ,BLoopControl.BuildingNameTextBox
                            ,BLoopControl.BuildingAddressTextBox
                            ,BLoopControl.BuildingSerialTextBox
                            ,BLoopControl.PostCodeTextBox
                            ,BLoopControl.ProjectCodeTextBox
                        }
                    },
                    { typeof(System.Windows.Controls.Slider),
                        new BLoopControl[] {
                             BLoopControl.KeisyaSekiSlider
                        }
                    }
                };
                setBLoopControls(designConditionPage, designConditionElements);

                DistrictDataPage designDataPage = WM.Pages.OfType<DistrictDataPage>().FirstOrDefault();
                var districtElements = new Dictionary<Type, BLoopControl[]>
                {
                    { typeof(System.Windows.Controls.Button),
                        new BLoopControl[] { BLoopControl.AreaCorrectionButton }
                    }
                };
                setBLoopControls(designDataPage, districtElements);

                GlassStructurePage glassStructurePage = WM.Pages.OfType<GlassStructurePage>().FirstOrDefault();
                // The structure warning labels on the glass page are filled in and shown in red
                // with a small left padding.
                System.Collections.Generic.List<Label> labels = glassStructurePage.FindChildren<Label>(Constant.BLoopControlName(BLoopControl.StructureWarningMessage));
                foreach (var label in labels)
                {
                    label.Content = Constant.BLoopStructureMessage;
                    label.Foreground = Brushes.Red;
                    label.Padding = new Thickness(4, 0, 0, 0);
                    label.Visibility = System.Windows.Visibility.Visible;
                }
                var elementsGlassStructurePage = new Dictionary<Type, BLoopControl[]>
                {
                    { typeof(System.Windows.Controls.TextBox),
                        new BLoopControl[] {
                            BLoopControl.StructureOtentSearchKeyTextBox
                        }
                    },
                    { typeof(System.Windows.Controls.Button),
                        new BLoopControl[] {
                             BLoopControl.StructureOtentSearchKeyButton
                            ,BLoopControl.StructureOtentSearchAllOffButton
                            ,BLoopControl.DialogSelectOtherButton
                            ,BLoopControl.StructureOtentSearchDisplayDetailButton
                            ,BLoopControl.StructureOtentSearchDisplayButton
                        }
                    },
                    { typeof(System.Windows.Controls.ComboBox),
                        new BLoopControl[] { BLoopControl.GlassGlassTypeComboBox }
                    },
                    { typeof(System.Windows.Controls.CheckBox),
                        new BLoopControl[] { BLoopControl.StructureOtentSearchDisplayChk }
                    }
                };
                setBLoopControls(glassStructurePage, elementsGlassStructurePage);

                // A null index array means every column of these grids becomes read-only.
                var elementsGlassStructurePageGrid = new Dictionary<BLoopControl, int[]>
                {
                    { BLoopControl.Glass, null },
                    { BLoopControl.StructureBaseGrid, null },
                    { BLoopControl.StructureOtentSearchGrid, null },
                    { BLoopControl.StructureGridXXX, null }
                };
                setBLoopGridControls(glassStructurePage, elementsGlassStructurePageGrid);

                // Listed commands are removed from the grids' own CommandBindings, so they no
                // longer run on those grids.
                var removeGlassStructurePage = new Dictionary<BLoopControl, string[]>
                {
                    { BLoopControl.Glass,
                        new string[] { 
                             "Paste"
                            ,"RowDelete"
                            ,"RowInsert"
                            ,"RowPaste"
                            ,"CellEdit"
                        }
                    },
                    { BLoopControl.StructureBaseGrid,
                        new string[] { 
                             "Delete"
                            ,"Cut"
                            ,"Paste"
                            ,"CellEdit"
                        }
                    },
                    { BLoopControl.StructureOtentSearchGrid,
                        new string[] {
                            "Delete"
                            ,"Cut"
                            ,"Paste"
                            ,"RowDelete"
                            ,"RowInsert"
                            ,"RowPaste"
                            , "CellEdit"
                        }
                    },
                    { BLoopControl.StructureGridXXX,
                        new string[] {
                            "Delete"
                            ,"Cut"
                            ,"Paste"
                            ,"CellEdit"
                        }
                    }
                };
                removeBLoopCommandBinding(glassStructurePage, removeGlassStructurePage);

                RoomRegistPage roomRegistPage = WM.Pages.OfType<RoomRegistPage>().FirstOrDefault();
                // Only the listed column indexes become read-only, e.g. columns 2 and 9 of the
                // room sheet; the other columns stay editable.
                var roomElements = new Dictionary<BLoopControl, int[]>
                {
                    { BLoopControl.RoomSheet, new int[] {2,9} },
                    { BLoopControl.StructurePart, new int[] { 2, 8 }} ,
                    { BLoopControl.StructureGrid, new int[] { 1, 2, 3, 4, 5, 6, 7} }
                };
                setBLoopGridControls(roomRegistPage, roomElements);

                var removeRoomRegistPage = new Dictionary<BLoopControl, string[]>
                {
                    { BLoopControl.RoomSheet,
                        new string[] {
                             "RowDelete"
                            ,"RowInsert"
                            ,"RowPaste"
                        }
                    },
                    {BLoopControl.StructureGrid,
                        new string[] {
                             "RowDelete"
                            ,"RowInsert"
                            ,"RowPaste"
                        }
                    }
                };
                removeBLoopCommandBinding(roomRegistPage, removeRoomRegistPage);

                ZoneRegistPage zoneRegistPage = WM.Pages.OfType<ZoneRegistPage>().FirstOrDefault();
                var elementsZoneRegistPage = new Dictionary<Type, BLoopControl[]>
                {
                    { typeof(System.Windows.Controls.TextBox),
                        new BLoopControl[] { BLoopControl.ZoneTextBox }
                    },
                    { typeof(System.Windows.Controls.TreeView),
                        new BLoopControl[] { BLoopControl.ZoneTreeView }
                    }
                };
                setBLoopControls(zoneRegistPage, elementsZoneRegistPage);
            }
        }

        /// <summary>
        /// Resolves each logical name to an element name and locks the controls of that type on the
        /// page; a null page is skipped.
        /// </summary>
        private void setBLoopControls(ContentPage page, Dictionary<Type, BLoopControl[]> controlsDic)
        {
            if (page == null) return;

            foreach (var controlSet in controlsDic)
            {
                foreach (var controlType in controlSet.Value)
                {
                    setBLoopControl(page, controlSet.Key, Constant.BLoopControlName(controlType));
                }
            }
        }

        /// <summary>
        /// Dispatches on the type's simple name. Text boxes become read-only but stay enabled;
        /// combo boxes become read-only and disabled; check boxes, buttons and sliders are
        /// disabled; a tree view loses its context menu. Some matches on the glass/structure and
        /// district pages are filtered out first.
        /// </summary>
        private void setBLoopControl(ContentPage page, Type type, string name)
        {
            switch (type.Name)
            {
                case nameof(TextBox):
                    var textBoxes = page.FindChildren<TextBox>(name);

                    // 部材検索テキストボックスにbindされているTextBoxは除く
                    if (page.GetType().Equals(typeof(GlassStructurePage)) && name.Equals(Constant.BLoopControlName(BLoopControl.StructureOtentSearchKeyTextBox)))
                    {
                        // Text boxes whose DataContext is WindowRoofSymbolNameDc stay editable;
                        // item.DataContext must be non-null for this filter.
                        textBoxes = textBoxes.Where(item => !item.DataContext.GetType().Equals(typeof(WindowRoofSymbolNameDc))).ToList();
                    }
                    // enabledControl first sets IsTabStop to true, and the read-only step then
                    // sets it to false, so the box stays enabled but drops out of the tab order.
                    readonlyControls(textBoxes, isEnabled: true);
                    break;

                case nameof(ComboBox):
                    var comboBoxes = page.FindChildren<ComboBox>(name);
                    // With the defaults the combo box ends up disabled, read-only and out of the
                    // tab order.
                    readonlyControls(comboBoxes);
                    break;

                case nameof(CheckBox):
                    var checkBoxes = page.FindChildren<CheckBox>(name);

                    // 部材検索の表示チェックボックスは除く
                    if (page.GetType().Equals(typeof(GlassStructurePage)) && name.Equals(Constant.BLoopControlName(BLoopControl.StructureOtentSearchDisplayChk)))
                    {
                        // Check boxes bound to WindowRoofSymbolNameDc are kept usable; all others
                        // with this name are disabled.
                        checkBoxes = checkBoxes.Where(item => !item.DataContext.GetType().Equals(typeof(WindowRoofSymbolNameDc))).ToList();
                    }
                    enabledControls(checkBoxes);
                    break;

                case nameof(Button):
                    var buttons = page.FindChildren<Button>(name);

                    // 部材検索ボタンは除く
                    if (page.GetType().Equals(typeof(GlassStructurePage)) && name.Equals(Constant.BLoopControlName(BLoopControl.StructureOtentSearchKeyButton)))
                    {
                        buttons = buttons.Where(item => !item.DataContext.GetType().Equals(typeof(WindowRoofSymbolNameDc))).ToList();
                    }

                    // 地区データの補正計算ボタンは除く
                    if (page.GetType().Equals(typeof(DistrictDataPage)) && name.Equals(Constant.BLoopControlName(BLoopControl.AreaCorrectionButton)))
                    {
                        // Unlike the other filters this one keeps only the matches whose
                        // DataContext is OutdoorConditionBindData, so only those buttons are
                        // disabled.
                        buttons = buttons.Where(item => item.DataContext.GetType().Equals(typeof(OutdoorConditionBindData))).ToList();
                    }
                    enabledControls(buttons);
                    break;

                case nameof(Slider):
                    var sliders = page.FindChildren<Slider>(name);
                    enabledControls(sliders);
                    break;

                case nameof(TreeView):
                    var treeView = page.FindChild<TreeView>(name);
                    // FindChild returns a single tree view, and its context menu is hidden rather
                    // than removed.
                    treeView.ContextMenu.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// IsEnabled and IsTabStop always get the same value.
        /// </summary>
        private void enabledControl(Control control, bool isEnabled = false)
        {
            control.IsEnabled = isEnabled;
            control.IsTabStop = isEnabled;
        }

        /// <summary>
        /// Disables each control and takes it out of the tab order; a null sequence is ignored.
        /// </summary>
        private void enabledControls(IEnumerable<Control> controls, bool isEnabled = false)
        {
            if (controls == null) return;

            foreach (var control in controls)
            {
                enabledControl(control);
            }
        }

        /// <summary>
        /// IsTabStop is set twice; the final value comes from the read-only setting, so a read-only
        /// box is never a tab stop.
        /// </summary>
        private void readonlyControls(IEnumerable<TextBox> controls, bool isReadonly = true, bool isEnabled = false)
        {
            if (controls == null) return;

            foreach (var control in controls)
            {
                enabledControl(control, isEnabled);
                control.IsReadOnly = isReadonly;
                control.IsTabStop = !isReadonly;
            }
        }

        /// <summary>
        /// Same steps as the TextBox overload, for combo boxes.
        /// </summary>
        private void readonlyControls(IEnumerable<ComboBox> controls, bool isReadonly = true, bool isEnabled = false)
        {
            if (controls == null) return;

            foreach (var control in controls)
            {
                enabledControl(control, isEnabled);
                control.IsReadOnly = isReadonly;
                control.IsTabStop = !isReadonly;
            }
        }

        /// <summary>
        /// Finds the grids with this name on the page; for the glass grid on the glass/structure
        /// page, grids whose item type is WindowRoofSymbolNameDc are left out.
        /// </summary>
        private IEnumerable<C1FlexGrid> getBLoopGridControl(ContentPage page, string name)
        {
            var grids = page.FindChildren<C1FlexGrid>(name);

            if (page.GetType().Equals(typeof(GlassStructurePage)) && name.Equals(Constant.BLoopControlName(BLoopControl.Glass)))
            {
                return grids.Where(item => !item.ItemType.Equals(typeof(WindowRoofSymbolNameDc))).ToList();
            }

            return grids;
        }

        /// <summary>
        /// For each named grid, a null or empty index list makes every column read-only, and a
        /// non-empty list only those columns. Grids other than the glass grid are also removed from
        /// the tab order.
        /// </summary>
        private void setBLoopGridControls(ContentPage page, Dictionary<BLoopControl, int[]> controlsDic)
        {
            if (page == null) return;

            foreach (var control in controlsDic)
            {
                var name = Constant.BLoopControlName(control.Key);
                var grids = getBLoopGridControl(page, name);
                foreach (var grid in grids)
                {
                    if (control.Value == null || control.Value.Count() == 0)
                    {
                        readonlyGridAll(grid);
                    }
                    else
                    {
                        readonlyGrid(grid, control.Value);
                    }

                    // glassTextBoxTextboxは除く
                    // アンドゥボタンのため
                    if (control.Key != BLoopControl.Glass)
                    {
                        grid.IsTabStop = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one read-only value to every column.
        /// </summary>
        private void readonlyGridAll(C1FlexGrid grid, bool isReadOnly = true)
        {
            foreach (var column in grid.Columns)
            {
                column.IsReadOnly = isReadOnly;
            }
        }

        /// <summary>
        /// Applies the read-only value only to the listed column indexes.
        /// </summary>
        private void readonlyGrid(C1FlexGrid grid, int[] index, bool isReadOnly = true)
        {
            foreach (var i in index)
            {
                grid.Columns[i].IsReadOnly = isReadOnly;
            }
        }

        /// <summary>
        /// Strips the listed command names from every matching grid on the page; a null page is
        /// skipped.
        /// </summary>
        private void removeBLoopCommandBinding(ContentPage page, Dictionary<BLoopControl, string[]> controlsDic)
        {
            if (page == null) return;

            foreach (var controlSet in controlsDic)
            {
                var name = Constant.BLoopControlName(controlSet.Key);
                var grids = getBLoopGridControl(page, name);

                foreach (var grid in grids)
                {
                    removeCommandBinding(grid, controlSet.Value);
                }
            }
        }

        private void removeCommandBinding(C1FlexGrid grid, params string[] commandName)
        {
            // Matches are collected first and removed in a second loop, because removing from
            // CommandBindings while enumerating it would break the enumeration.
            List<CommandBinding> removeCommandbind = new List<CommandBinding>();

            foreach (var item in grid.CommandBindings)
            {
                CommandBinding cmband = item as CommandBinding;
                // Each binding's command is cast to RoutedCommand and compared by Name with an
                // exact, case-sensitive match.
                if (commandName.Any(name => name == ((RoutedCommand)cmband.Command).Name))
                {
                    removeCommandbind.Add(cmband);
                }
            }
            for (int i = 0; i < removeCommandbind.Count; i++)
            {
                grid.CommandBindings.Remove(removeCommandbind[i]);
            }
        }

        /// <summary>
        /// Shared CanExecute for the file, print, CSV and option commands. In data management mode
        /// the commands named New, Open and Import are disabled; every other command, and every
        /// command in normal mode, is enabled.
        /// </summary>
        private void checkCmdCanExecute(CanExecuteRoutedEventArgs e)
        {
            RoutedCommand cmd = (RoutedCommand)e.Command;
            bool ret = true;
            if (DataManagementSys.IsStartFrom)
            {
                if (cmd.Name == "New" || cmd.Name == "Open" || cmd.Name == "Import")
                {
                    ret = false;
                }
            }
            e.CanExecute = ret;
        }

        /// <summary>
        /// 通知表示パネルのデータ
        /// </summary>
        public class TempInfomationPnlDataContext
        {
            /// <summary>
            /// An ObservableCollection, so item controls bound to it update when notifications are
            /// added or removed.
            /// </summary>
            public ObservableCollection<Notification> NotificationItemsSource { get; set; } = new ObservableCollection<Notification>();
        }
    }
}
