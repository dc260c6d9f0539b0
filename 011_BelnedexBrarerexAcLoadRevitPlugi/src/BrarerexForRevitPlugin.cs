using System;
using System.Collections.Generic;
using System.Linq;

using AlriDex.Common;
using AlriDex.WPF;
using AlriDex.Revit.Model;

using kBIM = Belnedex.Brarerex.AcLoad;
using Belnedex.Brarerex.AcLoad.Main;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation;
using SfRRes = Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Properties.Resources;
using Ribbon = System.Windows.Controls.Ribbon;
using System.Diagnostics;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core
{
    public class BrarerexForRevitPlugin : PluginBase
    {
        #region private variable
        private static Ribbon.RibbonToggleButton showThreeDViewButton;
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region private property
        private string originalAppName { get; set; }
        private FileVersionInfo originalAppVersion { get; set; }
        #endregion

        public BrarerexForRevitPlugin() { }

        /// <summary>
        /// 起動時に実施する処理
        /// </summary>
        public override PluginResult OnStartup(object application = null, params object[] args)
        {
            logger.Info(LogUtility.GetStartLog("application:{0} - args:{1}", application, args));
            logger.Info(LogUtility.GetEndLog("application:{0} - args:{1}", application, args));
            return base.OnStartup(application, args);
        }

        /// <summary>
        /// 起動時に実施する処理
        /// </summary>
        public override PluginResult OnStartuped(object application = null, params object[] args)
        {
            logger.Info(LogUtility.GetStartLog("application:{0} - args:{1}", application, args));
            logger.Info(LogUtility.GetEndLog("application:{0} - args:{1}", application, args));
            return base.OnStartuped(application, args);
        }

        /// <summary>
        /// リボンメニュー変更
        /// </summary>
        /// <param name="mw"></param>
        /// <returns></returns>
        private static bool setBrarerexRibbonMenu(MainWindow mw)
        {
            // 使用しないリボンメニューを非表示化
            foreach (Ribbon.RibbonTab tab in mw.RibbonMenu.rbn.Items)
            {
                if (tab.Header.ToString() == RevitMessage.STABROリボン_タブ_ホーム.GetMessage())
                {
                    var gp = tab.Items.Cast<Ribbon.RibbonGroup>().FirstOrDefault(x => x.Header.ToString() == RevitMessage.STABROリボン_グループ_系統登録.GetMessage());
                    if (gp != null)
                    {
                        gp.IsEnabled = false;
                        continue;
                    }
                }
                if(tab.Header.ToString() == RevitMessage.STABROリボン_タブ_サポート.GetMessage())
                {
                    List<Ribbon.RibbonGroup> removeGroups = new List<Ribbon.RibbonGroup>();
                    foreach(var gp in tab.Items)
                    {
                        if (((Ribbon.RibbonGroup)gp).Header.ToString() == RevitMessage.STABROリボン_グループ_ヘルプ.GetMessage()
                            || ((Ribbon.RibbonGroup)gp).Header.ToString() == RevitMessage.STABROリボン_グループ_サポート.GetMessage()
                            || ((Ribbon.RibbonGroup)gp).Header.ToString() == RevitMessage.STABROリボン_グループ_アップデート.GetMessage())
                        {
                            removeGroups.Add(((Ribbon.RibbonGroup)gp));
                        }
                    }
                    foreach(var gp in removeGroups)
                    {
                        tab.Items.Remove(gp);
                    }
                }
            }
            mw.RibbonMenu.rbnGalleryCategory.HeaderVisibility = Visibility.Collapsed;
            mw.RibbonMenu.rbnGalleryCategory.Visibility = Visibility.Collapsed;

            // STABROリボンメニュータブ作成
            Ribbon.RibbonTab tabMenu = new Ribbon.RibbonTab()
            {
                Header = RevitMessage.STABROリボン_タブ_タイトル.GetMessage()
            };
            mw.RibbonMenu.rbn.Items.Add(tabMenu);

            // STABROリボンメニュー連携グループ作成
            Ribbon.RibbonGroup groupLinkMenu = new Ribbon.RibbonGroup()
            {
                Header = RevitMessage.STABROリボン_グループ_タイトル_連携.GetMessage()
            };
            tabMenu.Items.Add(groupLinkMenu);
            
            // STABROリボンメニュー3DViewerボタン作成
            var cmdShowThreeDViewButton = new AlriDex.WPF.GenericCommand(
                 canShowThreeDViewExecute
                , showThreeDViewExecute
                );
            showThreeDViewButton = new Ribbon.RibbonToggleButton()
            {
                Label = RevitMessage.STABROリボン_3Dビューを表示_タイトル.GetMessage()
                ,Command = cmdShowThreeDViewButton
                ,ToolTip = RevitMessage.STABROリボン_3Dビューを表示_ツールチップ.GetMessage()
                ,IsChecked = true
            };
            groupLinkMenu.Items.Add(showThreeDViewButton);
            showThreeDViewButton.TrySetBitmapResourceToButton(SfRRes.ThreeDView);

            return true;
        }

        /// <summary>
        /// 3DViewerボタン活性化
        /// </summary>
        /// <returns></returns>
        private static bool canShowThreeDViewExecute()
        {
            if(showThreeDViewButton == null)
            {
                return false;
            }
            if(Brarerex.AcLoad.Revit.Plugin.Core.Application.Saler3DViewWindow == null)
            {
                if(showThreeDViewButton.IsChecked != false)
                {
                    showThreeDViewButton.IsChecked = false;
                }
                return false;
            }
            if(Brarerex.AcLoad.Revit.Plugin.Core.Application.Saler3DViewWindow.Visibility == Visibility.Visible)
            {
                if (showThreeDViewButton.IsChecked != true)
                {
                    showThreeDViewButton.IsChecked = true;
                }
            }
            else
            {
                if (showThreeDViewButton.IsChecked != false)
                {
                    showThreeDViewButton.IsChecked = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 3DViewerボタン処理
        /// </summary>
        private static void showThreeDViewExecute()
        {
            if (Brarerex.AcLoad.Revit.Plugin.Core.Application.Saler3DViewWindow == null)
            {
                return;
            }
            if (showThreeDViewButton == null)
            {
                return;
            }

            if (showThreeDViewButton.IsChecked == true)
            {
                // 表示中→非表示
                Brarerex.AcLoad.Revit.Plugin.Core.Application.Saler3DViewWindow.Visibility = Visibility.Collapsed;
                showThreeDViewButton.IsChecked = false;
            }
            else
            {
                // 非表示→表示
                Brarerex.AcLoad.Revit.Plugin.Core.Application.Saler3DViewWindow.Visibility = Visibility.Visible;
                showThreeDViewButton.IsChecked = true;
            }
        }

        /// <summary>
        /// 室・系統台帳を読み取り専用化
        /// </summary>
        /// <param name="mw"></param>
        /// <returns></returns>
        private bool setBrarerexReadOnly(MainWindow mw)
        {
            var roomPage = mw.WM.Pages.OfType<Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist.RoomRegistPage>().FirstOrDefault();
            // 室一覧でシート列の幅を調整
            var roomGrid = roomPage.FindChild<Grid>(SfRConst.StandardApp_室一覧グリッド);
            if(roomGrid != null)
            {
                var sheetInfoColumn = roomGrid.ColumnDefinitions.FirstOrDefault(x => x.Name == SfRConst.StandardApp_室一覧シート);
                if(sheetInfoColumn != null)
                {
                    sheetInfoColumn.Width = new GridLength(1,GridUnitType.Auto);
                }
            }
            // 室一覧で行挿入/削除処理のイベントを削除、室を編集不可にする
            var roomListGrid = roomPage.FindChild<C1.WPF.FlexGrid.C1FlexGrid>(SfRConst.StandardApp_室リスト);
            
            if(roomListGrid != null)
            {
                for(int i = 0; i < SfRConst.StandardApp_室リスト_読み取り専用列数; i++)
                {
                    roomListGrid.Columns[i].IsReadOnly = true;
                }
                roomListGrid.Columns[SfRConst.StandardApp_室リスト_読み取り専用_系統].IsReadOnly = true;
                var removeBindings = new List<CommandBinding>();
                foreach (var binding in roomListGrid.CommandBindings)
                {
                    var commandBinding = binding as CommandBinding;
                    if (((RoutedCommand)commandBinding.Command).Name == SfRConst.StandardApp_行削除
                        || ((RoutedCommand)commandBinding.Command).Name == SfRConst.StandardApp_行挿入)
                    {
                        removeBindings.Add(commandBinding);
                    }
                }
                for (int i = 0; i < removeBindings.Count; i++)
                {
                    roomListGrid.CommandBindings.Remove(removeBindings[i]);
                }
            }
            var roomInfoGrid = roomPage.FindChild<C1.WPF.FlexGrid.C1FlexGrid>(SfRConst.StandardApp_室情報);
            if (roomInfoGrid != null)
            {
                for (int i = 0; i < roomInfoGrid.Columns.Count; i++)
                {
                    roomInfoGrid.Columns[i].IsReadOnly = true;
                }
                
            }
            // 系統情報を編集不可にする
            var systemTable = roomPage.FindChild<C1.WPF.FlexGrid.C1FlexGrid>(SfRConst.StandardApp_系統);
            if (systemTable != null)
            {
                for (int i = 0; i < systemTable.Columns.Count; i++)
                {
                    systemTable.Columns[i].IsReadOnly = true;
                }
            }
            // 系統ツリーを編集不可にする、所属室リスト右クリックメニュー非表示化
            var zonePage = mw.WM.Pages.OfType<Belnedex.Brarerex.AcLoad.Presentation.Content.ZoneRegist.ZoneRegistPage>().FirstOrDefault();
            var systemTree = zonePage.FindChild<System.Windows.Controls.TreeView>(Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst.StandardApp_系統ツリー);
            if (systemTree != null)
            {
                foreach (var binding in systemTree.InputBindings)
                {
                    (binding as System.Windows.Input.KeyBinding).Command = System.Windows.Input.ApplicationCommands.NotACommand;
                }
                systemTree.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
                systemTree.AllowDrop = false;
            }
            var systemNameTextBox = zonePage.FindChild<System.Windows.Controls.TextBox>(Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst.StandardApp_系統名);
            if(systemNameTextBox != null)
            {
                systemNameTextBox.IsEnabled = false;
            }
            var systemNoteTextBox = zonePage.FindChild<System.Windows.Controls.TextBox>(Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst.StandardApp_系統備考);
            if(systemNoteTextBox != null)
            {
                systemNoteTextBox.IsEnabled = false;
            }
            var systemRoomList = zonePage.FindChild<System.Windows.Controls.ListView>(Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst.StandardApp_所属室);
            if(systemRoomList != null)
            {
                systemRoomList.ContextMenu.Visibility = Visibility.Collapsed;
            }
            return true;
        }
        
        /// <summary>
        /// 終了時に実施する処理
        /// </summary>
        public override PluginResult OnExit(object application = null, params object[] args)
        {
            logger.Info(LogUtility.GetStartLog("application:{0} - args:{1}", application, args));
            Brarerex.AcLoad.Revit.Plugin.Core.Application.ToRevitEvent.Dispose();

            // 一時ファイル削除処理
            foreach (string path in System.IO.Directory.GetFiles(Brarerex.AcLoad.Revit.Plugin.Core.Application.AppDataRootDirPath, "*" + SfRConst.StandardApp_拡張子))
            {
                System.IO.File.Delete(path);
            }
            Root.CurrentMainWindow?.BM.SaveSettings();
            logger.Info(LogUtility.GetEndLog("application:{0} - args:{1}", application, args));
            return base.OnExit(application, args);
        }
        #region Root
        public bool CanApp_GetPreviousProcess()
        {
            return false;
        }

        #endregion

        #region MainWindowイベントを上書き
        /// <summary>
        /// アプリケーションの選択プロジェクトファイルのドロップ処理を無効化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool CanMainWindow_MainWindow_Drop(object sender, System.Windows.DragEventArgs e)
        {
            return false;
        }
        public bool CanMainWindow_openExecuted(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            return false;

        }
        public bool CanMainWindow_saveAsExecuted(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            return false;

        }
        public bool CanMainWindow_newExecuted(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            return false;
        }
        /// <summary>
        /// アプリケーションを閉じる際の処理を無効化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool CanMainWindow_MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e == null) return false;
            logger.Info(LogUtility.GetStartLog("sender:{0} - CancelEventArgs:{1}", sender, e));

            MainWindow mainWindow = sender as MainWindow;
            if (mainWindow != null)
            {
                // 表示位置を格納
                PresentationUtility.SaveToAppearanceInfo(mainWindow, "");

                // 編集結果をAlmドキュメントデータフォーマットに反映(ただし、Revit起動時のみ)
                mainWindow.BM.SetDocData(Belnedex.Brarerex.AcLoad6.Model.ProsessMode.VALUE);
                mainWindow.BM.SaveSettings();
                BrarerexExSchemaStrage brarerexExStrage = Brarerex.AcLoad.Revit.Plugin.Core.Application.BrarerexModelData;
                SfRUtils.SetBrarerexExStrageForAlmDocument(ref brarerexExStrage, mainWindow.BM.Format(mainWindow.BM.DocData));
            }

            // ✕ボタンを無効化
            ToRevitDBLogic.ToRevitEventRaise();

            SfRUtils.CloseWindow3DViewer(Brarerex.AcLoad.Revit.Plugin.Core.Application.Saler3DViewWindow);
            Root.CurrentMainWindow.Visibility = Visibility.Collapsed;

            e.Cancel = true;

            logger.Info(LogUtility.GetEndLog("sender:{0} - CancelEventArgs:{1}", sender, e));
            return false;
        }
        /// <summary>
        /// AppStore版では実施しないライセンス認証処理を無効化
        /// </summary>
        /// <param name="mw"></param>
        /// <returns></returns>
        public bool CanMainWindow_CheckLisence(kBIM.Main.MainWindow mw)
        {
            return false;
        }
        /// <summary>
        /// ファイルヒストリーを保存しない
        /// </summary>
        /// <param name="mw"></param>
        /// <returns></returns>
        public bool CanMainWindow_UpdHistry(kBIM.Main.MainWindow mw)
        {
            mw.BM.Settings.SettingInfo.FileHistrys = new List<string>();
            return false;
        }
        /// <summary>
        /// アプリケーション起動時にメニューを非表示にする処理
        /// </summary>
        /// <param name="mw"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MainWindow_Loaded(kBIM.Main.MainWindow mw, object sender, RoutedEventArgs e)
        {
            // メインウィンドウのリボンメニューをSTABROに合わせて変更
            if (mw == null)
            {
                return;
            }
            logger.Info(LogUtility.GetStartLog("MainWindow:{0} - sender:{1} - RoutedEventArgs:{2}", mw, sender, e));
            setBrarerexRibbonMenu(mw);
            setBrarerexReadOnly(mw);
            SfRUtils.FrontView(mw);

            List<string> existsNames = new List<string>() { "New", "Open", "Save", "SaveAs", "Import", "Version", "Manual", "OnlineSupport", "BelnedexHomePage", "UpdateCheck", "ShowUpdateHistory" };
            for (int i = mw.CommandBindings.Count - 1; i >= 0; i--)
            {
                var cmd = mw.CommandBindings[i];
                if (existsNames.Any(name => name == ((RoutedCommand)cmd?.Command)?.Name))
                {
                    cmd.Command = new AlriDex.WPF.GenericCommand(() => { return false; }, (Action)null);
                }
            }
            logger.Info(LogUtility.GetEndLog("MainWindow:{0} - sender:{1} - RoutedEventArgs:{2}", mw, sender, e));
        }

        #endregion

        #region Rootイベントを上書き
        public bool CanRoot_GetPreviousProcess()
        {
            return false;
        }
        #endregion

        #region layout更新時の制御対応
        
        /// <summary>
        /// レイアウト更新時に流用アプリケーション名とバージョンをAppStore版のアプリケーション名バージョンとして表示を行う
        /// </summary>
        /// <param name="mw"></param>
        public void preUpdateLayout(kBIM.Main.MainWindow mw)
        {
            originalAppName = Constant.AppName;
            originalAppVersion = Constant.AppVersion;

            Constant.AppName = Application.ProgramName;
            Constant.AppVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }
        public void postUpdateLayout(kBIM.Main.MainWindow mw)
        {
            Constant.AppName = originalAppName;
            Constant.AppVersion = originalAppVersion;
        }
        #endregion
    }
}
