/*
 * Keeps one current HistoryContainer per key and moves displaced ones between an undo and a redo
 * stack. Registering a new container for a known key pushes the old current onto UndoBuffer and
 * clears RedoBuffer; a key seen for the first time just becomes current. Undo pops UndoBuffer,
 * pushes the key's current onto RedoBuffer and makes the popped one current, Redo mirrors it, and
 * the transaction variants repeat while the next entry shares its Transaction. IsRestoreing, set
 * during each pop, makes Register ignore changes raised by handlers meanwhile.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Transactions;

namespace AlriDex.Common
{
    /// <summary>
    /// 履歴管理クラス
    /// 操作によって発生する主に保存、Undo、Redoの履歴を管理します
    /// 閉じるタイミング等、履歴内容をクリアする場合はClearHistory()を呼んでください
    /// </summary>
    public class HistoryManager
    {

        #region 変数

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region プロパティ
        /// <summary>
        /// Undo履歴の制限数
        /// </summary>
        public int UndoLimit { get; set; } = 1000;

        /// <summary>
        /// 一度に保存できる履歴の数
        /// </summary>
        public int BufferCapacity { get; set; } = 1000;

        /// <summary>
        /// Undo用バッファ
        /// </summary>
        public ConcurrentStack<HistoryContainer> UndoBuffer { get; set; } = new ConcurrentStack<HistoryContainer>();

        /// <summary>
        /// Redo用バッファ
        /// </summary>
        public ConcurrentStack<HistoryContainer> RedoBuffer { get; set; } = new ConcurrentStack<HistoryContainer>();

        /// <summary>
        /// 現在処理中の内容
        /// </summary>
        public ConcurrentDictionary<object, HistoryContainer> CurrentHistories { get; set; } = new ConcurrentDictionary<object, HistoryContainer>();

        /// <summary>
        /// バッファーへ追加中のアクセス制御用オブジェクト
        /// </summary>
        protected object SyncObj { get; set; } = new object();

        #endregion

        #region 外部制御用プロパティ

        /// <summary>
        /// Register登録を抑制するかどうか
        /// </summary>
        public bool IsSuspendedRegister
        {
            get;
            set;
        }

        /// <summary>
        /// 登録時に履歴がバッファへ追加された時に発生
        /// </summary>
        public event EventHandler<HistoryEventArgs> AddedUndo;

        /// <summary>
        /// 復元時に履歴がバッファへ追加された時に発生
        /// </summary>
        public event EventHandler<HistoryEventArgs> AddedRedo;

        #endregion

        #region 状態監視

        /// <summary>
        /// 履歴の登録状態を取得
        /// </summary>
        public bool CanRegister
        {
            // Register also needs this true; it is false during a pop and whenever the caller sets
            // IsSuspendedRegister.
            get { return !IsRestoreing && !IsSuspendedRegister; }
        }

        /// <summary>
        /// アンドゥ・リドゥ処理中かどうか
        /// </summary>
        public bool IsExecutingUndoOrRedo
        {
            get
            {
                //復元処理時かどうか
                return this.IsRestoreing;
            }
        }


        /// <summary>
        /// Undo可能か
        /// </summary>
        public bool CanUndo
        {
            get { return UndoBuffer.Count != 0; }

        }

        /// <summary>
        /// Redo可能か
        /// </summary>
        public bool CanRedo
        {
            get { return RedoBuffer.Count != 0; }
        }

        /// <summary>
        /// 履歴のカレント情報を更新中かどうかを取得
        /// </summary>
        /// <value>履歴のカレント情報を更新中かどうか</value>
        public bool IsUpdateHistories
        {
            get;
            set;
        }

        /// <summary>
        /// 画面情報を回復中かどうか
        /// このときに履歴はカレントからバッファのアップデートが行われる
        /// </summary>
        protected bool IsRestoreing
        {
            get;
            set;
        }

        /// <summary>
        /// 更新された時のカレント履歴のイベント
        /// </summary>
        public event EventHandler<HistoryEventArgs> UpdatedCurrentHistories;

        #endregion

        #region メソッド


        #region バッファ操作

        /// <summary>
        /// 履歴をクリア
        /// </summary>
        public virtual void ClearHistory()
        {
            // Clearing under SyncObj keeps a concurrent Register or pop from seeing one stack
            // cleared and the others not; no events are raised.
            lock (SyncObj)
            {
                CurrentHistories.Clear();
                UndoBuffer.Clear();
                RedoBuffer.Clear();
            }
        }

        #endregion

        #region Undo

        /// <summary>
        /// １つ前の状態へ戻す
        /// </summary>
        public virtual HistoryContainer Undo()
        {
            return PopAndUpdateCurrentHistories(UndoBuffer, RedoBuffer);
        }

        /// <summary>
        /// トランザクションでひとまとまりの処理を１つ前の状態へ戻す
        /// </summary>
        public virtual List<HistoryContainer> UndoTransaction()
        {
            // Returns every popped container, newest first; the list may start with null when
            // nothing could be undone.
            return PopAndUpdateCurrentHistoriesTransaction(UndoBuffer, RedoBuffer);
        }
        #endregion

        #region Redo

        /// <summary>
        /// １つ先の状態へ進める
        /// </summary>
        public virtual HistoryContainer Redo()
        {
            return PopAndUpdateCurrentHistories(RedoBuffer, UndoBuffer);
        }

        /// <summary>
        /// トランザクションでひとまとまりの処理を１つ先の状態へ戻す
        /// </summary>
        public virtual List<HistoryContainer> RedoTransaction()
        {
            return PopAndUpdateCurrentHistoriesTransaction(RedoBuffer, UndoBuffer);
        }
        #endregion

        #region 登録

        /// <summary>
        /// 登録
        /// </summary>
        public virtual void Register(HistoryContainer latest)
        {
            if (latest == null)
                return;

            if (!this.CanRegister)
                return;

            lock (SyncObj)
            {
                if (IsRestoreing) return;

                try
                {
                    HistoryContainer currentHC = null;

                    // Example for key K: registering A1 only makes it current; registering A2 then
                    // pushes A1 onto UndoBuffer, makes A2 current and clears RedoBuffer.
                    if (CurrentHistories.TryGetValue(latest.Key, out currentHC))
                    {
                        // Reference equality: registering the instance that is already current
                        // changes nothing.
                        if (currentHC == latest) return;

                        IsUpdateHistories = true;

                        PushAndUpdateCurrentHistories(UndoBuffer, currentHC, latest);
                        RedoBuffer.Clear();
                    }
                    else
                        UpdateCurrentHistories(latest);
                }
                catch (Exception ex)
                {
                    // Failures go to ExceptionUtility.ProcessException with this message and are
                    // not rethrown here.
                    ExceptionUtility.ProcessException(ex, "登録に失敗しました。");
                }
                finally
                {
                    // finally also runs after the early return above, so the flag never stays set.
                    IsUpdateHistories = false;
                }
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected virtual void UpdateCurrentHistories(HistoryContainer latest)
        {
            // The entry for the key is replaced, not merged; PushedBuffer in the event is null
            // because nothing was pushed.
            CurrentHistories[latest?.Key] = latest;

            UpdatedCurrentHistories?.Invoke(this, new HistoryEventArgs(this, null, latest));
        }

        #endregion


        #region バッファーの操作

        /// <summary>
        /// 履歴を取得し、カレント指定バッファーは復元した値を設定する
        /// </summary>
        protected virtual HistoryContainer PopAndUpdateCurrentHistories(ConcurrentStack<HistoryContainer> source, ConcurrentStack<HistoryContainer> target)
        {
            // An empty stack returns null before the lock, leaving the flag, the current map and
            // events untouched.
            if (source == null || source.Count == 0)
                return null;

            try
            {
                lock (SyncObj)
                {
                    // Set inside the lock so Register, which checks it, ignores changes made by
                    // handlers of AddedRedo or UpdatedCurrentHistories during this pop.
                    IsRestoreing = true;

                    HistoryContainer hc;
                    if (source.TryPop(out hc))
                    {
                        // The key's current entry is displaced onto target and the popped one
                        // becomes current; with no entry for the key the indexer throws and null
                        // is returned.
                        PushAndUpdateCurrentHistories(target, CurrentHistories[hc.Key], hc, true);
                    }

                    // hc is null when another thread emptied the stack after the Count check.
                    return hc;
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.ProcessException(ex, "復元に失敗しました。");
            }
            finally
            {
                IsRestoreing = false;
                logger.DebugFormat("UndoBuffer.Count {0}, RedoBuffer.Count {1}, currentHistories.Count() {2}", UndoBuffer.Count, RedoBuffer.Count, CurrentHistories.Count());
            }
            return null;
        }

        /// <summary>
        /// 同一トランザクションの履歴を取得し、カレント指定バッファーは復元した値を設定する
        /// </summary>
        protected virtual List<HistoryContainer> PopAndUpdateCurrentHistoriesTransaction(ConcurrentStack<HistoryContainer> source, ConcurrentStack<HistoryContainer> target)
        {
            var l = new List<HistoryContainer>();
            if (source == null)
                return l;

            try
            {
                // 現在の履歴を戻す
                var hc = PopAndUpdateCurrentHistories(source, target);
                // The first result is added even when null, so an empty source gives a one-element
                // list holding null.
                l.Add(hc);

                if (hc == null || hc.Transaction == null)
                    return l;

                // 同一トランザクションのものを戻す
                HistoryContainer currentHistoryContainer = null;
                // Stops at the first entry with another Transaction. Example with UndoBuffer
                // top-down [x(T1), y(T1), z(T2)]: x and y are undone, z stays.
                while (source.TryPeek(out currentHistoryContainer) && currentHistoryContainer.Transaction == hc.Transaction)
                {
                    l.Add(PopAndUpdateCurrentHistories(source, target));
                }
            }
            catch (Exception ex)
            {
                // Errors are only passed to DebugException; the containers undone so far are still
                // returned.
                ExceptionUtility.DebugException(ex);
            }
            return l;
        }

        /// <summary>
        /// 独自の履歴バッファにプッシュし、カレントの履歴情報を更新する
        /// </summary>
        protected virtual void PushAndUpdateCurrentHistories(ConcurrentStack<HistoryContainer> buffer, HistoryContainer pushHC, HistoryContainer nextCurrentHC, bool isRestore = false)
        {
            if (buffer != null
                &&
                pushHC != null
                &&
                nextCurrentHC != null)
            {
                // A container with CanAddBuffer false is not stacked, yet the next one still
                // becomes current below, so it cannot be returned to.
                if (pushHC.CanAddBuffer)
                {
                    // Tagging the displaced container with the incoming one's Transaction lets
                    // UndoTransaction and RedoTransaction group entries that were stacked
                    // together.
                    pushHC.Transaction = nextCurrentHC.Transaction;

                    buffer.Push(pushHC);

                    // isRestore is true for both Undo and Redo, so AddedRedo follows every push
                    // made while restoring and AddedUndo only pushes made by Register.
                    if (isRestore)
                        AddedRedo?.Invoke(this, new HistoryEventArgs(this, pushHC, nextCurrentHC));
                    else
                        AddedUndo?.Invoke(this, new HistoryEventArgs(this, pushHC, nextCurrentHC));

                    // Enumerating a ConcurrentStack starts at the top, so Take keeps the newest
                    // UndoLimit entries and Reverse lets PushRange rebuild them in order; capacity
                    // 5, limit 3 and six entries keep the newest three.
                    if (buffer.Count > BufferCapacity)
                    {
                        var kept = buffer.Take(UndoLimit).Reverse<HistoryContainer>().ToArray();
                        buffer.Clear();
                        if (kept.Length > 0)
                            buffer.PushRange(kept);
                    }
                }
            }
            // Runs even when the push above was skipped, so the current entry is replaced either
            // way.
            UpdateCurrentHistories(nextCurrentHC);
        }

        #endregion

        #endregion
    }
}
