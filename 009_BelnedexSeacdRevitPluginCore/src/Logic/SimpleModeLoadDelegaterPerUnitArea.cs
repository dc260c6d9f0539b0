/*
 * Handles simple per-unit-area selection mode by writing a room's simple total cooling and heating
 * onto a Space's parameters. It reuses the key-to-accessor mapping built by
 * DetailModeLoadDelegaterH30.GetParameterValueDictionary, keeps it in its own static field, and
 * writes only the keys its room dictionary supplies. SetToRoom is empty, so no data flows from
 * space to room.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class SimpleModeLoadDelegaterPerUnitArea : SpaceParameterDelegaterBase
    {
        #region Fields

        /// <summary>
        /// This field is separate from the detail delegater's static field. It is reassigned on
        /// every construction and must be set before SetToSpace runs.
        /// </summary>
        private static IDictionary<SefrConstants.ParameterKeys, IParameterValue> parameterValueDictionary;

        #endregion


        public SimpleModeLoadDelegaterPerUnitArea()
        {
            parameterValueDictionary = DetailModeLoadDelegaterH30.GetParameterValueDictionary();
        }


        public override bool IsValid(Project project)
        {
            return project.BuildingInfo.SelectionMode == ModelConstants.SelectionModes.SimpleUnitArea;
        }

        public override void SetToRoom(Project project, Belnedex.Seacd.Model.Room room, Space space)
        {
        }

        public override void SetToSpace(Project project, Belnedex.Seacd.Model.Room room, Space space)
        {
            var roomLoadValueDictionary = this.GetRoomLoadValueDictionary(room);

            // パラメータ値シートに記載の項目のうち変更可能な項目について返送を行う
            foreach (var dictionaryValue in parameterValueDictionary)
            {
                // The room dictionary holds 11 of the 23 mapped keys. The DesignValue1 to
                // DesignValue4 parameters of the three cooling series are skipped and keep
                // whatever values the space already had.
                if (roomLoadValueDictionary.ContainsKey(dictionaryValue.Key))
                {
                    var value = roomLoadValueDictionary[dictionaryValue.Key];
                    var unitType = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(dictionaryValue.Key).UnitUid);
                    var revitInputValue = ParameterUtilities.ToRevitUnit(value, unitType);

                    dictionaryValue.Value.SetValue(space, revitInputValue);
                }
            }
        }


        private IDictionary<SefrConstants.ParameterKeys, object> GetRoomLoadValueDictionary(Belnedex.Seacd.Model.Room room)
        {
            // Only the first two entries carry room data. Peak-time strings are set to empty
            // strings and the other numeric entries to 0, so values that a detail-mode transfer
            // wrote to those parameters are overwritten. Values are read from room.LoadValue
            // directly rather than through GetLoadValue.
            var dict = new Dictionary<SefrConstants.ParameterKeys, object>()
            {
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue1, room.LoadValue.SimpleTotalCooling },
                { SefrConstants.ParameterKeys.DesignConditions_IndoorHeatingDesignValue, room.LoadValue.SimpleTotalHeating },
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignPeakTimeString, "" },
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHPeakValue, 0 },
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignPeakTimeString, ""},
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHPeakValue, 0 },
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue2, 0 },
                { SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue3, 0 },
                { SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignPeakTimeString, "" },
                { SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingPeakValue, 0 },
                { SefrConstants.ParameterKeys.DesignConditions_OutdoorAirHeatingValue, 0 }
            };

            return dict;
        }
    }
}
