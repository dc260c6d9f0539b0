/*
 * Binds a map GUID to an IParameter and reads or writes that parameter on a given element through
 * ParameterUtilities, treating an element that lacks the parameter as invalid.
 */
using System;
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Logic;

namespace AlriDex.Revit.Model
{
    public class ParameterValue : IParameterValue, IEntityKey<Guid>
    {
        public ParameterValue(Guid key, IParameter parameter)
        {
            Key = key;
            Parameter = parameter;
        }

        public Guid Key { get; }

        public IParameter Parameter { get; }

        public bool IsValid(Element element)
        {
            // A null element, or one without this parameter, gives false.
            return Parameter.GetRevitParameter(element) is object;
        }

        public object GetValue(Element element)
        {
            if (!IsValid(element))
            {
                return null;
            }

            // Returns null instead of throwing when the parameter is absent; the parameter is
            // resolved a second time here.
            return ParameterUtilities.GetValueFromParameter(Parameter.GetRevitParameter(element));
        }

        public bool SetValue(Element element, object value)
        {
            if (!IsValid(element))
            {
                return false;
            }

            // False above means the parameter is missing; otherwise the result comes from
            // TrySetValueToParameter.
            return ParameterUtilities.TrySetValueToParameter(Parameter.GetRevitParameter(element), value);
        }

        public override string ToString()
        {
            return Parameter.ToString();
        }
    }
}
