/*
 * Adapts a shared parameter GUID to IParameter and fetches the element's parameter by that GUID;
 * SharedParameterMap creates these, and DeleteSharedParameters picks them out by their Guid key.
 */
using System;
using Autodesk.Revit.DB;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public class GuidParameter : IParameter, IEntityKey<object>
    {
        public GuidParameter(Guid key, string name, Guid unitUid)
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
            return element?.get_Parameter((Guid)Key);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
