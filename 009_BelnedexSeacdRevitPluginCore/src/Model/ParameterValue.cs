/*
 * Wraps an IParameter so a value can be read from or written to a Revit element's matching
 * parameter. The Key comes from the wrapped parameter, which must not be null.
 */
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Properties;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using log4net;
using System;
using System.Windows;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1062:パブリック メソッドのパラメーターを検証", Justification = "<保留中>")]
    public class ParameterValue : IParameterValue
    {
        public ParameterValue(IParameter parameter)
        {
            Parameter = parameter;
        }

        public Guid Key => Parameter.Key;

        public IParameter Parameter { get; }

        /// <summary>
        /// IsValid, GetValue and SetValue each look the parameter up again, so the result always
        /// reflects the element passed in.
        /// </summary>
        public bool IsValid(Autodesk.Revit.DB.Element element) => Parameter.GetRevitParameter(element) != null;

        public object GetValue(Autodesk.Revit.DB.Element element)
        {
            if (!IsValid(element))
                return null;
            return ParameterUtilities.GetValueFromParameter(Parameter.GetRevitParameter(element));
        }

        /// <summary>
        /// Returns false without writing when the element lacks the parameter; otherwise returns
        /// what TrySetValueToParameter reports.
        /// </summary>
        public bool SetValue(Autodesk.Revit.DB.Element element, object value)
        {
            if (!IsValid(element))
                return false;

            return ParameterUtilities.TrySetValueToParameter(Parameter.GetRevitParameter(element), value);
        }

        public override string ToString()
        {
            return Parameter.ToString();
        }
    }
}
