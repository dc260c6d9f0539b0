/*
 * Loads a ParameterMap of shared parameters from a row table, each row giving a map GUID, the
 * shared parameter GUID, a display name and an optional unit GUID, and exposes the resulting
 * GuidParameter objects. A separate static loader reads a second table into ParameterDefinition
 * entries that give each shared parameter's category and group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public class SharedParameterMap : ParameterMap
    {
        public SharedParameterMap()
        {
        }

        public IEnumerable<IParameter> GetSharedParameters()
        {
            // Lazy sequence in collection order.
            return ParameterMaps.Select(param => param.Parameter);
        }

        public static SharedParameterMap TryLoad(IList<IDictionary<int, string>> table)
        {
            SharedParameterMap map = new SharedParameterMap();
            map.load(table);
            return map;
        }

        private void load(IList<IDictionary<int, string>> table)
        {
            IDictionary<Guid, IParameter> parameters = loadParameterMap(table);
            var parameterValues = parameters.Select(
                param => new ParameterValue(param.Key, param.Value));
            foreach (var item in parameterValues)
            {
                ParameterMaps.Add(item);
            }
            // Must follow the adds so that every entry receives a position.
            GenerateIndexTable();
        }

        private static IDictionary<Guid, IParameter> loadParameterMap(IList<IDictionary<int, string>> table)
        {
            Dictionary<Guid, IParameter> map = new Dictionary<Guid, IParameter>();
            IEnumerable<IDictionary<int, string>> values = table.Where(
                value => !string.IsNullOrWhiteSpace(value[1]));
            foreach (var item in values)
            {
                Guid retKey = new Guid(item[0]);
                Guid key = new Guid(item[1]);
                string name = item[2];
                Guid unitUid = Guid.Empty;
                if (!string.IsNullOrWhiteSpace(item[3]))
                {
                    unitUid = new Guid(item[3]);
                }

                GuidParameter param = new GuidParameter(key, name, unitUid);
                // A repeated map GUID makes Add throw.
                map.Add(retKey, param);
            }
            return map;
        }

        public static GenericKeyedCollection<Guid, ParameterDefinition> LoadParameterDinitinionTable(
            IList<IDictionary<int, string>> table)
        {
            GenericKeyedCollection<Guid, ParameterDefinition> map = new GenericKeyedCollection<Guid, ParameterDefinition>();
            // Columns are a GUID, a BuiltInCategory name and a BuiltInParameterGroup name; rows
            // with a blank column 0 are skipped, and a malformed value throws.
            IEnumerable<IDictionary<int, string>> values = table.Where(
                value => !string.IsNullOrWhiteSpace(value[0]));
            foreach (var item in values)
            {
                Guid key = new Guid(item[0]);
                BuiltInCategory category = ConvertUtility.ToEnum<BuiltInCategory>(item[1]);
                BuiltInParameterGroup group = ConvertUtility.ToEnum<BuiltInParameterGroup>(item[2]);
                ParameterDefinition param = new ParameterDefinition(key, category, group);
                map.Add(param);
            }
            return map;
        }
    }
}
