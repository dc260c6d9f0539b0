using System;
using System.Transactions;

namespace AlriDex.Common
{
    /// <summary>
    /// 履歴管理クラスに登録する履歴１件分の内容
    /// </summary>
    public class HistoryContainer
    {
        #region プロパティ

        /// <summary>
        /// 履歴の識別キー（同じキーの履歴がカレントの履歴と入れ替わります）
        /// </summary>
        public object Key { get; set; }

        /// <summary>
        /// 履歴の値
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// ひとまとまりの処理を表すトランザクション
        /// </summary>
        public Transaction Transaction { get; set; }

        /// <summary>
        /// 履歴バッファーに積むことができるか
        /// </summary>
        public virtual bool CanAddBuffer { get { return true; } }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="key">識別キー</param>
        /// <param name="value">値</param>
        /// <param name="transaction">トランザクション（省略時は実行中のトランザクション）</param>
        public HistoryContainer(object key, object value, Transaction transaction = null)
        {
            this.Key = key;
            this.Value = value;
            this.Transaction = transaction ?? Transaction.Current;
        }

        #endregion
    }
}
