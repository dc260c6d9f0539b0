/*
 * Keeps items in insertion order and indexes each one by its Guid Uid through KeyedCollection.
 * AddItem and AddRange silently skip items whose Uid is already present, whereas the inherited Add
 * throws on a duplicate key.
 */
using Belnedex.CommonEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AlriDex.Common
{
    /// <summary>
    /// ユニーク識別子IDをキーとした集合を表現します。
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public class UidCollection<TItem>: KeyedCollection<Guid, TItem>
        where TItem: IEntityUid
    {
        /// <summary>
        /// ユニーク識別子を指定し監視マスタを取得。
        /// </summary>
        /// <param name="key">ユニーク識別子</param>
        /// <returns>監視マスタ</returns>
        public TItem TryItem(Guid key)
        {
            // Returns default(TItem), which is null for reference types, when no item has this
            // Uid. The indexer would throw KeyNotFoundException instead.
            TItem item = default(TItem);

            if (this.Contains(key))
            {
                item = this[key];
            }

            return item;
        }

        /// <summary>
        /// IDチェックをします。
        /// </summary>
        /// <param name="item">監視マスタ</param>
        /// <returns></returns>
        public bool ContainsKey(TItem item)
        {
            // Matches by Uid, not by reference, so a different instance with the same Uid counts
            // as present.
            return this.Contains(item.Uid);
        }

        /// <summary>
        /// 監視マスタのリストを追加します。
        /// </summary>
        /// <param name="collection">監視マスタリスト</param>
        public void AddRange(IEnumerable<TItem> collection)
        {
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    this.AddItem(item);
                }
            }
        }

        /// <summary>
        /// 監視マスタを追加します。
        /// </summary>
        /// <param name="item">監視マスタ</param>
        public void AddItem(TItem item)
        {
            // The first item added for a Uid wins, and later ones with the same Uid are dropped
            // without notice.
            if (this.Contains(item.Uid) == false)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// このオブジェクトのアイテムのキーを派生クラスで実装した場合にキーを抽出します
        /// </summary>
        /// <param name="item">リスト</param>
        /// <returns></returns>
        protected override Guid GetKeyForItem(TItem item)
        {
            // The key is read when an item is added, so changing an item's Uid afterwards does not
            // update the lookup.
            return item.Uid;
        }
    }
}
