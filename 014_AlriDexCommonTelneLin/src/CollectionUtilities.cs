/*
 * Static helpers that dispose every item of a sequence, make an empty typed list, and return
 * shuffled or comparer-sorted sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriDex.Common
{
    /// <summary>
    /// Collection便利クラス
    /// </summary>
    public static class CollectionUtilities
    {

        #region 値操作

        /// <summary>
        /// コレクションのネストしたDisposeを行います
        /// </summary>
        public static void DisposeCollection<TItem>(IEnumerable<TItem> collection)
            where TItem : IDisposable
        {
            // Items are disposed in enumeration order; a throwing Dispose stops the loop and
            // leaves later items undisposed.
            foreach (var item in collection)
                item.Dispose();
        }



        /// <summary>
        /// 任意のタイプのリストを作成
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <returns></returns>
        public static IList<T> CreateList<T>(T item)
        {
            // The argument only lets the compiler infer T, for example from an anonymous object;
            // it is not added to the list.
            return new List<T>();
        }
        #endregion

        #region 操作

        /// <summary>
        /// コレクションのアイテムをシャッフルして返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> collection)
        {
            // Ordering by a new Guid is deferred, so each enumeration of the result yields a new
            // order.
            return collection.OrderBy(item => Guid.NewGuid());
        }

        /// <summary>
        /// 指定した比較子よりソートしたリストを返します
        /// </summary>
        public static IEnumerable<T> Sort<T>(IEnumerable<T> list, IComparer<T> comparer)
        {
            // Copying first leaves the input unchanged; List.Sort is not stable for items the
            // comparer treats as equal.
            var l = list.ToList();
            l.Sort(comparer);
            return l;
        }
        #endregion
    }

}
