/*
 * One undo/redo entry for a bound GUI element. It holds a JSON snapshot of the element's data
 * context, the data context itself, the element it came from, and an optional callback to run
 * after that snapshot is restored. The key, JSON and transaction also go to the HistoryContainer
 * base constructor, and this class keeps its own copies in properties.
 */
using System;
using System.Transactions;
using System.Windows;
using AlriDex.Common;

namespace AlriDex.WPF
{
    /// <summary>
    /// FrameworkElementの編集履歴を持つクラス
    /// </summary>
    public class FrameworkElementHistoryContainr : HistoryContainer
    {
        #region プロパティ

        /// <summary> GUI部品 </summary>
        public FrameworkElement FrameworkElement { get; set; }

        /// <summary>
        /// The data-context object; the base constructor receives it as its first argument too.
        /// </summary>
        public object KeyDataContextRef { get; set; }

        /// <summary> GUI部品編集内容の JSON 文字列 </summary>
        public string ValueJson { get; set; }

        /// <summary>
        /// Run by FrameworkElementHistoryManager after a restore, just after the manager-wide
        /// action.
        /// </summary>
        public Action<FrameworkElement> RestoredAction { get; set; }

        /// <summary> GUI部品のバインド情報との差分の値があれば、バッファーに積むことができるか</summary>
        public override bool CanAddBuffer { get { return this.FrameworkElement != null; } }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// GUI要素の編集履歴コンストラクタ
        /// </summary>
        /// <param name="keyDataContextRef">識別コード</param>
        /// <param name="valueJson"></param>
        /// <param name="frameworkElement"></param>
        /// <param name="restoredAction"></param>
        /// <param name="transaction"></param>
        public FrameworkElementHistoryContainr(
            object keyDataContextRef
            , string valueJson
            , FrameworkElement frameworkElement
            ,Action<FrameworkElement> restoredAction = null
            , Transaction transaction = null
            )
            : base(keyDataContextRef, valueJson, transaction)
        {
            // These copies are set after the base constructor has already received the key, JSON
            // and transaction.
            this.ValueJson = valueJson;
            this.FrameworkElement = frameworkElement;
            this.KeyDataContextRef = keyDataContextRef;
            this.RestoredAction = restoredAction;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ハッシュコードの取得（オーバーライド）
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Combines the runtime type with the snapshot text. Two entries of this class with
            // identical JSON therefore hash the same whatever their element or key. ValueJson must
            // be non-null here.
            return base.GetType().GetHashCode() ^ this.ValueJson.GetHashCode();
        }

        #endregion
    }
}
