/*
 * Event data passed by HistoryManager naming the manager, the container just pushed onto a buffer
 * and the container that became current.
 */
using System;
using System.Collections.Concurrent;

namespace AlriDex.Common
{
    public class HistoryEventArgs : EventArgs
    {
        /// <summary>
        /// 履歴管理クラス
        /// </summary>
        public HistoryManager HistoryManager { get; set; }

        /// <summary>
        /// 履歴バッファーにプッシュされたカレントの履歴
        /// </summary>
        public HistoryContainer PushedBuffer { get; set; }

        /// <summary>
        /// カレントの履歴
        /// </summary>
        public HistoryContainer CurrentBuffer { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HistoryEventArgs(HistoryManager hm, HistoryContainer pushed, HistoryContainer current)
        {
            // PushedBuffer is null when raised from UpdatedCurrentHistories, where nothing was
            // pushed.
            this.HistoryManager = hm;
            this.PushedBuffer = pushed;
            this.CurrentBuffer = current;
        }

    }
}
