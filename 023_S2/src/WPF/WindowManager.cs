/*
 * Per-window state for WPF screens, kept in a static dictionary keyed by Id; each new manager
 * stores itself there on construction. Each manager owns a FrameworkElementHistoryManager and a
 * list of trigger-event definitions. Register(Page) walks a page's logical children, records their
 * data contexts in the history, and attaches the trigger events. Those events then record further
 * snapshots as bindings update. Undo, Redo and Notify delegate to the history manager and the
 * optional notificator.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlriDex.Common;

namespace AlriDex.WPF
{
    /// <summary>
    /// ウィンドウの状態管理クラス
    /// </summary>
    public class WindowManager
    {
        /// <summary> 編集履歴管理 </summary>
        public FrameworkElementHistoryManager History { get; set; } = new FrameworkElementHistoryManager();

        /// <summary> ウィンドウマネージャー </summary>
        public static Dictionary<string, WindowManager> WindowManagers { get; set; } = new Dictionary<string, WindowManager>();

        /// <summary>
        /// ウィンドウマネージャーを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static WindowManager Get(string id = "")
        {
            // Unknown ids return null. The default "" matches managers constructed without an id.
            if (!WindowManagers.ContainsKey(id)) return null;

            return WindowManagers[id];
        }

        /// <summary>
        /// ウィンドウマネージャーのId
        /// </summary>
        public string Id { get; protected set; }

        /// <summary>
        /// 仕掛け対象のイベントのリスト
        /// </summary>
        public List<EventDefinition> RegisterTriggerEvents { get; set; } = new List<EventDefinition>();

        /// <summary>
        /// お断り対象のクラスのリスト
        /// </summary>
        public List<Type> UnRegisterTriggerEventTypes { get; set; } = new List<Type>();

        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public Window MainWindow { get; set; }

        /// <summary>
        /// メインフレーム
        /// </summary>
        public Frame MainFrame { get; set; }

        /// <summary>
        /// アプリケーション
        /// </summary>
        public Object App { get; set; }

        /// <summary>
        /// ウィンドウの状態
        /// </summary>
        public WindowStatus Status { get; set; }

        /// <summary>
        /// ページリスト
        /// </summary>
        public List<Page> Pages { get; set; }

        /// <summary>
        /// ナビゲートされたページ
        /// </summary>
        public Page NavigatedPage { get; set; }

        /// <summary>
        /// 通知インターフェース
        /// </summary>
        public INotificator Notificator { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="restoredAction"></param>
        /// <param name="id"></param>
        public WindowManager(Action<FrameworkElement> restoredAction, string id = "") : this(id)
        {
            // The chained constructor runs first, so the manager is already registered and holds
            // its default triggers before the restore action is replaced.
            this.History.RestoredAction = restoredAction;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ウィンドウマネージャーのId</param>
        public WindowManager(string id = "")
        {
            // Default trigger: SourceUpdated on any Control, with no throttle.
            this.AddRegistryTriggerEvents(typeof(Control), "SourceUpdated", null);
            // ContentControl is added to the exclusion list handed to
            // EventUtility.AddFirstAssignableEvent.
            this.UnRegisterTriggerEventTypes.Add(typeof(ContentControl));
            this.Id = id;
            // The indexer replaces any existing manager with the same Id instead of throwing.
            WindowManagers[this.Id] = this;
        }

        public void AddRegistryTriggerEvents(Type targetType, string eventName, int? dueMilliseconds = null)
        {
            // Inserting at index 0 keeps the newest definition at the front of the list.
            this.RegisterTriggerEvents.Insert(0, new EventDefinition
            {
                TargetType = targetType
                ,
                EventName = eventName
                ,
                ThrottleDueMilliseconds = dueMilliseconds
                ,
                ExecuteAction = (object sender, object args) => {
                    var routedEventArgs = args as RoutedEventArgs;
                    if (routedEventArgs != null)
                    {
                        // Only an unhandled routed event is recorded. Marking it handled stops
                        // later handlers that skip handled events from recording the same bubbling
                        // event again.
                        if (!routedEventArgs.Handled)
                        {
                            routedEventArgs.Handled = true;
                            this.History.Register(sender);
                        }
                    }
                    else
                    {
                        // Non-routed arguments are always recorded.
                        this.History.Register(sender);
                    }
                }
            });
        }

        /// <summary>
        /// 編集履歴のやり直し（リドゥ）
        /// </summary>
        public List<HistoryContainer> Redo()
        {
            // Returns the entries the history manager gives back for the redo.
            return this.History.RedoTransaction();
        }

        /// <summary>
        /// 編集履歴の元に戻す（アンドゥ）
        /// </summary>
        public List<HistoryContainer> Undo()
        {
            return this.History.UndoTransaction();
        }


        /// <summary>
        /// 編集履歴へ登録
        /// </summary>
        /// <param name="controlOrDataContext">GUI部品</param>
        public void Register(object controlOrDataContext)
        {
            this.History.Register(controlOrDataContext);
        }

        /// <summary>
        /// オブジェクトを編集履歴へ登録
        /// </summary>
        /// <param name="page">Page</param>
        public void Register(Page page, bool isStartWatch = true)
        {
            // A null page is ignored.
            if (page == null) return;
            WPFUtility.OperateLogicalChildren(page, (DependencyObject target) =>
             {
                 var frameworkElem = target as FrameworkElement;
                 if (frameworkElem != null && frameworkElem.DataContext != null)
                 {
                     // A DataContext shared by reference with the logical parent is skipped. For
                     // example, a Grid and its button both bound to X register X only once,
                     // through the Grid.
                     var parent = frameworkElem.Parent as FrameworkElement;
                     //親が空でなく、親とデータコンテキストが等しい場合、登録しない
                     //GridにあるボタンやR切検索チェックボックスなどのFrameworkElementがGridと同じデータコンテキストを持っている場合
                     //登録対象から除外するようにする。
                     if (parent == null || frameworkElem.DataContext != parent.DataContext)
                     {
                         // The data context is registered rather than the element, so the entry
                         // has no FrameworkElement.
                         this.History.Register(frameworkElem.DataContext);
                     }
                 }

                 // Passing false records the initial snapshots without attaching any trigger
                 // events.
                 if (isStartWatch)
                 {
                     //編集履歴への仕掛を開始する
                     EventUtility.AddFirstAssignableEvent(frameworkElem, this.RegisterTriggerEvents, this.UnRegisterTriggerEventTypes);
                 }
             });
        }

        /// <summary>
        /// 通知依頼
        /// </summary>
        /// <param name="notification"></param>
        public void Notify(Notification notification)
        {
            // Does nothing when no notificator is set.
            this.Notificator?.Notify(notification);
        }
    }
}
