/*
 * Base for parameter maps: derived loaders fill ParameterMaps, keyed by GUID, then call
 * GenerateIndexTable so that each entry can also be found by a 1-based position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public abstract class ParameterMap
    {
        protected ParameterMap()
        {
            indexes = new Dictionary<int, Guid>();
            ParameterMaps = new GenericKeyedCollection<Guid, IParameterValue>();
        }

        protected GenericKeyedCollection<Guid, IParameterValue> ParameterMaps { get; set; }

        private IDictionary<int, Guid> indexes
        {
            get;
            set;
        }

        /// <summary>
        /// An unknown position maps to Guid.Empty rather than throwing.
        /// </summary>
        public Guid ToUid(int index)
        {
            if (indexes.ContainsKey(index))
            {
                return indexes[index];
            }
            return Guid.Empty;
        }

        public IParameterValue TryItem(Guid key)
        {
            if (ParameterMaps.Contains(key))
            {
                return ParameterMaps[key];
            }
            return null;
        }

        /// <summary>
        /// For an unknown position this looks up Guid.Empty, which gives null unless some entry is
        /// keyed by it.
        /// </summary>
        public IParameterValue TryItem(int index)
        {
            Guid key = ToUid(index);
            return TryItem(key);
        }

        protected void GenerateIndexTable()
        {
            // Numbering starts at 1, so three entries get positions 1, 2 and 3; a second call
            // throws because those positions already exist.
            int index = 1;
            foreach (var parameter in ParameterMaps)
            {
                indexes.Add(index, parameter.Key);
                index++;
            }
        }
    }
}
