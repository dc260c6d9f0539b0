/*
 * Hooks SEACD into a Revit-hosted plugin lifecycle. OnStartup replaces several of SEACD's static
 * command slots, either with a do-nothing command or with plugin commands, and creates the shared
 * RoomElementChanged instance; OnStartuped then checks that a main view exists. When the main view
 * loads, MainView_Loaded adds a ribbon tab whose buttons route to Revit-link and report commands,
 * and removes the support tab; page initialization events go to the same RoomElementChanged.
 * OnExit disposes the external events, releases the MainView and MasterData singletons and saves
 * AppConfig, while static helpers disable a command binding or lock a grid column and the closing
 * and drop handlers veto default behaviour.
 */
using GrapeCity.Windows.SpreadGrid;
using Belnedex.Seacd.Model;
using static Belnedex.Seacd.Model.ModelConstants;
using Belnedex.Seacd.Revit.Plugin.Core.Command;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Properties;
using Belnedex.Seacd.Revit.Plugin.Core.View;
using Belnedex.Seacd.View;
using Belnedex.Seacd.ViewModel;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using log4net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Interop;

namespace Belnedex.Seacd.Revit.Plugin.Core
{
    public class SeacdForRevitPlugin : AlriDex.Common.PluginBase
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared placeholder command: its bool delegate always returns false and its action does
        /// nothing, so a control bound to it stays disabled; RegisterCommands assigns this one
        /// instance to every slot it turns off.
        /// </summary>
        private static ICommand invalidCommand = new AlriDex.Common.DelegateCommand(() => { return false; }, () => { return; });

        /// <summary>
        /// Created in RegisterCommands and read by SetSeacdRibbonMenu and OnPageInitialized, so
        /// OnStartup has to run before either of those or they dereference null.
        /// </summary>
        private RoomElementChanged roomElementChanged;

        public SeacdForRevitPlugin()
        {
        }

        /// <summary>
        /// AppTableSummry書き込み中
        /// </summary>
        /// <remarks>
        /// 書き込み中はSeacdの機器を編集不可とする
        /// </remarks>
        public static bool IsAppTableSummaryExporting { get; set; }

        #region AlriDex.Common.PluginBase

