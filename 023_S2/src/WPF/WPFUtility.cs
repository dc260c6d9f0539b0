/*
 * Static WPF helpers for common UI chores, plus a flags enum for window state. It walks the
 * logical tree to run actions, measure depth, find the enclosing UserControl or attach event
 * definitions to every Control under a Page. It reassigns DataContext and, for selectors using
 * SelectedValuePath, sets SelectedValue again from the bound item. It turns a window into a popup
 * that closes when it loses activation and sits under an element's bottom-left corner. It also
 * makes a ComboBox read-only and pumps the dispatcher queue.
 */
using AlriDex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace AlriDex.WPF {
    public static class WPFUtility {
        /// <summary>
        /// タグ論理構造を再帰で辿る
        /// </summary>
        /// <param name="target"></param>
        /// <param name="action"></param>
        public static void OperateLogicalChildren(DependencyObject target, Action<DependencyObject> action) {
            // このタグに何かアクションを起こせ
            action?.Invoke(target);
            // 再帰でそのタグにぶら下がるタグを辿る
            LogicalTreeHelper.GetChildren(target).OfType<DependencyObject>().ToList()
                .ForEach(child => OperateLogicalChildren(child, action));
            return;
        }

        /// <summary>
        /// タグ構造に何段ぶら下がっているか。
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static int GetDepthInLogicalTree(DependencyObject target) {
            // The count starts at the parent, so a root element gives 0 and a direct child of the
            // root gives 1.
            var parent = LogicalTreeHelper.GetParent(target);
            var counter = 0;
            while (parent != null) {
                counter++;
                parent = LogicalTreeHelper.GetParent(parent);
            }
            return counter;
        }

        /// <summary>
        /// DataContextをリバインドする。
        /// UIのどこかにデータ授受元となるオブジェクトの参照の変更が起こり、誰からの参照でもなくなると、
        /// 再構築が必要。そういうときはこれで再構築する。
        /// </summary>
        /// <param name="target"></param>
        public static void ReBindDataContext(FrameworkElement target) {
            if (target == null) return;
            var context = target.DataContext;
            // Clearing to null first makes the next assignment a real change. Assigning the same
            // object again would not update bindings.
            target.DataContext = null;
            BindDataContext(target, context);
        }

        /// <summary>
        /// DataContextをリバインドする。
        /// UIのどこかにデータ授受元となるオブジェクトの参照の変更が起こり、誰からの参照でもなくなると、
        /// 再構築が必要。そういうときはこれで再構築する。
        /// </summary>
        /// <param name="target"></param>
        /// <param name="dataContext"></param>
        public static void BindDataContext(FrameworkElement target, object dataContext) {
            if (target == null) return;

            target.DataContext = dataContext;
            var selector = target as Selector;
            // Selectors without a SelectedValuePath, and non-selector elements, only get the
            // DataContext assignment.
            if (selector == null || string.IsNullOrWhiteSpace(selector.SelectedValuePath)) return;

            // SelectedValueはSelectedItemがオブジェクトであれば自動的にバインドを張る。
            var itemsSourceBinding = BindingOperations.GetBinding(selector, ComboBox.ItemsSourceProperty);
            var selectedItemBinding = BindingOperations.GetBinding(selector, Selector.SelectedItemProperty);

            // SelectedValuePath で SelectedValue を指定している場合
            if (selectedItemBinding != null && selectedItemBinding.Path != null) {
                // The SelectedItem binding path is resolved against the selector's new DataContext
                // to get the item. SelectedValue is then read from that item through
                // SelectedValuePath. This block is outside the try, so its exceptions reach the
                // caller.
                var itemSource = selector.DataContext.GetHierarchicalPropertyValue(selectedItemBinding.Path.Path);
                selector.SelectedValue = ReflectionUtility.GetHierarchicalPropertyValue(itemSource, selector.SelectedValuePath);
            }

            try {
                var selectedValuePathBinding = BindingOperations.GetBinding(selector, Selector.SelectedValuePathProperty);
                // Only when SelectedValuePath is itself bound is the value read straight from
                // dataContext. Any failure here is logged and swallowed.
                if (selectedValuePathBinding != null && selectedValuePathBinding.Path != null) {
                    // SelectedValue にオブジェクトをかぶせ、SelectedValuePath に SelectedValue との紐付けで加えて
                    // Valueメンバを指定している場合。
                    selector.SelectedValue = dataContext.GetHierarchicalPropertyValue(selector.SelectedValuePath);
                }
            } catch (Exception ex) {
                ExceptionUtility.DebugException(ex, "■■■Exception Information■■■" + Environment.NewLine);
            }

        }

        /// <summary>
        /// 親親親~コントロールを探して取得する。ユーザーコントロールが無ければnullを返す。
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static UserControl GetParentUserControl(Control target) {
            // The search starts at the target's parent, so the target is never returned even if it
            // is a UserControl. It follows FrameworkElement.Parent upward and stops with null at
            // the root or at any non-FrameworkElement.
            DependencyObject parent = target;
            while (parent != null) {
                parent = (parent as FrameworkElement)?.Parent;
                if (parent is UserControl) {
                    return (UserControl)parent;
                }
            }
            return null;
        }

        public static List<T> FindChildren<T>(FrameworkElement target) {
            // Candidates are the FrameworkElements that TreeHelper returns, filtered to those that
            // are also T.
            return TreeHelper.FindChildren<FrameworkElement>(target).OfType<T>().ToList();
        }
        public static List<T> FindChildren<T>(FrameworkElement target, string name) {
            // Elements are matched on an exact, case-sensitive Name.
            return FindChildren<T>(target).OfType<FrameworkElement>().Where(f => f.Name == name).OfType<T>().ToList();
        }
        public static T FindChild<T>(FrameworkElement target, string name) {
            // Returns the first match, or default(T) (null for reference types) when none match.
            return FindChildren<T>(target, name).FirstOrDefault();
        }
        /// <summary>
        /// 汎用的なコントロールに対して、初めに見つけた実装可能なイベントを勝手に登録する。
        /// </summary>
        /// <param name="page"></param>
        /// <param name="definitions"></param>
        public static void AddFirstAssignableEventForControls(Page page, List<EventDefinition> definitions, List<Type> ignoreTypes = null) {
            // Page derives from FrameworkElement and not Control, so the page itself is skipped.
            // Only descendant Controls receive events.
            OperateLogicalChildren(page, (target) => {
                var con = (target as Control);
                if (con != null) con.AddFirstAssignableEvent(definitions, ignoreTypes);
            });
        }

        /// <summary>
        /// 汎用的なコントロールに対して、実装できる全てのイベントを勝手に登録する。
        /// </summary>
        /// <param name="page"></param>
        /// <param name="definitions"></param>
        public static void AddAllAssignableEventForControls(this Page page, List<EventDefinition> definitions) {
            OperateLogicalChildren(page, (target) => {
                var con = (target as Control);
                if (con != null) con.AddAllAssignableEvent(definitions);
            });
        }

        /// <summary>
        /// コントロールをクリックしたときにfindWindow、本Windowがよくわからないときには親Window のクローズイベントを追加する。
        /// findWindowはアクティブウィンドウ以外のViewが前に来たときにウインドウを閉じるために使用する。
        /// clickControlはだいたいのViewに備えてあるので、不要。
        /// </summary>
        /// <param name="clickElement">本ウィンドウにこの要素をくっつけることが多い</param>
        /// <param name="closeWindow">本ウィンドウにこれをくっつけたい場合は、これの差し込みイベントが出ます。</param>
        public static void AddAutoCloseEvent(UIElement clickElement, Window closeWindow, UIElement viewBaseElement = null) {
            // A null viewBaseElement resolves to (0,0), the top-left of the primary screen.
            AddAutoCloseEvent(clickElement, closeWindow, GetLeftUnderPoint(viewBaseElement));
        }

        /// <summary>
        /// コントロールをクリックしたときにfindWindow、本Windowがよくわからないときには親Window のクローズイベントを追加する。
        /// findWindowはアクティブウィンドウ以外のViewが前に来たときにウインドウを閉じるために使用する。
        /// clickControlはだいたいのViewに備えてあるので、不要。
        /// </summary>
        /// <param name="clickElement">本ウィンドウにこの要素をくっつけることが多い</param>
        /// <param name="closeWindow">本ウィンドウにこれをくっつけたい場合は、これの差し込みイベントが出ます。</param>
        public static void AddAutoCloseEvent(UIElement clickElement, Window closeWindow, Point viewBasePoint) {
            // Nothing is wired when either window argument is null.
            if (clickElement == null || closeWindow == null) return;

            // The arrow cursor is forced only when the click element is a Window. The Closing
            // handler below restores it.
            var clickWindow = (clickElement as Window);
            if (clickWindow != null) {
                clickWindow.Cursor = Cursors.Arrow;
                clickWindow.ForceCursor = true;
            }

            // Closing on Deactivated makes closeWindow act like a popup: clicking another window
            // dismisses it. Exceptions from Close are ignored.
            closeWindow.Deactivated += (sender, e) => {
                if (closeWindow == null) return;
                try { closeWindow.Close(); } catch (Exception) { }
            };
            closeWindow.Closing += (sender, e) => {
                if (clickWindow != null) {
                    clickWindow.Cursor = null;
                    clickWindow.ForceCursor = false;
                    // Focus goes back to the originating window so input continues there after the
                    // popup closes.
                    clickWindow.Focus();
                }
            };

            try {
                // Left and Top take device-independent units, which is what GetLeftUnderPoint
                // returns.
                closeWindow.Left = viewBasePoint.X;
                closeWindow.Top = viewBasePoint.Y;
            } catch (Exception ex) {
                ExceptionUtility.DebugException(ex, "■■■Exception Information■■■" + Environment.NewLine);
            }
        }

        /// <summary>
        /// 左下に追加する断片ウィンドウ用にポイントをx:0、y:下、で取得する。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Point GetLeftUnderPoint(UIElement element) {
            if (element == null) {
                return new Point(0, 0);
            }
            try {
                // PointToScreen returns device pixels, so the height is scaled to device units
                // before it is added. The sum is then converted back. At 150% scaling, a
                // 40-unit-high element whose top-left is at device (300,600) gives (300,660),
                // which becomes (200,440).
                var leftUnderPoint = element.PointToScreen(new Point(0, 0));
                var monitorsHeightUnderPoint = PresentationSource.FromVisual(element).CompositionTarget.TransformToDevice.Transform(new Point(0, element.RenderSize.Height));
                leftUnderPoint.Y += monitorsHeightUnderPoint.Y;
                return PresentationSource.FromVisual(element).CompositionTarget.TransformFromDevice.Transform(leftUnderPoint);
            } catch (Exception ex) {
                ExceptionUtility.DebugException(ex, "■■■Exception Information■■■" + Environment.NewLine);
                return new Point(0, 0);
            }
        }

        public static void SetReadOnly(ComboBox target, bool isReadOnly) {
            if (target == null) return;
            target.IsReadOnly = isReadOnly;
            target.IsHitTestVisible = !isReadOnly;//just setting isEnabled does not effect "greying out".
            target.IsTabStop = !isReadOnly;//tab should continue to field above or below
        }

        /// <summary>
        /// Applicationのイベントをここで発火させます。
        /// たいていのUIスレッドはメソッド実行中に画面更新を止めているため、溜めているイベントを吸い出す必要があります。
        /// </summary>
        public static void DoEvents() {
            // The callback is queued at Background priority, below input and rendering. PushFrame
            // therefore runs a nested loop that handles pending higher-priority work first, then
            // the callback clears Continue and the loop ends. It uses the calling thread's
            // dispatcher.
            var frame = new DispatcherFrame();
            var func = new DispatcherOperationCallback((obj) => {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            });
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, func, frame);
            Dispatcher.PushFrame(frame);
        }
    }

    /// <summary>
    /// None is 1, not 0, so it is an ordinary bit that can be combined like the others, and 0 has
    /// no name. For example, Processing | Loaded is 264 and prints "Processing, Loaded".
    /// </summary>
    [Flags]//[Flags]のアトリビュートを付加するとToString()したときに値が文字列になって出てくる。
    public enum WindowStatus {
        None = 1,                 //何もしてない
        Initializing = 2,         //初期化処理
        FileLoading = 4,          //ファイル読み込み中
        Processing = 8,           //実行中（実行中はメニューの操作に制限が加わる）
        Desposeing = 16,           //終了処理中(Cloase時に加わる)
        HistoryCreating = 32,       //履歴スタックを下のプログラムから参照している間
        HistoryRestoring = 64,       //履歴スタックをundo処理から参照している間
        NowLoading = 128,           //画面の読み込み中
        Loaded = 256,               //画面の読み込み完了
    }
}
