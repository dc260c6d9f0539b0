/*
 * Adapts a Revit BuiltInParameter value to IParameter, so a built-in parameter can be looked up on
 * an element next to other parameter kinds, carrying a display name and a unit GUID.
 */
using System;
using Autodesk.Revit.DB;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public class BuiltInEnumParameter : IParameter, IEntityKey<object>
    {
        public BuiltInEnumParameter(BuiltInParameter key, string name, Guid unitUid)
        {
            Key = key;
            Name = name;
            UnitUid = unitUid;
        }

        public object Key { get; }

        public string Name { get; }

        public Guid UnitUid { get; }

        public Parameter GetRevitParameter(Element element)
        {
            // Key holds the boxed enum and is cast back here; a null element gives null.
            return element?.get_Parameter((BuiltInParameter)Key);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
