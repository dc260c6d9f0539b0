/*
 * Builds a ParameterMap of built-in Revit parameters from a table of rows keyed by column number.
 * Each row gives a map GUID, a BuiltInParameter name, a display name and an optional unit GUID.
 * After loading, every entry can also be reached by a 1-based position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public class BuiltInParameterMap : ParameterMap
    {
        protected BuiltInParameterMap()
        {
        }

        /// <summary>
        /// Exceptions from malformed rows are not caught here and reach the caller.
        /// </summary>
        public static BuiltInParameterMap TryLoad(IList<IDictionary<int, string>> table)
        {
            BuiltInParameterMap map = new BuiltInParameterMap();
            map.load(table);
            return map;
        }

        private void load(IList<IDictionary<int, string>> table)
        {
            IDictionary<Guid, IParameter> parameters = loadParameterMap(table);
            var parameterValues = parameters.Select(param => new ParameterValue(param.Key, param.Value));
            foreach (var item in parameterValues)
            {
                ParameterMaps.Add(item);
            }
            // Runs after all entries are added, since it numbers whatever the collection holds at
            // that moment.
            GenerateIndexTable();
        }

        private static IDictionary<Guid, IParameter> loadParameterMap(IList<IDictionary<int, string>> table)
        {
            Dictionary<Guid, IParameter> map = new Dictionary<Guid, IParameter>();
            // Rows with a blank column 0 are skipped; every other row needs keys 0 to 3, a valid
            // GUID in column 0 and a parseable enum name in column 1.
            IEnumerable<IDictionary<int, string>> values = table.Where(value => !string.IsNullOrWhiteSpace(value[0]));
            foreach (var item in values)
            {
                Guid retKey = new Guid(item[0]);
                BuiltInParameter key = ConvertUtility.ToEnum<BuiltInParameter>(item[1]);
                string name = item[2];
                Guid unitUid = Guid.Empty;
                if (!string.IsNullOrWhiteSpace(item[3]))
                {
                    unitUid = new Guid(item[3]);
                }

                BuiltInEnumParameter param = new BuiltInEnumParameter(key, name, unitUid);
                // A repeated GUID in column 0 makes Dictionary.Add throw.
                map.Add(retKey, param);
            }
            return map;
        }
    }
}
