/*
 * Guards writes to Revit parameters by refusing values that are effectively zero for certain
 * parameters; all other writes are delegated to TrySetValueToParameter.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using DbParam = Autodesk.Revit.DB.Parameter;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Unit.Model;
using AlriDex.WPF;
using Belnedex.Seacd.Revit.Plugin.Core.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public static class SefrParameterUtilities
    {
        // Hacking LAS-232
        public static bool TrySetValueToFilteredParamter(DbParam parameter, object value)
        {
            var key = parameter.Definition.ToSpecTypeKey();
            bool isTargetGroup = parameter.Definition.ParameterGroup == BuiltInParameterGroup.PG_GEOMETRY
                    || parameter.Definition.ParameterGroup == BuiltInParameterGroup.PG_ANALYSIS_RESULTS;
            bool isDischarge = key == SpecTypeKeys.DischargePerTime;
            bool isAirFlow = key == SpecTypeKeys.AirflowPerTime;
            bool isVolume = key == SpecTypeKeys.Volume;

            // Applies to parameters in the Geometry or Analysis Results group, or whose spec type
            // is discharge per time, airflow per time or volume; any other parameter is written
            // unchanged.
            if (isTargetGroup || isDischarge || isAirFlow || isVolume)
            {
                // The value is converted to decimal and passed to MathUtilities.RoundDown with
                // four places; if its magnitude is then zero, false is returned and the parameter
                // is not written.
                if (Math.Abs(MathUtilities.RoundDown(ConvertUtilities.ToDecimal(value), 4)) == 0)
                {
                    return false;
                }
            }

            return parameter.TrySetValueToParameter(value);
        }
    }
}
