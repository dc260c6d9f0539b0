// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation) の AppWindowManager (メインウィンドウ・ページ遷移・例外表示の管理) の代わり。
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlriDex.Common;
using AlriDex.WPF;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Presentation
{
    /// <summary>ウィンドウ管理</summary>
    public partial class AppWindowManager
    {
        private static readonly Dictionary<string, AppWindowManager> instances = new Dictionary<string, AppWindowManager>();
        private readonly Dictionary<ContentPage, string> pageHistory = new Dictionary<ContentPage, string>();

        /// <summary>アプリケーションで使うインスタンスの ID</summary>
        public static string InstanceID { get; set; } = "";

        /// <summary>処理されなかった例外の扱い</summary>
        public static Action<Exception> ProcessExceptionAction { get; set; }

        /// <summary>例外の既定の扱い (メッセージを表示する)</summary>
        public static readonly Action<Exception> ProcessExceptionDefault = ex => ShowErrorMessage(ex, "申し訳ございません。エラーが発生しました。");

        public AppWindowManager(string instanceId)
        {
            instances[instanceId ?? ""] = this;
        }

        /// <summary>ID のインスタンスを返します (無ければ作る)。</summary>
        public static AppWindowManager Get(string instanceId)
        {
            AppWindowManager wm;
            return instances.TryGetValue(instanceId ?? "", out wm) ? wm : new AppWindowManager(instanceId);
        }

        #region プロパティ

        public WindowStatus Status { get; set; } = WindowStatus.None;
        public INotificator Notificator { get; set; }
        public Window MainWindow { get; set; }
        public Frame MainFrame { get; set; }
        public Application App { get; set; }
        public BindManager BM { get; set; }

        /// <summary>ページで項目が選択されたときの処理</summary>
        public Action<object, object> SelectAction { get; set; }

        public List<ContentPage> Pages { get; set; }

        /// <summary>表示中のページ</summary>
        public ContentPage NavigatedPage { get; private set; }

        /// <summary>表示中のページの内容が変わったか</summary>
        public bool IsViewPageDataContextChanged { get; set; }

        /// <summary>物件データが変わったか</summary>
        public bool IsDocumentDataChanged { get; set; }

        #endregion

        #region ページ

        /// <summary>ページを表示します (表示前の内容を履歴に残す)。</summary>
        public void ViewPage(ContentPage page)
        {
            if (NavigatedPage != null && IsViewPageDataContextChanged) IsDocumentDataChanged = true;
            NavigatedPage = page;
            if (!pageHistory.ContainsKey(page)) pageHistory[page] = EntityBase.SerializeJson(BM?.DocData);
            MainFrame?.Navigate(page);
            IsViewPageDataContextChanged = false;
        }

        /// <summary>ページの履歴を今の内容にします。</summary>
        public void ClearPageHistory(ContentPage page)
        {
            pageHistory[page] = EntityBase.SerializeJson(BM?.DocData);
        }

        /// <summary>ページを履歴の内容に戻します。</summary>
        public void UndoPageHistory(ContentPage page)
        {
            string json;
            if (page == null || BM == null || !pageHistory.TryGetValue(page, out json) || json == null) return;
            BM.DocData = EntityBase.DeserializeJsonString<Belnedex.Brarerex.AcLoad6.Model.AlmDocument>(json);
            BM.SetPageData();
            Pages?.ForEach(p => p.SetDataContext(BM));
            IsViewPageDataContextChanged = false;
        }

        /// <summary>項目の選択を通知します。</summary>
        public void DoEventSelectedChanged(object sender, EntityEventArgs e)
        {
            SelectAction?.Invoke(sender, e);
            OnSelectedChanged(sender, e);
        }

        #endregion

        /// <summary>エラーメッセージを表示します。</summary>
        public static void ShowErrorMessage(Exception ex, string message)
        {
            ExceptionUtility.DebugException(ex);
            MessageBox.Show(message + Environment.NewLine + Environment.NewLine + ex?.Message, Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
