/*
 * Holds one unit type: an enum key used as the entity key, a Guid, and a display name that
 * ToString returns. All three are fixed at construction.
 */
using AlriDex.Revit.Model;
using AlriDex.Common;
using AlriDex.Revit.Unit.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class UnitType : IEntityKey<UnitTypeKeys>
    {
        public UnitType(UnitTypeKeys key, Guid uid, string name)
        {
            Key = key;
            Uid = uid;
            Name = name;
        }

        public UnitTypeKeys Key { get; }

        public Guid Uid { get; }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }

    }
}
