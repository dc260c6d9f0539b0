/*
 * Adapts a Revit Definition to IParameter, so the matching parameter is fetched from an element by
 * that definition; UnitUid is never assigned, so it stays Guid.Empty.
 */
using System;
using Autodesk.Revit.DB;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public class DefinitionParameter : IParameter, IEntityKey<object>
    {
        public DefinitionParameter(Definition key, string name)
        {
            Key = key;
            Name = name;
        }

        public object Key { get; }

        public string Name { get; }

        public Guid UnitUid { get; }

        public Parameter GetRevitParameter(Element element)
        {
            return element?.get_Parameter((Definition)Key);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
