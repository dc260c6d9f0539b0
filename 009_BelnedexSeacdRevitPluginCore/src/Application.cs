/*
 * Hosts a Revit add-in through the static members of Application. The open command first checks
 * that the active document is saved and within the edition's space limit. It then either builds
 * the Root and raises the open event, or reloads the main view that is already running. The static
 * RevitDocument, RevitUIDocument and CanLinkToRevit are shared by every handler, which compare
 * path names to decide whether a document is the linked one. SefrAppConfig keeps option values as
 * strings keyed by option setting, falls back to each option's default, and reads or writes a JSON
 * file under a named mutex, tracking unsaved changes through HasSaved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using AlriDex.Common;
using AlriDex.WPF;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using RevitLogic = AlriDex.Revit.Logic.RevitUtilities;
using RevitParams = AlriDex.Revit.Model.RevitParams;

namespace Belnedex.Seacd.Revit.Plugin.Core
{
    /// <summary>
    /// The private constructor only logs and stores the instance in Current. The Revit entry points
    /// and event handlers below are static and share the static document and link state declared
    /// here, so that state carries over from one command invocation to the next.
    /// </summary>
    public class Application
    {
        /// <summary>ロガー</summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        //変更不可プロパティ
        /// <summary>環境設定ファイル等を置くディレクトリ名</summary>
        public static readonly string ConfigDirName = "Config";
        /// <summary>会社名</summary>
        public static readonly string ProgramCompanyName = "Belnedex System Planning";
        /// <summary>プログラム表示名称</summary>
        public static readonly string ProgramName = "SeACD for Revit";
        /// <summary>プログラム番号（アプリケーション全体用）</summary>
        public static readonly int AppNumberOfUniversal = 242;
        /// <summary>プログラム番号（会社内配布用）</summary>
        public static readonly int AppNumberOfInCompany = 255;
        /// <summary>CPUキー上部に埋め込む社名３文字</summary>
        /// <remarks>予備情報</remarks>
        public static readonly string ProductKeyFirstName = "SEFR";

        /// <summary>プログラム表示名称（アップデートチェック用プログラム）</summary>
        public static readonly string ProgramNameForUpdateCheckOnline = "Sefr_{0}_Online";

        /// <summary>プログラム表示名称（アップデートチェック用アップデータ）</summary>
        public static readonly string ProgramNameForUpdateCheckUsb = "Sefr_USB";
        /// <summary>(Const)（設定対象項目は無いが使う機会もありえるので静的変数化）</summary>
        private static readonly string masterDataDirName = "MasterData";
        /// <summary>(Const)(レジストリパス)</summary>
        public static readonly string LicenseRegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Northwind Design Lab\Seacd for Revit\1.1\License\";
        /// <summary>(Const)(レジストリパス)</summary>
        private static readonly string installFolderRegValueName = "InstallFolder";

        /// <summary>単一トン</summary>
        public static Application Current { get; private set; }
        /// <summary>Sifr操作管理クラス</summary>
        public static SefrAppConfig SefrAppConfig { get; set; }
        /// <summary>Revit.Document</summary>
        public static Autodesk.Revit.DB.Document RevitDocument { get; set; }
        /// <summary>Revit.UIDocument</summary>
        public static UIDocument RevitUIDocument { get; set; }
        /// <summary>プレビュー画像削除確認中であることを示すMutexオブジェクト参照ハンドル</summary>
        public static Mutex ConfirmDeleteFamilyMutexHnd { get; set; }
        /// <summary>Revitへリンク可能かどうか</summary>
        public static bool CanLinkToRevit { get; set; }
        public static string RevitVersion { get; set; }
        public static string GenericFamilyDirPath { get; set; } = null;
        public static string MakerFamilyDirPath { get; set; } = null;

        // 契約情報管理
        /// <summary>契約情報</summary>
        public static LicenseManager LicenseManager { get; set; }

        //参照のみプロパティ

        /// <summary>プログラムタイトル</summary>
        public static readonly string Title = RevitMessage.製品名_SeACD + RevitMessage.製品名_forRevit;

        /// <summary>起動アセンブリ</summary>
        public static readonly Assembly Assembly = System.Reflection.Assembly.GetExecutingAssembly();

        /// <summary>起動アセンブリ名</summary>
        public static readonly AssemblyName AssemblyName = Assembly.GetName();

        /// <summary>実行モジュール配置ディレクトリパス</summary>
        public static readonly string AssemblyDirPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        /// <summary>ローカル保存データのルートディレクトリパス</summary>
        public static readonly string AppDataRootDirPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), Properties.Settings.Default.AppDataSubDirPath);

        /// <summary>マスタディレクトリパス</summary>
        public static readonly string MasterDirPath = System.IO.Path.Combine(AppDataRootDirPath, masterDataDirName);

        /// <summary>ユーザ設定ファイル配置ディレクトリパス</summary>
        public static readonly string ConfigDirPath = System.IO.Path.Combine(Application.AppDataRootDirPath, Application.ConfigDirName);

        /// <summary>環境設定ファイルパス（この設定ファイルを読み込む必要が出たらここのパスを参照）</summary>
        public static readonly string EnvironmentConfigFilePath = System.IO.Path.Combine(Application.ConfigDirPath, Properties.Settings.Default.EnvConfigFile);

        /// <summary>プログラムバージョン</summary>
        /// <remarks>
        /// 参照に設定すると[C#]コンパイラではエラーとなるので、通常のプロパティ実装にする
        /// </remarks>
        public static readonly Version ProgramVersion = Assembly.GetName().Version;

        /// <summary>WEBSERVER設定ファイルパス</summary>
        public static readonly string WebConfigFilePath = Path.Combine(ConfigDirPath, "SefrWebConfig.xml");

        /// <summary>WEBSERVER設定ファイルパス(setup時)</summary>
        public static readonly string SetupWebConfigFilePath = Path.Combine(Path.Combine(AssemblyDirPath, "DefaultConfig"), "SefrWebConfig.xml");

        /// <summary>WEBSERVER設定</summary>
        public static readonly WebConfig.SefrWebConfig SefrWebConfig = WebConfig.SefrWebConfig.LoadAndUpdateFile(SetupWebConfigFilePath, WebConfigFilePath);

        //プライベートコンストラクタ

        private Application()
        {
            logger.Info(LogUtilities.GetStartLog());

            // Assigning Current makes this instance reachable from static code; a second
            // construction would replace it.
            Application.Current = this;

            logger.Info(LogUtilities.GetEndLog());
        }

        #region 静的メソッド
        /// <summary>Revit APIから SeacdOpen を実行する際に呼び出されるメソッド</summary>
        /// <param name="commandData">ExternalCommandData</param>
        /// <param name="message">message</param>
        /// <param name="message">elements</param>
        /// <returns>Revit の操作結果</returns>
        public static Autodesk.Revit.UI.Result OnSeacdOpenExecute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Without command data there is no active document to link to, so the command reports
            // Failed to Revit before anything is logged.
            if (commandData == null)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            logger.Info(LogUtilities.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            //Revitの検出と設定
            RevitUIDocument = commandData.Application?.ActiveUIDocument;
            // Both references come from the active UI document through null propagation, so either
            // may be null when Revit has no open document; the path check below relies on that.
            RevitDocument = commandData.Application?.ActiveUIDocument?.Document;
            logger.DebugFormat("Application.RvtUIDocument.Document.PathName：{0}", RevitDocument?.PathName);

            // An unsaved document has an empty PathName, and linked documents are recognised by
            // comparing paths. The message is informational and the command still returns
            // Succeeded, so Revit reports no error.
            if (string.IsNullOrEmpty(RevitUIDocument?.Document?.PathName))
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.起動処理_未保存, RevitMessage.製品名_SeACD),
                    "",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return Autodesk.Revit.UI.Result.Succeeded;
            }

            // Counts the document's spaces against the maximum for the current edition. For
            // example, 120 spaces with a limit of 100 shows the message below, while exactly 100
            // passes because the test is strictly greater than.
            int roomCount = RevitLogic.GetSpaces(RevitDocument).Count;
            int maxRoomCount = EditionManager.GetMaxRoomCount(Revit.Plugin.Core.Root.EditionMode);
            logger.DebugFormat(@"spaceCount：{0}", roomCount);
            logger.DebugFormat(@"maxRoomCount：{0}", maxRoomCount);
            //データが上限数を超えている場合は実行できない
            if (roomCount > maxRoomCount)
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.起動処理_スペースの上限エラー, RevitMessage.製品名_SeACD, maxRoomCount.ToString()),
                    "",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                // As in the unsaved case, the refusal is reported only through the message box;
                // Revit still sees Succeeded.
                return Autodesk.Revit.UI.Result.Succeeded;
            }

            // These values are only logged, to record the state of the WPF Application object and
            // the main view when the command runs; they do not affect the flow.
            logger.DebugFormat("CurrentApplication：{0}", System.Windows.Application.Current);
            if (System.Windows.Application.Current != null)
            {
                logger.DebugFormat("CurrentApplicationMode：{0}", System.Windows.Application.Current.ShutdownMode);
                logger.DebugFormat("CurrentType：{0}", System.Windows.Application.Current.GetType()?.FullName);
                logger.DebugFormat("CurrentAssembly：{0}", System.Windows.Application.Current.GetType()?.Assembly);
                logger.DebugFormat("CurrentAssembly：{0}", System.Windows.Application.Current.GetType()?.Assembly?.Location);
            }
            logger.DebugFormat("ResourceAssembly：{0}", System.Windows.Application.ResourceAssembly);
            logger.DebugFormat("Seacd.View.MainView.Current：{0}", Belnedex.Seacd.View.MainView.Current);

            // A null Root.Current means the add-in has not been started in this session, so the
            // full start sequence runs. Otherwise the existing main view, if there is one, is
            // reloaded for the active document. When Root exists but MainView.Current is null,
            // nothing happens and the command still returns Succeeded.
            if (Revit.Plugin.Core.Root.Current == null)
            {
                if (!startSeacdExectute())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            else
            {
                if (Belnedex.Seacd.View.MainView.Current != null)
                {
                    RestartSeacdExectute();
                }
            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Autodesk.Revit.UI.Result.Succeeded;

        }

        private static bool startSeacdExectute()
        {

            // Revitドキュメント
            CanLinkToRevit = true;

            //プラグイン読み込み
            string dllName = "Belnedex.Seacd.Revit.Plugin.Core.dll";
            // This is the first-start sequence: load the plugin assembly, run Initialize inside
            // ExceptionUtilities.Try, then register and raise the external events. The assembly is
            // looked up in the same directory as the executing assembly, so PluginManager holds
            // its plugins before Initialize calls CallOnStartup.
            var file = System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dllName);
            logger.DebugFormat("Plugin:{0}", file);
            AlriDex.Common.PluginManager.Current.LoadPluginAssembly(file);
            logger.DebugFormat("Plugin:{0}", AlriDex.Common.PluginManager.Current.Plugins.Count);

            //起動されているSeACDに対してOpenすべきデータの情報を渡す処理
            AlriDex.Common.ExceptionUtilities.Try(() =>
            {
                //都度更新
                Initialize();

                logger.DebugFormat("CurrentApplication：{0}", System.Windows.Application.Current);

            });

            // Register runs before OpenSeacdEvent is raised. The same event is raised again by
            // RestartSeacdExectute on later invocations.
            Revit.Plugin.Core.Logic.ExternalEvents.Register();
            Revit.Plugin.Core.Logic.ExternalEvents.OpenSeacdEvent.Raise();

            return true;
        }

        private static void Initialize()
        {
            // The order matters. Root.Current must exist before plugins receive it in
            // CallOnStartup, StartParam is set after Root.OnStartUp, and CallOnStartuped runs
            // before ProjectFileLogic acts on the start type chosen by GetStartParam.
            Revit.Plugin.Core.Root.Current = new Revit.Plugin.Core.Root();
            AlriDex.Common.PluginManager.Current.CallOnStartup(Revit.Plugin.Core.Root.Current);
            // ResolutionCommandLine is given null instead of command-line arguments.
            Revit.Plugin.Core.Root.OnStartUp(Revit.Plugin.Core.Root.ResolutionCommandLine(null));
            Revit.Plugin.Core.Root.Current.StartParam = GetStartParam();
            AlriDex.Common.PluginManager.Current.CallOnStartuped(Revit.Plugin.Core.Root.Current);
            ProjectFileLogic.TryExecuteFromAppStartType(Revit.Plugin.Core.Root.Current.StartParam.StartType);
        }

        /// <summary>起動パラメータを取得する</summary>
        /// <returns>起動パラメータ</returns>
        private static Root.AppStartParam GetStartParam()
        {
            // The start type is chosen from the entity key stored in the project information. An
            // empty key gives New with an empty path; a non-empty key gives StartSeacd with the
            // project file path from SefrUtilities. RevitDocument is dereferenced without a check,
            // so it must already be set.
            Root.AppStartParam ret;

            //既に本プログラムで作られたデータの場合はSeacdを起動する
            if (string.IsNullOrEmpty(Belnedex.Seacd.Revit.Plugin.Core.Logic.CustomParameterUtilities.GetEntityStringKey(RevitDocument.ProjectInformation)))
            {
                ret = new Root.AppStartParam(Root.AppStartTypes.New, "");
            }
            else
            {
                ret = new Root.AppStartParam(Root.AppStartTypes.StartSeacd, Belnedex.Seacd.Revit.Plugin.Core.Logic.SefrUtilities.GetProjectFilePath());
            }

            logger.DebugFormat("startParam.StartType：{0}", ret.StartType);
            return ret;
        }

        private static void RestartSeacdExectute()
        {
            logger.DebugFormat("Application.Document:{0}", RevitDocument);

            // OnRvtDocumentClosing clears RevitDocument, RevitUIDocument and CanLinkToRevit. Here,
            // only a null RevitDocument is taken again from RevitUIDocument, and linking is
            // re-enabled along with it.
            if (RevitDocument == null)
            {
                RevitDocument = RevitUIDocument.Document;
                CanLinkToRevit = true;
            }

            // SeACDを再起動
            RestartupForRevit();

            // The event is raised even when RestartupForRevit returned early because
            // CanStartUpforRevit refused, since nothing here inspects that outcome.
            Revit.Plugin.Core.Logic.ExternalEvents.OpenSeacdEvent.Raise();
        }

        # region  Revitソフト用メソッッド
        /// <summary>Revitでドキュメントが閉じるときに呼ばれるメソッド</summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        /// <returns>true:コード分離を継続する、false:コード分離を中断する</returns>
        public static bool OnRvtDocumentClosing(object sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs args)
        {
            // Every path that completes returns true. An exception thrown during cleanup is
            // rethrown after the cursor has been restored.
            logger.Info(LogUtilities.GetStartLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, args));

            // SeACDが起動していない場合は終了
            if (Revit.Plugin.Core.Root.Current == null)
            {
                // There is nothing to clean up when the add-in was never started in this session.
                return true;
            }

            // Only the linked document triggers cleanup; closing any other open document leaves
            // the link intact. For null args, args?.Document yields null, which
            // IsSeacdLinkedDocument treats as not linked.
            if (IsSeacdLinkedDocument(args?.Document))
            {
                // カーソルを砂時計にする
                System.Windows.Forms.Cursor cursor = System.Windows.Forms.Cursor.Current;
                // The previous cursor is kept so that finally can restore it whether the cleanup
                // succeeds or throws.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // The main view is hidden rather than closed, so RestartupForRevit can show it
                // again on a later open command.
                try
                {
                    // SeACD画面を非表示
                    Belnedex.Seacd.View.MainView.Current.Hide();

                    // 開かれているウィンドウを片づける
                    Logic.SefrUtilities.ClearSeACDViewers();

                    // リンク先Revitドキュメントをクリア
                    RevitDocument = null;
                    // With the references and CanLinkToRevit cleared, RestartSeacdExectute and
                    // OnRvtViewActivated see that no document is linked; the view-activated
                    // handler returns early until a document is linked again.
                    RevitUIDocument = null;
                    CanLinkToRevit = false;


                }
                catch (Exception ex)
                {
                    // The exception is logged through DebugException and rethrown, so the failure
                    // still reaches the caller.
                    AlriDex.Common.ExceptionUtilities.DebugException(ex);
                    throw;
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = cursor;
                }
            }
            logger.Info(LogUtilities.GetEndLog("sender:{0} - DocumentClosingEventArgs:{1}", sender, args));

            return true;
        }

        /// <summary>Revitアプリケーションが閉じるときに呼ばれるメソッド</summary>
        /// <param name="sender">sender</param>
        /// <param name="eventArgs">eventArgs</param>
        public static void OnRvtApplicationClosing(object sender, ApplicationClosingEventArgs eventArgs)
        {
            // Releases the license and gives plugins their exit callback with Root.Current, which
            // is null when the add-in was never opened in this session.
            logger.Info(LogUtilities.GetStartLog("sender:{0} - ApplicationClosingEventArgs:{1}", sender, eventArgs));

            // ライセンスクラスを使用して、解放する
            LicenseManager.ReleaseLicense();

            // プラグイン終了
            AlriDex.Common.PluginManager.Current.CallOnExit(Revit.Plugin.Core.Root.Current);

            logger.Info(LogUtilities.GetEndLog("sender:{0} - ApplicationClosingEventArgs:{1}", sender, eventArgs));
        }

        /// <summary>Revitでビューがアクティブ化されたときに呼ばれるメソッド</summary>
        /// <param name="sender">sender</param>
        /// <param name="eventArgs">eventArgs</param>
        public static void OnRvtViewActivated(object sender, ViewActivatedEventArgs eventArgs)
        {
            // Does nothing before the add-in has started, or while no document is linked, for
            // example after the linked document has closed.
            if (Revit.Plugin.Core.Root.Current == null || RevitDocument == null)
            {
                return;
            }

            logger.Info(LogUtilities.GetStartLog("sender:{0} - ViewActivatedEventArgs:{1}", sender, eventArgs));

            AlriDex.Common.ExceptionUtilities.Try(() =>
            {
                // Compares the activated view's document with the linked one by path. Switching to
                // a view of another document disables linking and shows a status message naming
                // the linked document's title; returning to a view of the linked document clears
                // the message.
                bool isLinked = IsSeacdLinkedDocument(eventArgs.Document);

                if (isLinked)
                {
                    CanLinkToRevit = true;
                    SetMessageStatusBarContent("");
                }
                else
                {
                    CanLinkToRevit = false;

                    SetMessageStatusBarContent(StringUtilities.GetMessage(RevitMessage.起動処理_同期ファイル,
                        RevitMessage.製品名_SeACD + RevitMessage.製品名_forRevit,
                        Application.RevitDocument.Title));
                }
            });

            logger.Info(LogUtilities.GetEndLog("sender:{0} - ViewActivatedEventArgs:{1}", sender, eventArgs));
        }

        /// <summary>ステータスバーのメッセージ表示を変更する
        /// LinkedRevitの「Excel取込ビュー」「シートビュー」等で更新しようとしても反映されないため</summary>
        /// <param name="msg">表示メッセージ</param>
        public static void SetMessageStatusBarContent(string msg)
        {
            // Writes straight to the main view model's MessageStatusBarContent. The DataContext is
            // cast to MainViewModel, so MainView.Current must exist and be bound to that type.
            logger.Info(LogUtilities.GetStartLog("msg:{0}", msg));

            ((Belnedex.Seacd.ViewModel.MainViewModel)Belnedex.Seacd.View.MainView.Current.DataContext).MessageStatusBarContent = msg;

            logger.Info(LogUtilities.GetEndLog("msg:{0}", msg));
        }
        /// <summary>アプリケーションにより生成された契約情報管理クラスがnullでないか</summary>
        /// <returns>true:契約情報管理クラスがnullでない,</returns>
        public static bool IsLicensed()
        {
            // A null LicenseManager, for example before LoadLicenseManager's result has been
            // assigned, counts as unlicensed.
            if (LicenseManager == null)
            {
                return false;
            }

            return LicenseManager.IsLicense;
        }

        #endregion

        /// <summary>Revitで編集中のデータを切り替えた際に再起動する場合のメソッド</summary>
        public static void RestartupForRevit()
        {
            logger.Info(LogUtilities.GetStartLog());

            // Refuses to restart for an unsaved document, a document with no levels, or one over
            // the edition's space limit; in that case the main view stays as it was.
            if (!CanStartUpforRevit())
            {
                return;
            }

            // StartParam.StartTypeに指定された値によって、処理を変える
            Root.Current.StartParam = GetStartParam();

            // If the start type cannot be carried out, the add-in runs the
            // ExitWithoutShowCloseMassage command, and the main view is neither shown nor
            // activated.
            if (!Revit.Plugin.Core.Logic.ProjectFileLogic.TryExecuteFromAppStartType(Root.Current.StartParam.StartType))
            {
                Revit.Plugin.Core.Command.AppCommands.ExitWithoutShowCloseMassage.Execute(null);
                return;
            }

            // 表示されていなければ表示する
            if (!Belnedex.Seacd.View.MainView.Current.IsVisible)
            {
                // Show is needed after the closing handler hid the view; Activate then brings the
                // view forward in either case.
                Belnedex.Seacd.View.MainView.Current.Show();
            }

            Belnedex.Seacd.View.MainView.Current.Activate();

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>スタートアップしても大丈夫なデータであるか</summary>
        /// <returns>true:Ok, false:動作済</returns>
        private static bool CanStartUpforRevit()
        {
            // 階情報、室情報の取得
            IList<Autodesk.Revit.DB.Level> orderedLevels = RevitLogic.GetOrderedLevels(RevitDocument);
            // Returns true only for a saved document with at least one level whose space list is
            // non-null and no larger than the edition maximum. For example, 0 spaces passes and
            // maxRoomCount + 1 fails. RevitDocument is used without a null check, so it must be
            // set.
            IList<Autodesk.Revit.DB.Mechanical.Space> spaces = RevitLogic.GetSpaces(RevitDocument);

            int maxRoomCount = EditionManager.GetMaxRoomCount(Revit.Plugin.Core.Root.EditionMode);

            if (!string.IsNullOrEmpty(RevitDocument.PathName) && orderedLevels.Any())
            {

                if (spaces == null)
                {
                    return false;
                }

                if (spaces.Count > maxRoomCount)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>SeACDとリンクしたRevitドキュメントかどうか</summary>
        /// <param name="document">Revitドキュメント</param>
        /// <returns>true, false</returns>
        /// <remarks>[M-4]</remarks>
        public static bool IsSeacdLinkedDocument(Autodesk.Revit.DB.Document revitDocument)
        {
            logger.Info(LogUtilities.GetStartLog("Document:{0}", revitDocument));

            bool ret = false;

            // Two documents count as the same when their PathName strings are equal. A null linked
            // document, a null linked path or a null argument gives false.
            if (RevitDocument != null && RevitDocument.PathName != null && revitDocument != null)
            {
                ret = (RevitDocument.PathName == revitDocument.PathName);
            }

            logger.Info(LogUtilities.GetEndLog("Document:{0}", revitDocument));

            return ret;
        }
        #endregion
        /// <summary>値を読み込んで、契約情報管理クラスのインスタンス化をする</summary>
        /// <returns>契約情報管理クラス</returns>
        public static LicenseManager LoadLicenseManager()
        {
            logger.Info(LogUtilities.GetStartLog());

            // The lambda captures ret, so whatever the Try block assigns is what this method
            // returns.
            LicenseManager ret = null;

            AlriDex.Common.ExceptionUtilities.Try(() =>
            {
                Version version = ProgramVersion;
                ret = new LicenseManager(SefrWebConfig.LicenseServerDir,
                    Belnedex.Seacd.Revit.Plugin.Core.LicenseManager.ContractTypes.サブスクリプション契約,
                    ProgramCompanyName,
                    RevitMessage.製品名_SeACD + RevitMessage.製品名_forRevit,
                    version.Major.ToString() + "." + version.Minor.ToString(),
                    "",
                    installFolderRegValueName,
                    AppNumberOfInCompany,
                    AppNumberOfUniversal,
                    ProductKeyFirstName);

                ret.LoadData();
            });

            logger.Info(LogUtilities.GetEndLog());

            return ret;
        }

        /// <summary>アプリケーションに保存されている差分ファイルの種類を調べて差分アップデートを行うか聞く</summary>
        public static void DoUpdateCheckStart()
        {
            logger.Info(LogUtilities.GetStartLog());

            // CanExecute is checked first, so the update-check command runs only when it reports
            // that it can. Both calls receive null as the command parameter.
            if (Revit.Plugin.Core.Command.SupportCommands.UpdateCheckStart.CanExecute(null))
            {
                Revit.Plugin.Core.Command.SupportCommands.UpdateCheckStart.Execute(null);
            }

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>カスタムパラメータを削除する</summary>
        /// <param name="revitDocument">Revitドキュメント</param>
        public static void DeleteSeacdDataFromCustomParam(Autodesk.Revit.DB.Document revitDocument)
        {
            logger.Info(LogUtilities.GetStartLog());

            // ret becomes false for a null document or for a blank entity key in the project
            // information. Either case shows the no-data message and returns before asking for
            // confirmation.
            bool ret = true;

            // データ
            if (revitDocument == null)
            {
                ret = false;
            }
            // データが存在していない場合
            else if (string.IsNullOrWhiteSpace(Logic.CustomParameterUtilities.GetEntityStringKey(revitDocument.ProjectInformation)))
            {
                ret = false;
            }

            if (!ret)
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage("{0}のデータは存在しませんでした。", RevitMessage.製品名_SeACD),
                Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Any answer other than Yes cancels before a transaction is opened, leaving the
            // document untouched.
            if (MessageBoxUtility.MessageBox(StringUtilities.GetMessage("{0}のデータを削除しますか？", RevitMessage.製品名_SeACD),
                Title, MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
            {
                return;
            }

            // Revit requires an open transaction to modify a document. This transaction is
            // committed only when the custom parameter deletion reports success and rolled back
            // otherwise, so a failed deletion leaves the document unchanged.
            using (Transaction transaction = new Transaction(revitDocument, StringUtilities.GetMessage(RevitMessage.保存データ_トランザクション, RevitMessage.製品名_SeACD)))
            {
                transaction.Start();

                // The deletion works on the same project information element in which
                // GetEntityStringKey found the key above.
                if (Model.CustomParameterStorage.TryDeleteCustomParameter(revitDocument.ProjectInformation))
                {
                    // 開かれているウィンドウを片づける
                    Logic.SefrUtilities.ClearSeACDViewers();

                    // Viewers are cleared before the commit, so open windows showing the deleted
                    // data close together with the change.
                    transaction.Commit();

                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage("{0}のデータを削除しました。", RevitMessage.製品名_SeACD),
                        Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // RollBack discards anything TryDeleteCustomParameter changed before it
                    // reported failure.
                    transaction.RollBack();

                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage("{0}のデータを削除できませんでした。", RevitMessage.製品名_SeACD),
                        Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            logger.Info(LogUtilities.GetEndLog());
        }
    }

    /// <summary>排煙計算書管理クラス</summary>
    [Serializable]
    [DataContract]
    public class SefrAppConfig
    {
        /// <summary>ロガー</summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Combined with the file name, this prefix forms the mutex name that SaveFile locks. For
        /// example, the prefix "Lock_" and the path C:\x\opt.json give "Lock_opt.json".
        /// </summary>
        private string mutexLockHeaderName;
        /// <summary>
        /// Timeout in milliseconds passed to MutexTools.Lock in SaveFile.
        /// </summary>
        private int mutexLockTimeoutMilliSec;


        /// <summary>
        /// The initializer gives 100 when the constructor builds the instance; the property is
        /// marked DataMember.
        /// </summary>
        [DataMember]
        public int GridSelectionChangedWaitMilliseconds { get; set; } = 100;

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public SefrAppConfig(string mutexLockHeaderName, int mutexLockTimeout, string filePath)
        {
            logger.Info(LogUtilities.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}", mutexLockHeaderName, mutexLockTimeout, filePath));

            // Initialize creates an empty OptionSettings dictionary and clears HasSaved. A fresh
            // instance therefore counts as unsaved, and every value falls back to its option
            // default until SetValue is called.
            this.Initialize(new StreamingContext());

            this.mutexLockHeaderName = mutexLockHeaderName;
            this.mutexLockTimeoutMilliSec = mutexLockTimeout;
            this.FilePath = filePath;

            logger.Info(LogUtilities.GetEndLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}", mutexLockHeaderName, mutexLockTimeout, filePath));
        }
        #endregion コンストラクタ

        #region プロパティ
        /// <summary>オプション設定項目</summary>
        /// <remarks>IOptionSettingの設定を行っていないプロパティに加えたい場合やユーザ定義用</remarks>
        [DataMember]
        private Dictionary<string, string> OptionSettings { get; set; }

        /// <summary>保存ファイルパス</summary>
        public string FilePath { get; private set; }

        /// <summary>ファイルに内容を保存したか</summary>
        public bool HasSaved { get; set; }


        #endregion プロパティ

        #region オプション設定

        #region 個別取得

        #region オプション設定独自定義項目

        /// <summary>天伏図初期設定の天井高基準を取得する /// </summary>
        public decimal VTentsuriOffset => GetDecimalValue(RevitParams.VInitialTentsuriOffset_TXT);

        /// <summary>床置図初期設定の天井高基準を取得する /// </summary>
        public decimal VYukaokiOffset => GetDecimalValue(RevitParams.VInitialYukaokiOffset_TXT);

        /// <summary>壁掛図初期設定の天井高基準を取得する /// </summary>
        public decimal VKabekakeOffset => GetDecimalValue(RevitParams.VInitialKabekakeOffset_TXT);

        /// <summary>天目図初期設定の天井高基準を取得する /// </summary>
        public decimal VTenumeOffset => GetDecimalValue(RevitParams.VInitialTenumeOffset_TXT);

        /// <summary>天伏図（空調吹出口に対する）初期設定の天井高基準を取得する /// </summary>
        public decimal AcTentsuriOffset => GetDecimalValue(RevitParams.AcInitialTentsuriOffset_TXT);

        /// <summary>床置図（空調吹出口に対する）初期設定の天井高基準を取得する /// </summary>
        public decimal AcYukaokiOffset => GetDecimalValue(RevitParams.AcInitialYukaokiOffset_TXT);

        /// <summary>壁掛図（空調吹出口に対する）初期設定の天井高基準を取得する /// </summary>
        public decimal AcKabekakeOffset => GetDecimalValue(RevitParams.AcInitialKabekakeOffset_TXT);

        /// <summary>インペ図（空調吹出口に対する）初期設定の天井高基準を取得する /// </summary>
        public decimal AcInpeiOffset => GetDecimalValue(RevitParams.AcInitialInpeiOffset_TXT);

        /// <summary>カセット図（空調吹出口に対する）初期設定の天井高基準を取得する /// </summary>
        public decimal AcCassetteOffset => GetDecimalValue(RevitParams.AcInitialCassetteOffset_TXT);

        /// <summary>天伏図の初期名称を取得する</summary>
        public string VInitialTentsuriName => GetValue(RevitParams.VInitialTentsuriName_TXT);

        /// <summary>床置図の初期名称を取得する</summary>
        public string VInitialYukaokiName => GetValue(RevitParams.VInitialYukaokiName_TXT);

        /// <summary>壁掛図の初期名称を取得する</summary>
        public string VInitialKabekakeName => GetValue(RevitParams.VInitialKabekakeName_TXT);

        /// <summary>天目図の初期名称を取得する</summary>
        public string VInitialTenumeName => GetValue(RevitParams.VInitialTenumeName_TXT);

        /// <summary>点光源のガイドとなる天井高を取得する</summary>
        public string CeilingHeightParameter => GetValue(RevitParams.CeilingHeightParameter_TXT);

        /// <summary>絨毯敷きのファミリが格納されているフォルダのパスを取得する</summary>
        public string RugGenericFamilyDirectoryPath => GetValue(RevitParams.RugFamilyDirectoryPath_TXT);

        /// <summary>アプリ起動時にアップデート確認をするか否か</summary>
        public bool StartingUpdateChecked
        {
            // Parsed with bool.TryParse, so a stored value other than "True" or "False" (in any
            // case) reads as false.
            get { return GetBoolValue(RevitParams.StartingUpdateChecked_TXT); }
            // Stored through SetValue as value.ToString(), that is "True" or "False", which
            // GetBoolValue parses back.
            set { this.SetValue(RevitParams.StartingUpdateChecked_TXT, value); }
        }


        #endregion オプション設定独自定義項目
        #endregion 個別取得

        /// <summary>初期化</summary>
        public void Initialize(StreamingContext context)
        {
            logger.Info(LogUtilities.GetStartLog("StreamingContext:{0}", context));

            // 以下の追加はオプション設定画面での変更確定時のみとしない場合はここに追加
            this.OptionSettings = new Dictionary<string, string>();
            // A false HasSaved marks the instance as having unsaved changes; SaveFile writes only
            // in that state.
            this.HasSaved = false;

            logger.Info(LogUtilities.GetEndLog("StreamingContext:{0}", context));
        }

        #region  Sifr操作管理クラスファイルアクセス

        /// <summary>ファイルを読み込んで、本クラスのインスタンス化をする</summary>
        /// <param name="mutexLockHeaderName">mutexLockHeaderName</param>
        /// <param name="mutexLockTimeout">mutexLockTimeout</param>
        /// <param name="filePath">filePath</param>
        /// <returns>本クラスインスタンス</returns>
        public static SefrAppConfig LoadFile(string mutexLockHeaderName, int mutexLockTimeout, string filePath)
        {
            logger.Info(LogUtilities.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}", mutexLockHeaderName, mutexLockTimeout, filePath));

            SefrAppConfig retInstance = null;

            // The mutex name combines the header with the file name only, so two paths that share
            // a file name also share one lock.
            Mutex lockHandle = MutexTools.Lock(mutexLockHeaderName + Path.GetFileName(filePath), mutexLockTimeout);

            // When Lock returns null, the file is not read and a new empty instance is returned
            // below.
            if (lockHandle != null)
            {
                try
                {
                    AlriDex.Common.ExceptionUtilities.Try(() =>
                    {
                        // A missing file leaves retInstance null, which below produces an empty
                        // instance for this path instead of an error.
                        if (File.Exists(filePath))
                        {
                            retInstance = Belnedex.CommonEntity.EntityBase.DeserializeJsonFile<SefrAppConfig>(filePath);
                        }
                    });

                }
                catch
                {
                    //ignore
                }

                // Unlock follows the try/catch, so the lock is released whether reading succeeded
                // or threw.
                MutexTools.Unlock(lockHandle);
            }
            // A deserialized instance only needs its FilePath assigned here. A null result is
            // replaced by a new instance built with the same header, timeout and path.
            logger.DebugFormat("item:{0} ", retInstance);

            // ファイルが見つからない等で
            if (retInstance != null)
            {
                // パスを保存
                retInstance.FilePath = filePath;
            }
            else
            {
                // 空のインスタンスを新規作成
                retInstance = new SefrAppConfig(mutexLockHeaderName, mutexLockTimeout, filePath);
            }

            logger.Info(LogUtilities.GetEndLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}", mutexLockHeaderName, mutexLockTimeout, filePath));

            return retInstance;

        }

        /// <summary>ファイルを保存する</summary>
        public void SaveFile()
        {
            logger.Info(LogUtilities.GetStartLog());

            logger.DebugFormat("this.IsSaved:{0} ", this.HasSaved);
            // 読み込んだままの状態だったら何もしない
            if (this.HasSaved)
            {
                // Returns without writing when HasSaved is true, that is, after a save that has
                // not been followed by any change from SetValue or Remove.
                logger.Info(LogUtilities.GetEndLog());
                return;
            }

            // This is the same mutex name that LoadFile uses for this path, so a read and a write
            // of one file do not overlap.
            Mutex lockHandle = MutexTools.Lock(mutexLockHeaderName + Path.GetFileName(FilePath), mutexLockTimeoutMilliSec);
            logger.DebugFormat("lockHandle:{0} ", lockHandle);

            if (lockHandle != null)
            {
                AlriDex.Common.ExceptionUtilities.Try(() =>
                {
                    var dirPath = Path.GetDirectoryName(FilePath);

                    // The directory is created first because File.WriteAllText fails when the
                    // target directory does not exist.
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    var json = Belnedex.CommonEntity.EntityBase.SerializeJson(this);
                    // The whole JSON text is written as UTF-8, replacing any previous content of
                    // the file.
                    File.WriteAllText(FilePath, json, Encoding.UTF8);

                    // HasSaved is set only after WriteAllText returns, so a write that throws
                    // leaves the instance marked unsaved.
                    this.HasSaved = true;

                });

                MutexTools.Unlock(lockHandle);
            }

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion ファイルアクセス


        #region オプション設定共通領域設定処理（参照以外AnalyzeResultCorrectは無）

        /// <summary>値を取得する。</summary>
        /// <param name="key">設定名称</param>
        public string GetValue(string key)
        {
            // Returns the string stored for the option's key, or the option's default converted
            // with ToString when nothing is stored. The key passed in is first resolved to
            // option.Key, and storage uses that resolved key.
            var option = Model.OptionSettingCollection.GetOptionSetting(key);

            if (OptionSettings.ContainsKey(option.Key))
            {
                return OptionSettings[option.Key];
            }
            else
            {
                return option.DefalutValue.ToString();
            }
        }

        /// <summary>値を取得する（bool）</summary>
        /// <param name="key">設定名称</param>
        public bool GetBoolValue(string key)
        {
            // Any null or unparsable value gives false, since TryParse sets ret to false on
            // failure.
            var ret = false;
            var value = GetValue(key);
            if (value != null)
            {
                bool.TryParse(value.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>値を取得する（decimal?）</summary>
        /// <param name="key">設定名称</param>
        public decimal GetDecimalValue(string key)
        {
            // TryParse sets ret to 0 on failure and parses with the current culture. For example,
            // "abc" or "" gives 0, while "2.5" gives 2.5.
            decimal ret = default(decimal); ;
            var value = GetValue(key);
            if (value != null)
            {
                decimal.TryParse(value.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>値を設定する。（Nullはelsenド大瀬外してしまう）</summary>
        /// <param name="key">設定名称</param>
        /// <param name="value">値</param>
        public void SetValue(string name, object value)
        {
            // Delegates with isNullRemove set to false, so a null value is not treated as a
            // removal here.
            SetValue(name, value, false);
        }

        /// <summary>値を設定する</summary>
        /// <param name="key">設定名称</param>
        /// <param name="value">値</param>
        /// <param name="isNullRemove">nullを設定した場合に削除するか否か</param>
        /// <remarks>Undefined指定は不可</remarks>
        public void SetValue(string key, object value, bool isNullRemove)
        {
            // The option definition is resolved first, and the value is stored or removed under
            // option.Key rather than under the key passed in.
            var option = Model.OptionSettingCollection.GetOptionSetting(key);

            // オプション設定にない情報の場合
            if (isNullRemove && value == null)
            {
                // オプション管理への追加はしない
                this.Remove(option.Key);
                return;
            }

            // Values are stored as strings under the current culture; for example, 2.5m becomes
            // "2.5" and true becomes "True".
            var newValue = value.ToString();

            // HasSaved is cleared only when the key is new or the string differs. Setting an
            // identical value therefore keeps an already saved configuration from being written
            // again.
            if (!OptionSettings.ContainsKey(option.Key))
            {
                OptionSettings.Add(option.Key, newValue);
                this.HasSaved = false;
            }
            else
            {
                // 値が異なる場合のみ新規値に設定し、フラグをOFFにする
                if (OptionSettings[option.Key] != newValue)
                {
                    OptionSettings[option.Key] = newValue;
                    this.HasSaved = false;
                }
            }
        }

        /// <summary>名前に該当する値を削除する</summary>
        /// <param name="key">設定名称</param>
        public void Remove(string name)
        {
            // The given name is used directly as the dictionary key. Removing a key that is not
            // present does nothing and leaves HasSaved unchanged.
            if (OptionSettings.ContainsKey(name))
            {
                OptionSettings.Remove(name);
                this.HasSaved = false;
            }
        }

        /// <summary>設定を補正する</summary>
        /// <param name="value"></param>
        /// <param name="maxValue"></param>
        /// <param name="minValue"></param>
        /// <returns></returns>
        public static decimal? ConvertSetValue(decimal? value, decimal maxValue, decimal minValue = 0)
        {
            // Null passes through, and values below minValue or above maxValue are clamped to that
            // bound. In-range values go to RoundDown with 2 decimals. For example, with max 10 and
            // min 0, -1 gives 0, 12 gives 10, and 3.456 becomes RoundDown(3.456, 2).
            if (value == null)
            {
                return null;
            }

            if (value < minValue)
            {
                return minValue;
            }

            if (value > maxValue)
            {
                return maxValue;
            }

            return Belnedex.Utilities.ConvertValue.RoundDown(value.Value, 2);
        }
        #endregion オプション設定共通領域設定処理

        #endregion オプション設定

    }
}
