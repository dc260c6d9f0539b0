/*
 * Keyed collection whose items supply their own key through IEntityKey. Beyond the base class it
 * offers a lookup that returns default instead of throwing, and adding that skips items whose key
 * is already present.
 */
using System;
using System.Collections.ObjectModel;

namespace AlriDex.Common
{
    /// <summary>
    /// ジェネリックなKeyedCollection
    /// </summary>
    /// <typeparam name="TKey">キー</typeparam>
    /// <typeparam name="TItem">コレクション内のアイテム</typeparam>
    public class GenericKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
        where TItem : IEntityKey<TKey>
    {
        /// <summary>
        /// 指定された要素からキーを抽出します
        /// </summary>
        protected override TKey GetKeyForItem(TItem item)
        {
            return item.Key;
        }

        /// <summary>
        /// 存在すれば返し、無ければnull
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TItem TryItem(TKey key)
        {
            // Contains then the indexer: a missing key gives default(TItem), which is null only
            // for reference types.
            TItem ret = default(TItem);
            if (this.Contains(key))
            {
                ret = this[key];
            }
            return ret;
        }

        /// <summary>  
        /// 指定したキーを含むかどうか調べます
        /// </summary>
        public bool ContainsKey(TItem item)
        {
            return this.Contains(item.Key);
        }

        /// <summary>  
        /// 範囲を要素の末尾に追加します
        /// </summary>
        /// <param name="collection">追加されるアイテムのコレクション</param>
        public void AddRange(System.Collections.Generic.IEnumerable<TItem> collection)
        {
            // A null sequence is ignored; duplicate keys within it are skipped one by one through
            // AddItem.
            if (collection != null)
            {
                foreach (TItem item in collection)
                {
                    AddItem(item);
                }
            }
        }

        /// <summary>  
        /// アイテムを追加します
        /// </summary>
        /// <param name="item">追加されるアイテム</param>
        public void AddItem(TItem item)
        {
            // Unlike the inherited Add, which throws on a duplicate key, the later item is dropped
            // and the first one kept.
            if (!this.Contains(item.Key))
            {
                this.Add(item);
            }
        }
    }
}
