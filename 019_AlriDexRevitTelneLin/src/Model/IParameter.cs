/*
 * Describes a parameter definition with a name, UnitUid, and lookup of its Revit Parameter on an
 * element.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using System;

namespace AlriDex.Revit.Model
{
    public interface IParameter : IEntityKey<object>
    {
        string Name { get; }
        Guid UnitUid { get; }
        Parameter GetRevitParameter(Element element);
    }
}
