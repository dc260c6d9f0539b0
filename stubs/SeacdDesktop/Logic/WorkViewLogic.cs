// 代替 (stand-in): SEACD デスクトップ本体の作業画面の切り替え Belnedex.Seacd.Logic.WorkViewLogic (表示する作業画面をプラグインの OnPageInitialized に渡す)。
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlriDex.Common;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.View;
using Belnedex.Seacd.ViewModel;

namespace Belnedex.Seacd.Logic
{
    /// <summary>
    /// 作業画面の切り替え
    /// </summary>
    public static class WorkViewLogic
    {
        /// <summary>作った作業画面</summary>
        private static readonly List<WorkViewCache> workViewLoadCaches = new List<WorkViewCache>();

        /// <summary>表示している作業画面</summary>
        public static WorkViewCache ActiveWorkViewCache { get; set; }

        /// <summary>作った作業画面</summary>
        public static IEnumerable<WorkViewCache> WorkViewLoadCaches { get { return workViewLoadCaches; } }

        /// <summary>
        /// 入力中の値を確定する (フォーカスのある入力欄のバインドを更新する)
        /// </summary>
        public static void Validation()
        {
            var textBox = Keyboard.FocusedElement as TextBox;
            textBox?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        /// <summary>
        /// 作業画面を切り替える
        /// </summary>
        /// <param name="workArea">作業領域</param>
        /// <param name="key">作業画面のキー</param>
        public static void ExchangeWorkViewExecute(ContentControl workArea, ModelConstants.WorkViewKeys key)
        {
            if (workArea == null) return;
            var cache = workViewLoadCaches.FirstOrDefault(item => item.Key == key);
            if (cache == null)
            {
                cache = new WorkViewCache(key);
                workViewLoadCaches.Add(cache);
            }
            if (cache.View == null)
            {
                cache.View = CreateView(key);
                SetViewModel(cache.View, GetProject(MainView.Current));
            }
            // 表示する作業画面をプラグインに知らせる (プラグインは表示時 (Loaded) の処理を登録する)
            PluginManager.Current.CallMethod("OnPageInitialized", key, cache.View);
            workArea.Content = cache.View;
            ActiveWorkViewCache = cache;
            var project = GetProject(MainView.Current);
            if (project != null) project.ViewCache.ActiveWorkViewKey = key;
        }

        /// <summary>
        /// 表示している作業画面の ViewModel をプロジェクトから作り直す
        /// </summary>
        public static void RefreshViewModel(MainView mainView)
        {
            if (ActiveWorkViewCache?.View != null)
            {
                SetViewModel(ActiveWorkViewCache.View, GetProject(mainView));
            }
        }

        /// <summary>
        /// メイン画面と作業画面のバインドをやり直す
        /// </summary>
        public static void ResetViewBind(MainView mainView)
        {
            if (mainView == null) return;
            var dataContext = mainView.DataContext;
            mainView.DataContext = null;
            mainView.DataContext = dataContext;
            if (ActiveWorkViewCache?.View != null)
            {
                var viewDataContext = ActiveWorkViewCache.View.DataContext;
                ActiveWorkViewCache.View.DataContext = null;
                ActiveWorkViewCache.View.DataContext = viewDataContext;
            }
        }

        /// <summary>
        /// 開いているメイン画面のバインドをやり直す
        /// </summary>
        public static void ResetMainViewBind()
        {
            RefreshViewModel(MainView.Current);
            ResetViewBind(MainView.Current);
        }

        /// <summary>
        /// メイン画面が開いているプロジェクトを取得する
        /// </summary>
        private static Project GetProject(MainView mainView)
        {
            return (mainView?.DataContext as MainViewModel)?.Project;
        }

        /// <summary>
        /// 作業画面を作る
        /// </summary>
        private static UserControl CreateView(ModelConstants.WorkViewKeys key)
        {
            switch (key)
            {
                case ModelConstants.WorkViewKeys.RoomElement: return new RoomElementView();
                case ModelConstants.WorkViewKeys.AcSelection:
                case ModelConstants.WorkViewKeys.AC: return new AcSelectionView();
                case ModelConstants.WorkViewKeys.VSelection:
                case ModelConstants.WorkViewKeys.Vselection: return new VSelectionView();
                case ModelConstants.WorkViewKeys.LoadResult: return new LoadResultView();
                default: return new EmptyView();
            }
        }

        /// <summary>
        /// 作業画面とその中の表・作図ペインに ViewModel を設定する (プロジェクトが無ければ外す)
        /// </summary>
        private static void SetViewModel(UserControl view, Project project)
        {
            if (view is RoomElementView)
            {
                view.DataContext = project == null ? null : new RoomElementViewModel(project);
            }
            else if (view is AcSelectionView acView)
            {
                acView.applianceGridView.DataContext = project == null ? null : new AcSelectionApplianceGridViewModel(project);
                acView.drawingView.DataContext = project == null ? null : new AcSelectionDrawingViewModel(project);
                acView.roomListView.DataContext = project == null ? null : new AcSelectionRoomListViewModel(project);
            }
            else if (view is VSelectionView vView)
            {
                vView.applianceGridView.DataContext = project == null ? null : new VSelectionApplianceGridViewModel(project);
                vView.drawingView.DataContext = project == null ? null : new VSelectionDrawingViewModel(project);
            }
            else if (view is LoadResultView)
            {
                view.DataContext = project == null ? null : new LoadResultViewModel(project);
            }
        }
    }

    /// <summary>
    /// 作った作業画面
    /// </summary>
    public class WorkViewCache
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WorkViewCache(ModelConstants.WorkViewKeys key)
        {
            Key = key;
        }

        /// <summary>作業画面のキー</summary>
        public ModelConstants.WorkViewKeys Key { get; }

        /// <summary>作業画面</summary>
        public UserControl View { get; set; }

        /// <summary>
        /// 作業画面を解放する
        /// </summary>
        public void ClearView()
        {
            if (View != null) View.DataContext = null;
            View = null;
        }
    }
}