        /// <summary>
        /// The command slots are replaced before control passes to the base class, so anything
        /// reading those static slots afterwards gets the replacements.
        /// </summary>
        public override AlriDex.Common.PluginResult OnStartup(object application = null, params object[] args)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("application:{0} - args:{1}", application, args));

            RegisterCommands();

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("application:{0} - args:{1}", application, args));
            return base.OnStartup(application, args);
        }

        public override AlriDex.Common.PluginResult OnStartuped(object root = null, params object[] args)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("application:{0} - args:{1}", root, args));

            logger.DebugFormat("MainView.Current：{0}", MainView.Current);

            // A null root or a missing MainView.Current counts as a failed launch: the message
            // names the active Revit document's title, and Cancel is returned without calling the
            // base method or writing the end log.
            if (root == null || MainView.Current == null)
            {
                // Seacd起動失敗
                AlriDex.Common.MessageBoxUtility.MessageBox(AlriDex.Common.StringUtilities.GetMessage(RevitMessage.起動処理_エラー, Application.RevitDocument.Title), "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return AlriDex.Common.PluginResult.Cancel;
            }
            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("application:{0} - args:{1}", root, args));
            return base.OnStartuped(root, args);
        }

        private bool RegisterCommands()
        {
            // These are static slots on SEACD's command classes, not per-window bindings, so the
            // change reaches every control that reads them afterwards; New, Open, OpenFile, Close,
            // VersionInfo, Save, AlmExport and UpdateCheckStart all resolve to the disabled
            // placeholder.
            Belnedex.Seacd.Command.AppCommands.New = invalidCommand;
            Belnedex.Seacd.Command.AppCommands.Open = invalidCommand;
            Belnedex.Seacd.Command.AppCommands.OpenFile = invalidCommand;
            Belnedex.Seacd.Command.AppCommands.Close = invalidCommand;
            Belnedex.Seacd.Command.AppCommands.VersionInfo = invalidCommand;
            Belnedex.Seacd.Command.AppCommands.Save = invalidCommand;
            // Building info and floor edit are not disabled; they are pointed at the plugin's own
            // ViewCommands instead.
            Belnedex.Seacd.Command.ViewCommands.BuildingInfo = Belnedex.Seacd.Revit.Plugin.Core.Command.ViewCommands.BuildingInfo;

            Belnedex.Seacd.Command.ViewCommands.FloorEdit = Belnedex.Seacd.Revit.Plugin.Core.Command.ViewCommands.FloorEdit;
            Belnedex.Seacd.Command.ExportCommands.AlmExport = invalidCommand;
            Belnedex.Seacd.Revit.Plugin.Core.Command.SupportCommands.UpdateCheckStart = invalidCommand;

            // Revitの要素変更
            roomElementChanged = new RoomElementChanged();


            // Always returns true, and OnStartup does not look at the result.
            return true;
        }

        public void MainView_Loaded(MainView mainView, object sender, RoutedEventArgs e)
        {
            // A null view returns before anything is logged or changed.
            if (mainView is null)
            {
                return;
            }
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("MainView:{0} - sender:{1} - RoutedEventArgs:{2}", mainView, sender, e));
                       
            // The ribbon is built before the auxiliary pane is hidden; Visibility.Hidden keeps the
            // pane's layout space, unlike Collapsed.
            SetSeacdRibbonMenu(mainView);

            // 補助ペイン非表示
            mainView.auxiliaryPane.Visibility = Visibility.Hidden;

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("MainView:{0} - sender:{1} - RoutedEventArgs:{2}", mainView, sender, e));
        }

        #region リボンメニュー

        /// <summary>
        /// SEACDのリボンメニュー設定
        /// </summary>
        /// <param name="mainView"></param>
        /// <returns></returns>
        private bool SetSeacdRibbonMenu(MainView mainView)
        {
            // タブの追加
            RibbonTab tab = new RibbonTab { Header = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_タブ_タイトル) };
            // The new tab is appended after the tabs the main view already has.
            mainView.ribbon.Items.Add(tab);

            // グループの追加
            RibbonGroup group = new RibbonGroup { Header = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_グループ_タイトル_連携) };
            // タブに追加
            tab.Items.Add(group);

            // 「Revitへデータ連携する」ボタンの追加
            RibbonButton buttonToRevit = new RibbonButton
            {
                Label = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_Revitへデータ連携_タイトル_連携, RevitMessage.製品名_SeACD),
                Command = ToRevitCommands.ToRevit,
                ToolTip = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_Revitへデータ連携_ツールチップ_連携, RevitMessage.製品名_SeACD)
            };
            // Buttons show in the group in the order they are added: Revit link, space selector,
            // room-element button, then the equipment table menu.
            group.Items.Add(buttonToRevit);

            AlriDex.WPF.WPFGraphicsUtility.TrySetBitmapResourceToButton(buttonToRevit, Resources.Revitへ反映);

            // 「選択中のRevit空間だけを表示する」ボタンの追加
            RibbonButton buttonRevitSelector = new RibbonButton
            {
                Label = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_Revitデータ連携_タイトル_選択),
                Command = RevitLinkCommands.SelectSpace,
                ToolTip = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_Revitデータ連携_ツールチップ_選択)
            };
            // The room-element button below is not created here; it is the instance owned by
            // roomElementChanged, so its state is managed there.
            group.Items.Add(buttonRevitSelector);
            AlriDex.WPF.WPFGraphicsUtility.TrySetBitmapResourceToButton(buttonRevitSelector, Resources.系統に室を追加);

            // 「室のRevit要素を表示する」ボタンの追加
            group.Items.Add(roomElementChanged.IsSelectRevitRoomButton);

            // 画像の設定
            AlriDex.WPF.WPFGraphicsUtility.TrySetBitmapResourceToButton(roomElementChanged.IsSelectRevitRoomButton, Resources.室のRevitで確認);

            // 「機器表を出力する」ボタンの追加
            RibbonMenuButton buttonApptableSummry = new RibbonMenuButton()
            {
                Label = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_機器表を出力_タイトル),
                ToolTip = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_機器表を出力_ツールチップ),
            };
            // This menu button has no command of its own; the ventilation and air-conditioning
            // items added below carry the report commands.
            group.Items.Add(buttonApptableSummry);

            // 換気機器表ボタンの追加
            RibbonMenuItem ventApptableSummary = new RibbonMenuItem()
            {
                Header = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_換気機器表_タイトル),
                Command = RevitReportCommands.VAppTableExcel
            };
            buttonApptableSummry.Items.Add(ventApptableSummary);

            // 空調機器表ボタンの追加
            RibbonMenuItem airApptableSummary = new RibbonMenuItem()
            {
                Header = AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_空調機器表_タイトル),
                Command = RevitReportCommands.AcAppTableExcel
            };
            buttonApptableSummry.Items.Add(airApptableSummary);

            AlriDex.WPF.WPFGraphicsUtility.TrySetBitmapResourceToButton(buttonApptableSummry, Resources.機器表を出力);


            // タブを非表示にする
            foreach (RibbonTab rt in mainView.ribbon.Items)
            {
                // The support tab is found by comparing each tab's header text with the localized
                // title, so only an exact text match is removed; the loop stops at the first
                // match, which also avoids enumerating Items further after Remove has changed it.
                if (rt.Header.ToString() == AlriDex.Common.StringUtilities.GetMessage(RevitMessage.Seacdリボン_タブ_サポート))
                {
                    mainView.ribbon.Items.Remove(rt);
                    break;
                }
            }

            // Always returns true.
            return true;
        }
        #endregion

        public override AlriDex.Common.PluginResult OnExit(object root = null, params object[] args)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("application:{0} - args:{1}", root, args));

            // Teardown runs in a fixed order: external events first, then the MainView and
            // MasterData singletons are released, and AppConfig is saved last whether or not
            // either singleton was set.
            ExternalEvents.Dispose();

            // SEACDメインウィンドウの開放
            if (MainView.Current != null)
            {
                MainView.Current = null;
            }

            if (MasterData.Current != null)
            {
                // マスタデータクラスのクリア
                MasterData.Current = null;
            }

            // アプリ情報ファイルの保存
            AppConfig.Current.SaveFile();

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("application:{0} - args:{1}", root, args));
            return base.OnExit(root, args);
        }


        /// <summary>
        /// 画面初期化処理イベント発生時
        /// </summary>
        /// <param name="key"></param>
        /// <param name="userControl"></param>
        /// <returns></returns>
        public AlriDex.Common.PluginResult OnPageInitialized(WorkViewKeys key, UserControl userControl)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));

            // Needs roomElementChanged from RegisterCommands; FollowEachCommandBehavior is
            // returned whatever the forwarded call does.
            roomElementChanged.OnPageInitialized(key, userControl);

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));

            return AlriDex.Common.PluginResult.FollowEachCommandBehavior;
        }


        #endregion

        #region コマンドバインドの無効化

        /// <summary>
        /// コマンドバインドを無効にする
        /// </summary>
        /// <param name="cmdBindings"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static bool TryDisableCommandBinding(CommandBindingCollection cmdBindings, ICommand cmd)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("CommandBindingCollection:{0} - ICommand:{1}", cmdBindings, cmd));

            bool result = false;

            // ICommand has no operator overloads, so == compares references and only this exact
            // command instance matches. The matching binding is removed and a replacement wired to
            // disableExecute and disableCanExecute is appended at the end; the loop breaks
            // straight away after modifying the collection, so only the first match is replaced,
            // and with no match nothing changes and false is returned.
            foreach (CommandBinding cb in cmdBindings)
            {
                if (cb.Command == cmd)
                {
                    cmdBindings.Remove(cb);
                    cmdBindings.Add(new CommandBinding(cmd, disableExecute, disableCanExecute));
                    result = true;
                    break;
                }
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("CommandBindingCollection:{0} - ICommand:{1}", cmdBindings, cmd));

            return result;
        }

        /// <summary>
        /// Does nothing; because disableCanExecute reports false, WPF does not run the command
        /// through this binding.
        /// </summary>
        private static void disableExecute(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private static void disableCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        #endregion

        /// <summary>
        /// 列のロック状態とロック時の背景色を設定.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="colIndex"></param>
        /// <param name="isLocked"></param>
        public static void SetColumnLockedAndBackground(GcSpreadGrid grid, int colIndex, bool? isLocked)
        {
            // Locked is a bool?, so null, false and true are three distinct states; the setter
            // runs only on a difference, e.g. null to false counts as a change, while the
            // background is refreshed on every call.
            if (grid.Columns[colIndex].Locked != isLocked)
            {
                grid.Columns[colIndex].Locked = isLocked;
            }
            GridTools.SetLockedColumnsBackground(grid, colIndex, 1);
        }

        /// <summary>
        /// ウィンドウを閉じる前の処理イベント発生時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool CanMainView_Closing_CloseExeute(object sender, CancelEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("sender:{0} - CancelEventArgs:{1}", sender, e));

            // A null e returns false before Cancel can be set, and no end log is written.
            if (e is null)
            {
                // 処理キャンセル
                return false;
            };

            // 以降はSeacdを閉じる処理
            e.Cancel = true;

            // Setting Cancel stops the window's own close; closing is then handed to
            // ProjectFileLogic.TryCloseWindow along with whether linking to Revit is currently
            // possible, and the method returns false on this path too without writing the end log.
            logger.DebugFormat("Application.LinkRevitApp.IsRevitLinkableStatus：{0}", Application.CanLinkToRevit);

            ProjectFileLogic.TryCloseWindow(Application.CanLinkToRevit);

            return false;
        }


        /// <summary>
        /// ドロップ禁止(Ctrlキーを押下していても禁止)
        /// </summary>
        public bool CanMainView_this_Drop()
        {
            // No input is inspected; the answer is the same constant on every call.
            return false;
        }
    }
}
