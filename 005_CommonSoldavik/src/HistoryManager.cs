/*
 * Keeps per-key undo and redo history: each key maps to a current HistoryContainer, and earlier
 * states wait on two concurrent stacks. Register moves the previous current entry for a key onto
 * the undo stack and clears redo. Undo and Redo pop from one stack, push the key's current entry
 * onto the other, and make the popped entry current. The transaction variants repeat that while
 * the next entry shares the same Transaction. SyncObj guards every change, and IsRestoreing blocks
 * registration while a restore runs, including handlers of the raised events.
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
    /// History管理。
    /// </summary>
    public class HistoryManager 
    {
        #region Fields

        /// <summary>
        /// ロガー。
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Events

        /// <summary>
        /// 履歴追加（Undo）を通知する。
        /// </summary>
        public event EventHandler<HistoryEventArgs> AddedUndo;
        /// <summary>
        /// 履歴追加（Redo）を通知する。
        /// </summary>
        public event EventHandler<HistoryEventArgs> AddedRedo;
        /// <summary>
        /// 現在履歴の更新を通知する。
        /// </summary>
        public event EventHandler<HistoryEventArgs> UpdatedCurrentHistories;
        #endregion

        #region Properties

        /// <summary>
        /// 履歴の上限件数
        /// </summary>
        public int UndoLimit { get; set; } = 1000;

        /// <summary>
        /// バッファーの容量
        /// </summary>
        public int BufferCapacity { get; set; } = 1000;

        /// <summary>
        /// 履歴を登録抑止する。
        /// </summary>
        public bool IsSuspendedRegister { get; set; }

        /// <summary>
        /// 履歴を登録可能。
        /// </summary>
        public bool CanRegister => !this.IsRestoreing && !this.IsSuspendedRegister;

        /// <summary>
        /// 履歴処理中か
        /// </summary>
        public bool IsExecutingUndoOrRedo => this.IsRestoreing;

        /// <summary>
        /// 実行元を戻せる
        /// </summary>
        public bool CanUndo => this.UndoBuffer.Count > 0;

        /// <summary>
        /// 実行元をやり直せる
        /// </summary>
        public bool CanRedo => this.RedoBuffer.Count > 0;

        /// <summary>
        /// Undo用バッファ
        /// </summary>
        public ConcurrentStack<HistoryContainer> UndoBuffer { get; set; } = new ConcurrentStack<HistoryContainer>();

        /// <summary>
        /// Redo用バッファ
        /// </summary>
        public ConcurrentStack<HistoryContainer> RedoBuffer { get; set; } = new ConcurrentStack<HistoryContainer>();
        /// <summary>
        /// 現在履歴
        /// </summary>
        public ConcurrentDictionary<object, HistoryContainer> CurrentHistories { get; set; } = new ConcurrentDictionary<object, HistoryContainer>();
        /// <summary>
        /// 現在履歴を更新中か
        /// </summary>
        public bool IsUpdateHistories { get; set; }

        /// <summary>
        /// 同期用オブジェクト。
        /// </summary>
        protected object SyncObj { get; set; } = new object();

        /// <summary>
        /// 復元で動作中か
        /// </summary>
        protected bool IsRestoreing { get; set; }

        #endregion

        #region Constructors & Destructors

        /// <summary>
        /// 既定のコンストラクタ。
        /// </summary>
        public HistoryManager()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Undo及びRedo用バッファをクリアし、現在履歴の参照を破棄する。
        /// </summary>
        public virtual void ClearHistory()
        {
            // Clears all three stores under the same lock as Register and restore, so neither sees
            // a half-cleared state.
            lock (this.SyncObj)
            {
                this.CurrentHistories.Clear();
                this.UndoBuffer.Clear();
                this.RedoBuffer.Clear();
            }
        }

        /// <summary>
        /// 編集前の状態を現在の状態に復元後、バッファから一つの状態削除し、削除した状態を返す。
        /// </summary>
        public virtual HistoryContainer Undo()
        {
            // Pops from undo and pushes the replaced current entry onto redo, so a later Redo can
            // reapply it.
            return this.PopAndUpdateCurrentHistories(this.UndoBuffer, this.RedoBuffer);
        }

        /// <summary>
        /// 編集前の状態を現在の状態に復元後、バッファから一つの状態削除し、削除した状態を返す。
        /// </summary>
        public virtual List<HistoryContainer> UndoTransaction()
        {
            // Unlike Undo, this returns a list that holds the first popped entry even when it is
            // null, so an empty undo stack gives a one-element list.
            return this.PopAndUpdateCurrentHistoriesTransaction(this.UndoBuffer, this.RedoBuffer);
        }

        /// <summary>
        /// 編集中の状態に復元後、バッファから一つの状態削除し、削除した状態を返す。
        /// </summary>
        public virtual HistoryContainer Redo()
        {
            // Same helper as Undo with the stacks swapped: redo is the source and the displaced
            // current entry goes back onto undo.
            return this.PopAndUpdateCurrentHistories(this.RedoBuffer, this.UndoBuffer);
        }

        /// <summary>
        /// 編集中の状態に復元後、バッファから一つの状態削除し、削除した状態を返す。
        /// </summary>
        public virtual List<HistoryContainer> RedoTransaction()
        {
            return this.PopAndUpdateCurrentHistoriesTransaction(this.RedoBuffer, this.UndoBuffer);
        }

        /// <summary>
        /// 新たなオブジェクトを登録（記憶）する。
        /// </summary>
        /// <param name="latest">編集後のオブジェクト</param>
        public virtual void Register(HistoryContainer latest)
        {
             // This first check runs without the lock, and the lock is re-entrant, so IsRestoreing
             // is checked again inside it.
             if (latest == null || !this.CanRegister)
            {
                return;
            }

            lock (this.SyncObj)
            {
                // A handler of AddedRedo or AddedUndo runs on the restoring thread inside this
                // lock, and this check is what discards its registration.
                if (this.IsRestoreing)
                {
                    return;
                }

                try
                {
                    // 前回編集時と参照が変わっているか。
                    HistoryContainer current = null;
                    // Example: registering A for key k makes A current with no undo entry;
                    // registering B then pushes A to undo and makes B current.
                    if (this.CurrentHistories.TryGetValue(latest.Key, out current))
                    {
                        // Registering the very instance that is already current is a no-op, and
                        // the finally still resets IsUpdateHistories.
                        if (current == latest)
                        {
                            return;
                        }

                        // コントロールの現在値を現在履歴へ格納する。
                        // 前回の現在値をUndo用のバッファに格納する。
                        this.IsUpdateHistories = true;
                        this.PushAndUpdateCurrentHistories(this.UndoBuffer, current, latest);
                        // A new edit makes the redo branch meaningless, so redo is emptied after
                        // every real change.
                        this.RedoBuffer.Clear();
                    }
                    else
                    {
                        // 現在値を現在履歴へ格納する。
                        this.UpdateCurrentHistories(latest);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionUtilities.ProcessException(ex, "登録に失敗しました。");
                }
                finally
                {
                    // IsUpdateHistories is set only on the push path but reset on every exit,
                    // including the early return and the failure path.
                    this.IsUpdateHistories = false;
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// キーに該当する現在オブジェクトを更新する。
        /// </summary>
        /// <param name="latest"></param>
        protected virtual void UpdateCurrentHistories(HistoryContainer latest)
        {
            // Indexer assignment adds or replaces, so each key holds one current entry.
            this.CurrentHistories[latest?.Key] = latest;
            // The event carries no previous entry, only the new current one.
            this.UpdatedCurrentHistories?.Invoke(this, new HistoryEventArgs(this, null, latest));
        }

        /// <summary>
        /// バッファーから一つの状態削除する。削除した状態を復元し、削除した状態を返す。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        protected virtual HistoryContainer PopAndUpdateCurrentHistories(ConcurrentStack<HistoryContainer> source, ConcurrentStack<HistoryContainer> target)
        {
            // This check is outside the lock, so TryPop below can still fail and leave the
            // returned item null.
            if (source == null || source.Count == 0)
            {
                return null;
            }

            try
            {
                lock (this.SyncObj)
                {
                    // Set inside the lock before anything is pushed, so the events raised during
                    // the push cannot register new history.
                    this.IsRestoreing = true;
                    HistoryContainer undoItem;
                    if (source.TryPop(out undoItem))
                    {
                        // Reading the key's current entry with the indexer throws when the key has
                        // none; the catch below turns that into a null result.
                        this.PushAndUpdateCurrentHistories(target, this.CurrentHistories[undoItem.Key], undoItem, true);
                    }

                    return undoItem;
                }
            }
            catch (Exception ex)
            {
                ExceptionUtilities.ProcessException(ex, "復元に失敗しました。");
                return null;
            }
            finally
            {
                // Cleared on every exit, including failures, so registration is never left
                // blocked.
                this.IsRestoreing = false;
                logger.DebugFormat("UndoBuffer.Count {0}, RedoBuffer.Count {1}, currentHistories.Count() {2}", this.UndoBuffer.Count, this.RedoBuffer.Count, this.CurrentHistories.Count());
            }
        }

        /// <summary>
        /// バッファーから一つの状態削除する。削除した状態を復元し、トランザクションの最後まで状態を返し続ける。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        protected virtual List<HistoryContainer> PopAndUpdateCurrentHistoriesTransaction(ConcurrentStack<HistoryContainer> source, ConcurrentStack<HistoryContainer> target)
        {
            List<HistoryContainer> result = new List<HistoryContainer>();
            if (source == null)
            {
                return result;
            }

            try
            {
                // 編集前の状態を現在の状態に復元後、バッファから一つの状態削除する。
                HistoryContainer item = this.PopAndUpdateCurrentHistories(source, target);
                result.Add(item);
                if (item == null || item.Transaction == null)
                {
                    return result;
                }

                HistoryContainer next = null;
                // Peeks before popping so the loop stops at the first entry whose Transaction
                // differs, leaving it for the next call; an item with a null Transaction ends
                // after one entry.
                while (source.TryPeek(out next) && next.Transaction == item.Transaction)
                {
                    // 編集前の状態を現在の状態に復元後、バッファから一つの状態削除する。
                    result.Add(this.PopAndUpdateCurrentHistories(source, target));
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the loop, and the entries restored so far are still
                // returned.
                ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n");
            }

            return result;
        }

        /// <summary>
        /// オブジェクトを任意のバッファに格納して現在履歴を更新する。
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="pushHC"></param>
        /// <param name="nextCurrentHC"></param>
        protected virtual void PushAndUpdateCurrentHistories(ConcurrentStack<HistoryContainer> buffer, HistoryContainer pushHC, HistoryContainer nextCurrentHC, bool isRestore = false)
        {
            // 任意のバッファー格納
            if (buffer != null && pushHC != null && nextCurrentHC != null && pushHC.CanAddBuffer)
            {
                // The displaced entry takes the Transaction of the entry replacing it. When an
                // undo group moves to redo, the moved entries keep a shared tag, so
                // RedoTransaction can replay them as one group.
                pushHC.Transaction = nextCurrentHC.Transaction;
                buffer.Push(pushHC);

                // The restore path raises only AddedRedo and Register raises only AddedUndo,
                // whichever stack the buffer actually is.
                if (isRestore)
                {
                    this.AddedRedo?.Invoke(this, new HistoryEventArgs(this, pushHC, nextCurrentHC));
                }
                else
                {
                    this.AddedUndo?.Invoke(this, new HistoryEventArgs(this, pushHC, nextCurrentHC));
                }

                // 上限を超えたら、新しいものから上限件数分だけ残す。
                if (buffer.Count > this.BufferCapacity)
                {
                    // Enumerating a ConcurrentStack yields the newest first, so Take keeps the
                    // newest UndoLimit entries. Reverse makes PushRange push the oldest first,
                    // leaving the newest on top. With both limits at 1000, a 1001st push drops
                    // only the oldest entry.
                    var kept = buffer.Take(this.UndoLimit).Reverse().ToArray();
                    buffer.Clear();
                    if (kept.Length > 0)
                    {
                        buffer.PushRange(kept);
                    }
                }
            }

            // 現在履歴の更新
            this.UpdateCurrentHistories(nextCurrentHC);
        }
        #endregion
    }
}
