/*
 * Pairs a shared parameter GUID with the category and parameter group to use for it, keyed by that
 * GUID; ToString falls back to the base implementation, which gives the type name.
 */
using System;
using Autodesk.Revit.DB;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public class ParameterDefinition : IEntityKey<Guid>
    {
        public ParameterDefinition(
            Guid uid, BuiltInCategory category, BuiltInParameterGroup group)
        {
            Key = uid;
            BuiltInCategory = category;
            BuiltInParamterGroup = group;
        }

        public Guid Key { get; }

        public BuiltInCategory BuiltInCategory { get; }

        public BuiltInParameterGroup BuiltInParamterGroup { get; }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
