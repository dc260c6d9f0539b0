/*
 * Holds one shared set of appliance state behind Current: appliance instances and spec sets keyed
 * by Guid, plus the element key sets queued for deletion. The constructor is private, so Current
 * is the only instance, and Init resets it.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Model;
using System;
using System.Collections.Generic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class ApplianceFamilyMap
    {
        private ApplianceFamilyMap()
        {
        }

        public static ApplianceFamilyMap Current { get; } = new ApplianceFamilyMap();

        public GenericKeyedCollection<Guid, ApplianceInstance> ApplianceInstances { get; }
        = new GenericKeyedCollection<Guid, ApplianceInstance>();

        public IDictionary<Guid, ApplianceSpecSet> ApplianceSpecSets { get; }
        = new Dictionary<Guid, ApplianceSpecSet>();

        public ISet<ElementKeySet> DeleteApplianceInstanceIds { get; } = new HashSet<ElementKeySet>();

        /// <summary>
        /// Empties the three collections in place; the properties are get-only, so references held
        /// elsewhere see the emptied contents.
        /// </summary>
        public void Init()
        {
            ApplianceInstances.Clear();
            ApplianceSpecSets.Clear();
            DeleteApplianceInstanceIds.Clear();
        }

    }
}
