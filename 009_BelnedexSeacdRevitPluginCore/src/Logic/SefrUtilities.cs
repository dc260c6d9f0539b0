/*
 * Static helpers for the plugin: they build the project's companion file path from the open Revit
 * document, attach windows to the main window handle, switch and clear work views in the current
 * main view, and open a URL with a wait cursor. Several methods read shared static state (the
 * Revit document, MainView.Current, the WorkViewLogic caches), and the view methods return early
 * when no main view exists.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belnedex.Seacd.Revit.Plugin.Core.View;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.View;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System.Diagnostics;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    using Document = Autodesk.Revit.DB.Document;

    // [0] REVIT [1] 総合設定 [2] SEFR [3] 配管・ダクト [4] 図形 [5] テキスト
    public static partial class SefrUtilities
    {
        #region [SEFR] 木構造

        // プロジェクトファイルパス生成
        public static string GetProjectFilePath()
        {
            string dir = Path.GetDirectoryName(Application.RevitDocument.PathName);
            string fileName = Path.GetFileName(Application.RevitDocument.PathName);
            // Only the extension changes: for a document at C:\p\m.rvt the result is C:\p\m with
            // the configured Seacd extension, in the same directory.
            return Path.ChangeExtension(Path.Combine(dir, fileName), RevitParams.ファイル_Seacd標準版ファイル拡張子);                   
        }

        #endregion

        #region [SEFR] ウィンドウ関連

        // 選択中のWindowを親Windowとして、SEFRのメインWindowをオーナー指定する
        public static void FrontView(Window view)
        {
            // Only windows that have no owner yet are given the main window as owner; an existing
            // owner is kept.
            if (view?.Owner == null)
            {
                WindowHandleSearch.MainWindowHandle.SetAsOwner(view);
            }
        }

        // SEFRのワークルーム向けビュー切り替え
        public static void ShowWindowFromWorkViewKey(ModelConstants.WorkViewKeys viewKey)
        {
            // Without a current main view there is no work area to switch, so nothing happens.
            if (MainView.Current == null) return;

            WorkViewLogic.ExchangeWorkViewExecute(MainView.Current?.WorkArea, viewKey);
            MainView.Current.NaviSelector.Visibility = Visibility.Visible;
        }

        // SEFRのビューアキャッシュを解放する（ワークルームは除く）
        public static void ClearSeACDViewers()
        {
            // The empty room is shown first, so the displayed view is not one of the cached
            // viewers cleared below.
            if (MainView.Current == null) return;

            // 空室ビューへ切り替える
            ShowWindowFromWorkViewKey(ModelConstants.WorkViewKeys.空室);

            // ビューア切り替え後の処理（ビューア非表示,不要なビューアキャッシュの解放）
            WorkViewLogic.ActiveWorkViewCache = null;
            foreach (var workViewCache in WorkViewLogic.WorkViewLoadCaches)
            {
                workViewCache.ClearView();
            }
            Keyboard.ClearFocus();
        }

        #endregion



        /// <summary>指定した Web サイトを既定のブラウザで開きます。</summary>
        /// <param name="url">: 開く URL。</param>
        /// <param name="title">: エラー メッセージ ダイアログのキャプション。</param>
        /// <returns>指定した URL を開いたら真。失敗すると偽。</returns>
        public static Boolean OpenUrl(String url, String title)
        {
            Boolean ret = false;
            Cursor cursorBackup = Mouse.OverrideCursor;
            // The previous cursor is saved so it can be restored on both the success and failure
            // paths.
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                Process.Start(url);
                ret = true;
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex);
                // The cursor is restored before the message box so the dialog is not shown under
                // the wait cursor.
                Mouse.OverrideCursor = cursorBackup;
                MessageBoxUtility.MessageBox("'" + url + "' は見つかりませんでした。\n\n" + ex.Message,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
            }
            Mouse.OverrideCursor = cursorBackup;
            return ret;
        }
    }
}
