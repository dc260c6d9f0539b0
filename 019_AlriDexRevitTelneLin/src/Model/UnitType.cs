/*
 * Associates a UnitTypeKeys value with a unit GUID and a display name; collections index it by the
 * key, while UnitTypeCollection.TryItem finds it by GUID.
 */
using System;
using AlriDex.Common;
using XlsxCreatorFw;

namespace AlriDex.Revit.Model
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
