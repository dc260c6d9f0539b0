/*
 * Maps a catalog Guid to a group key and a family file key for one maker. The static ToMasterList
 * turns sheet rows into such maps, groups them by CatalogUid, and returns them in a
 * GenericFamilyApplianceGroupMapCollection keyed by that Guid; the maker key only shows up in
 * ToString.
 */
using AlriDex.Common;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class GenericFamilyApplianceGroupMap
    {

        public GenericFamilyApplianceGroupMap(string makerKey, Guid catalogKey, string groupKey)
        {
            this.makerKey = makerKey;
            CatalogUid = catalogKey;
            GroupKey = groupKey;
        }

        public Guid CatalogUid { get; }

        public string GroupKey { get; }

        public string FamilyFileKey { get; set; }

        private readonly string makerKey;

        /// <summary>
        /// Each row must hold entries 1, 2 and 3: catalog Guid text, group key and family file key;
        /// entry 0 is not read. An empty sheet gives an empty collection.
        /// </summary>
        public static GenericFamilyApplianceGroupMapCollection ToMasterList(string makerKey, IReadOnlyList<IDictionary<int, string>> sheet)
        {
            var result = new GenericFamilyApplianceGroupMapCollection();
            var library = new List<GenericFamilyApplianceGroupMap>();
            foreach (var row in sheet)
            {
                var key = row[1].ToGuid();
                var code = row[2];
                var item = new GenericFamilyApplianceGroupMap(makerKey, key, code);
                item.FamilyFileKey = row[3];
                library.Add(item);
            }

            // GroupBy yields each CatalogUid once, so the keyed AddRange never meets a duplicate
            // key within one call; rows sharing a Guid end up in one group in sheet order.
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


        public override string ToString()
        {
            return makerKey + ", " + FamilyFileKey + ", " + GroupKey;
        }

        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
