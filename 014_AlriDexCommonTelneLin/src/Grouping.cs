/*
 * IGrouping implementation that holds a key and a list of elements, built either from an existing
 * grouping or from a key and a list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AlriDex.Common
{
    /// <summary>
    /// グループクラス
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TElement"></typeparam>
    public class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
    {
        private readonly IList<TElement> elements;

        /// <summary>
        /// ToList snapshots the source grouping, so later enumeration does not rerun its query.
        /// </summary>
        public Grouping(IGrouping<TKey, TElement> grouping)
            : this(grouping.Key, grouping.ToList())
        {
        }

        public Grouping(TKey key, IList<TElement> elements)
        {
            Key = key;
            // The list is kept by reference; later changes to it show up when enumerating.
            this.elements = elements;
        }
        public TKey Key { get; private set; }

        public IEnumerator<TElement> GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        public override string ToString()
        {
            return Key.ToString() + ", " + elements.ToString();
        }
    }
}
