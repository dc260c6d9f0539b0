using System;
using System.Security.Cryptography;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using DbParam = Autodesk.Revit.DB.Parameter;
using AlriDex.Animation;
using AlriDex.Common;
using AlriDex.Geometory.Logic.Model;
using AlriDex.Revit.Geometory;
using AlriDex.Revit.Geometory.Model;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Logic.Message;
using AlriDex.Revit.Unit.Logic;
using AlriDex.Revit.Unit.Model;
using AlriDex.WPF;
using AlriDex.WPF.Messages;
using AlriDex.WPF.Seacd;
using AlriDex.WPF.ViewModel;
using Seacd.Revit.Presenter.Model.DrawingObject;
using Seacd.Revit.Presenter.Service;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Views;
using Belnedex.Seacd.Revit.Plugin.Service;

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

            if (isTargetGroup || isDischarge || isAirFlow || isVolume)
            {
                if (Math.Abs(MathUtilities.RoundDown(ConvertUtilities.ToDecimal(value), 4)) == 0)
                {
                    return false;
                }
            }

            return parameter.TrySetValueToParameter(value);
        }
    }
}
