/*
 * Undo/redo history for WPF data contexts, built on HistoryManager. Register turns an element or a
 * bare data context into a JavaScriptSerializer JSON snapshot and passes it to the base as a
 * FrameworkElementHistoryContainr. On undo or redo, the base calls PushAndUpdateCurrentHistories.
 * When asked to restore, that method rebuilds an object from the target snapshot, applies it to
 * the live data context, and runs the restore callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.Web.Script.Serialization;
using System.Windows;
using AlriDex.Common;

namespace AlriDex.WPF
{
    /// <summary>
    /// FrameworkElement要素の編集履歴を管理するクラス
    /// </summary>
    public class FrameworkElementHistoryManager : HistoryManager
    {

        /// <summary>
        /// Manager-wide callback run after every restore, before the entry's own callback;
        /// WindowManager can replace it through its constructor.
        /// </summary>
        public Action<FrameworkElement> RestoredAction { get; set; } = WPFUtility.ReBindDataContext;

        /// <summary>
        /// 編集履歴へ登録
        /// </summary>
        /// <param name="frameworkElementOrDataContext">GUI部品</param>
        public void Register(object frameworkElementOrDataContext) {
            // Nothing is recorded while the base's CanRegister is false.
            if (!CanRegister) return;

            var frameworkElement = frameworkElementOrDataContext as FrameworkElement;
            // A non-element argument is treated as the data context itself; an element contributes
            // its DataContext.
            var dataContext = frameworkElement == null ? frameworkElementOrDataContext : frameworkElement.DataContext;
            // Elements without a data context, and null arguments, are ignored.
            if (dataContext == null) return;
            var ser = new JavaScriptSerializer();
            var valueJson = ser.Serialize(dataContext);
            // The element is null when a bare data context was passed, so that entry's
            // CanAddBuffer is false. No per-entry restore action is given.
            var c = new FrameworkElementHistoryContainr(dataContext, valueJson, frameworkElement);
            base.Register(c);
        }

        /// <summary>
        /// 編集履歴へ登録
        /// </summary>
        /// <param name="frameworkElementOrDataContext">GUI部品</param>
        public void Register(FrameworkElement frameworkElementOrDataContext)
        {
            if (!CanRegister) return;

            var frameworkElement = frameworkElementOrDataContext;
            // A null element yields a null context, so the next line returns.
            var dataContext = frameworkElement == null ? frameworkElementOrDataContext : frameworkElement.DataContext;
            if (dataContext == null) return;
            var ser = new JavaScriptSerializer();
            var valueJson = ser.Serialize(dataContext);
            var c = new FrameworkElementHistoryContainr(dataContext, valueJson, frameworkElement);
            base.Register(c);
        }

        /// <summary>
        /// 編集履歴へ登録(undo／redo版)
        /// </summary>
        /// <param name="buffer">編集履歴</param>
        /// <param name="pushHC">PUSHする対象編集履歴</param>
        /// <param name="nextCurrentHC">次のカレントインデックスの編集履歴</param>
        /// <param name="isRestore">再度、データを設定しなおし必要があるか。true：する、false：しない</param>
        protected override void PushAndUpdateCurrentHistories(
            ConcurrentStack<HistoryContainer> buffer,
            HistoryContainer pushHC,
            HistoryContainer nextCurrentHC,
            bool isRestore = false
        )
        {
            var pf = pushHC as FrameworkElementHistoryContainr;
            var cu = nextCurrentHC as FrameworkElementHistoryContainr;
            var ser = new JavaScriptSerializer();
            // The pushed entry takes over the current entry's element, so both point at the same
            // live control.
            pf.FrameworkElement = cu.FrameworkElement;
            
            if (isRestore)
            {
                //GUI部品のバインド情報の値に戻す
                var currentContext = ser.Deserialize(cu.ValueJson, cu.FrameworkElement.DataContext.GetType());
                ReflectionUtility.OverrideDifferentValueProperty(currentContext, cu.FrameworkElement.DataContext);
                this.RestoredAction?.Invoke(cu.FrameworkElement);
                cu.RestoredAction?.Invoke(cu.FrameworkElement);
            }

            // The pushed snapshot and the live context go to a diagnostic helper, formatted as
            // right-aligned ten-character columns.
            var pushContext = ser.Deserialize(pf.ValueJson, cu.FrameworkElement.DataContext.GetType());
            DevelopmentUtility.GetDifferentValuePropertyInfo(pushContext, cu.FrameworkElement.DataContext, "{0,10}:{1,10} - {2,10}\r\n");

            // The base stack and index update runs only after the restore above.
            base.PushAndUpdateCurrentHistories(buffer, pushHC, nextCurrentHC, isRestore);
        }
    }
}
