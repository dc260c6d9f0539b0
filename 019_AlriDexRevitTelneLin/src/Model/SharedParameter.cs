/*
 * Describes one shared parameter to register: its GUID and name, used to find its definition in
 * the shared parameter file, plus the category it binds to and the group it is shown under.
 */
using System;
using Autodesk.Revit.DB;

namespace AlriDex.Revit.Model
{
    public class SharedParameter
    {
        public SharedParameter(System.Guid uid, string name,
            BuiltInCategory category, BuiltInParameterGroup group)
        {
            Uid = uid;
            Name = name;
            Category = category;
            Group = group;
        }

        public System.Guid Uid { get; }

        public string Name { get; }

        public BuiltInCategory Category { get; }

        public BuiltInParameterGroup Group { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
