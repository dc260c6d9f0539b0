/*
 * Indexes GenericFamilyApplianceGroupMap rows by catalog Guid, one group per Guid, using
 * KeyedCollection with the group key as item key. TryLoad parses every table with ToMasterList,
 * pools the rows, then groups once, so the same Guid across tables forms a single group instead of
 * a duplicate key. TryItem and ContainsKey give lookups that do not throw for an absent Guid.
 */
using AlriDex.Common;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;


namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>C1Excelで指定した範囲をリスト化したリストを示す。 </summary>
    public class GenericFamilyApplianceGroupMapCollection : KeyedCollection<Guid, IGrouping<Guid, GenericFamilyApplianceGroupMap>>
    {
        /// <summary>
        /// GenericFamilyApplianceGroupMapCollection クラスのインスタンスを作成します。
        /// </summary>
        public GenericFamilyApplianceGroupMapCollection() : base()
        {
            Initialize(default(StreamingContext));
        }

        /// <summary>Initializes object data for serialization.</summary>
        /// <param name="context">The serialization context.</param>
        private void Initialize(StreamingContext context)
        {
        }

        /// <summary>インスタンスを生成。</summary>
        /// <param name="makerKey"></param>
        /// <param name="tables"></param>
        /// <returns></returns>
        public static GenericFamilyApplianceGroupMapCollection TryLoad(string makerKey, IEnumerable<IList<IDictionary<int, string>>> tables)
        {
            var result = new GenericFamilyApplianceGroupMapCollection();
            var library = new List<GenericFamilyApplianceGroupMap>();
            foreach (var table in tables)
            {
                IList<GenericFamilyApplianceGroupMap> value = ToMasterList(makerKey, table);
                library.AddRange(value);

            }

            // Grouping after pooling matters: Add on a KeyedCollection throws ArgumentException
            // for a key already present, so grouping each table separately would fail when two
            // tables share a Guid. Example: Guid A in tables 1 and 2 becomes one group of two
            // maps.
            var groups = library.GroupBy(item => item.CatalogUid)
                .Select(group =>
                {
                    var codes = new Grouping<Guid, GenericFamilyApplianceGroupMap>(group);
                    return codes;
                });
            result.AddRange(groups);
            logger.DebugFormat("GenericFamilyApplianceGroupMapCollection:{0} ", result.Count);
            return result;
        }

        private static IList<GenericFamilyApplianceGroupMap> ToMasterList(string makerKey, IList<IDictionary<int, string>> table)
        {
            var result = new List<GenericFamilyApplianceGroupMap>();
            foreach (var row in table)
            {
                // A blank or whitespace cell in entry 1 maps to Guid.Empty, so all such rows
                // collect in one Guid.Empty group; non-blank text goes to the Guid constructor,
                // which throws FormatException when it cannot parse it.
                var key = Guid.Empty;
                if (!string.IsNullOrWhiteSpace(row[1]))
                {
                    key = new Guid(row[1]);
                }

                var code = row[2];
                var item = new GenericFamilyApplianceGroupMap(makerKey, key, code);
                item.FamilyFileKey = row[3];
                result.Add(item);
            }
            return result;
        }

        protected override Guid GetKeyForItem(IGrouping<Guid, GenericFamilyApplianceGroupMap> item)
        {
            return item.Key;
        }

        /// <summary>
        /// Returns an empty sequence instead of throwing KeyNotFoundException when no group has
        /// this Guid.
        /// </summary>
        public IEnumerable<GenericFamilyApplianceGroupMap> TryItem(Guid key)
        {
            var result = Enumerable.Empty<GenericFamilyApplianceGroupMap>();
            if (Contains(key))
            {
                result = this[key];
            }
            return result;
        }

        public bool ContainsKey(IGrouping<Guid, GenericFamilyApplianceGroupMap> item)
        {
            return Contains(item.Key);
        }

        /// <summary>
        /// Null adds nothing; a duplicate key throws on Add, leaving the items before it already in
        /// the collection.
        /// </summary>
        public void AddRange(IEnumerable<IGrouping<Guid, GenericFamilyApplianceGroupMap>> collection)
        {
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    Add(item);
                }
            }
        }

        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
