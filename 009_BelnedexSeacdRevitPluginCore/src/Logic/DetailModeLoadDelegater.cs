/*
 * Transfers load design values both ways between a project room's load data and a Revit Space's
 * parameters, for detail selection mode with BrarerexNumber 2018. The constructor fills a static
 * dictionary that pairs 23 fixed parameter keys with their IParameterValue accessors from
 * SefrMaster.Current.ParameterMap. SetToRoom reads every listed parameter from the space, converts
 * each to project units, and writes a subset into the room's load value. SetToSpace turns the
 * room's load value into key/value pairs, converts them to Revit units, and writes them onto the
 * space through the same accessors. Both directions iterate that dictionary, so it must be filled
 * before either is called.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class DetailModeLoadDelegaterH30 : SpaceParameterDelegaterBase
    {
        

        #region Fields

        /// <summary>
        /// Shared by every instance and reassigned by each constructor call, so the most recently
        /// built instance decides its contents. Each rebuild uses the same key list, so the keys
        /// stay the same; the accessors come from whatever SefrMaster.Current holds at construction
        /// time.
        /// </summary>
        private static IDictionary<SefrConstants.ParameterKeys, IParameterValue> parameterValueDictionary;

        #endregion


        #region Constructors

        public DetailModeLoadDelegaterH30()
        {

            // SetToRoom and SetToSpace both iterate this dictionary, so it must be filled here.
            // GetParameterValueDictionary reads SefrMaster.Current, which must therefore be
            // available whenever a delegater is constructed.
            parameterValueDictionary = GetParameterValueDictionary();

        }

        #endregion

        #region Methods

        /// <summary>
        /// Both conditions must hold, so a detail-mode project with any other BrarerexNumber is not
        /// handled here.
        /// </summary>
        public override bool IsValid(Project project)
        {
            return project.BuildingInfo.SelectionMode == ModelConstants.SelectionModes.Detail
                && project.BuildingInfo.BrarerexNumber == 2018;
        }

        public override void SetToRoom(Project project, Belnedex.Seacd.Model.Room room, Space space)
        {
            // The whole transfer runs as a lambda handed to ExceptionUtilities.Try. If one line
            // throws, the assignments after it are not reached within this call.
            ExceptionUtilities.Try(() =>
            {
                // 室データ取得
                var roomLoadValue = room.GetLoadValue();

                // 空間属性取得
                var revitLoadValueDictionary = this.GetSpaceLoadValueDictionary(space);

                // 負荷計算時刻の個別指定の値を取得
                var indoorCoolingSHTimeValue = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignPeakTimeString];
                // A non-blank peak-time string takes precedence: SetLoadTimeValue fills
                // IndoorCoolingSHTime from that string, and the four individual design values are
                // not read. Only when the converted string is null, empty or whitespace are
                // DesignValue1 to DesignValue4 copied into Value9, Value12, Value14 and Value16.
                if (!string.IsNullOrWhiteSpace(ConvertUtilities.ConvertToString(indoorCoolingSHTimeValue)))
                {
                    SefrUtilities.SetLoadTimeValue(ConvertUtilities.ConvertToString(indoorCoolingSHTimeValue), roomLoadValue.IndoorCoolingSHTime);
                }
                else
                {
                    // These indexer lookups cannot miss, because GetSpaceLoadValueDictionary adds
                    // an entry for every key in the static dictionary, and that includes every key
                    // read here.
                    var indoorCoolingSHTimeValue1 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue1];
                    roomLoadValue.IndoorCoolingSHTime.Value9 = ConvertUtilities.ToDecimal(indoorCoolingSHTimeValue1);

                    var indoorCoolingSHTimeValue2 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue2];
                    roomLoadValue.IndoorCoolingSHTime.Value12 = ConvertUtilities.ToDecimal(indoorCoolingSHTimeValue2);

                    var indoorCoolingSHTimeValue3 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue3];
                    roomLoadValue.IndoorCoolingSHTime.Value14 = ConvertUtilities.ToDecimal(indoorCoolingSHTimeValue3);

                    var indoorCoolingSHTimeValue4 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue4];
                    roomLoadValue.IndoorCoolingSHTime.Value16 = ConvertUtilities.ToDecimal(indoorCoolingSHTimeValue4);
                }

                // 負荷計算時刻の個別指定の値を取得
                var indoorCoolingLHTimeValue = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignPeakTimeString];
                // The IndoorCoolingLH series follows the same precedence rule. Here the blank
                // check calls ToString on the raw value, and ConvertToString is only applied to
                // the string that is passed for parsing.
                if (!string.IsNullOrWhiteSpace(indoorCoolingLHTimeValue?.ToString()))
                {
                    SefrUtilities.SetLoadTimeValue(ConvertUtilities.ConvertToString(indoorCoolingLHTimeValue), roomLoadValue.IndoorCoolingLHTime);
                }
                else
                {
                    var indoorCoolingLHTimeValue1 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue1];
                    roomLoadValue.IndoorCoolingLHTime.Value9 = ConvertUtilities.ToDecimal(indoorCoolingLHTimeValue1);

                    var indoorCoolingLHTimeValue2 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue2];
                    roomLoadValue.IndoorCoolingLHTime.Value12 = ConvertUtilities.ToDecimal(indoorCoolingLHTimeValue2);

                    var indoorCoolingLHTimeValue3 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue3];
                    roomLoadValue.IndoorCoolingLHTime.Value14 = ConvertUtilities.ToDecimal(indoorCoolingLHTimeValue3);

                    var indoorCoolingLHTimeValue4 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue4];
                    roomLoadValue.IndoorCoolingLHTime.Value16 = ConvertUtilities.ToDecimal(indoorCoolingLHTimeValue4);
                }
                
                // 室内暖房
                var indoorHeatingValue = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_IndoorHeatingDesignValue];
                // Heating is a single number rather than a time series, so it is copied directly,
                // with no choice between a string and individual values.
                roomLoadValue.IndoorHeating = ConvertUtilities.ToDecimal(indoorHeatingValue);


                // 外気
                var oac = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignPeakTimeString];
                // The OutdoorAirCooling series uses the same rule: a non-blank peak-time string
                // wins, and otherwise the four design values fill Value9 to Value16.
                if (!string.IsNullOrWhiteSpace(oac?.ToString()))
                {
                    SefrUtilities.SetLoadTimeValue(ConvertUtilities.ConvertToString(oac), roomLoadValue.OutdoorAirCoolingTime);
                }
                else
                {
                    var oac1 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue1];
                    roomLoadValue.OutdoorAirCoolingTime.Value9 = ConvertUtilities.ToDecimal(oac1);

                    var oac2 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue2];
                    roomLoadValue.OutdoorAirCoolingTime.Value12 = ConvertUtilities.ToDecimal(oac2);

                    var oac3 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue3];
                    roomLoadValue.OutdoorAirCoolingTime.Value14 = ConvertUtilities.ToDecimal(oac3);

                    var oac4 = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue4];
                    roomLoadValue.OutdoorAirCoolingTime.Value16 = ConvertUtilities.ToDecimal(oac4);
                }


                // 外気暖房
                var oah = revitLoadValueDictionary[SefrConstants.ParameterKeys.DesignConditions_OutdoorAirHeatingValue];
                // The peak-value and total keys that GetSpaceLoadValueDictionary also reads are
                // not used here. Those values flow only from room to space, in SetToSpace.
                roomLoadValue.OutdoorAirHeating = ConvertUtilities.ToDecimal(oah);
            });
        }


        /// <summary>
        /// 負荷UGが格納されているプロパティの値を取得する
        /// </summary>
        /// <param name="space"></param>
        /// <returns></returns>
        private IDictionary<SefrConstants.ParameterKeys,object> GetSpaceLoadValueDictionary(Space space)
        {
            // Produces one entry per key of the static dictionary, with each raw space value
            // converted to project units. Dictionary.Add cannot hit a repeated key here, because
            // the source keys come from a dictionary.
            var dict = new Dictionary<SefrConstants.ParameterKeys, object>();

            foreach (var parameterKvp in parameterValueDictionary)
            {
                // 室の属性を取得する
                var value = parameterKvp.Value.GetValue(space);

                // 内部単位に変換する
                var typeKey = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(parameterKvp.Key).UnitUid);
                // The unit type comes from the parameter map entry's UnitUid. SetToSpace performs
                // the inverse with ToRevitUnit and the same lookup, so a round trip uses one unit
                // per key.
                var convertedValue = ParameterUtilities.ToProjectUnit(value, typeKey);

                dict.Add(parameterKvp.Key, convertedValue);
            }

            return dict;
        }


        /// <summary>
        /// Public and static so SimpleModeLoadDelegaterPerUnitArea can reuse the same
        /// key-to-accessor mapping. Each call builds a fresh dictionary and pairs each listed key
        /// with the ParameterValue of its entry in SefrMaster.Current.ParameterMap.
        /// </summary>
        public static IDictionary<SefrConstants.ParameterKeys, IParameterValue> GetParameterValueDictionary()
        {
            var dict = new Dictionary<SefrConstants.ParameterKeys, IParameterValue>();

            // The list covers three groups, IndoorCoolingSH, IndoorCoolingLH and
            // OutdoorAirCooling, each with a peak-time string, four design values and a peak
            // value. It adds three indoor total values and the two heating values. A key added
            // here is read by SetToRoom, and is written by SetToSpace only if the room dictionary
            // also supplies it.
            var keys = new List<SefrConstants.ParameterKeys>()
            {
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignPeakTimeString,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue1,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue2,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue3,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue4,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHPeakValue,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignPeakTimeString,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue1,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue2,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue3,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue4,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHPeakValue,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue1,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue2,
                SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue3,
                SefrConstants.ParameterKeys.DesignConditions_IndoorHeatingDesignValue,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignPeakTimeString,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue1,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue2,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue3,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue4,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingPeakValue,
                SefrConstants.ParameterKeys.DesignConditions_OutdoorAirHeatingValue
            };

            // The keys must stay distinct, because Dictionary.Add throws on a duplicate.
            foreach (var key in keys)
            {
                var parameter = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(key);

                dict.Add(key, parameter.ParameterValue);
            }

            return dict;
        }


        /// <summary>
        /// 空間に入力されているデータを室へ逆転送する
        /// </summary>
        /// <param name="project"></param>
        /// <param name="room"></param>
        /// <param name="space"></param>
        public override void SetToSpace(Project project, Belnedex.Seacd.Model.Room room, Space space)
        {
            // The room's load value is first flattened into key/value pairs. The static dictionary
            // is then walked, so each pair is written through its matching accessor. Unlike
            // SetToRoom, this path is not wrapped in ExceptionUtilities.Try.
            var loadValue = room.GetLoadValue();
            var roomLoadValueDictionary = this.GetRoomLoadValueDictionary(loadValue);

            // パラメータ値シートに記載の項目のうち変更可能な項目について返送を行う
            foreach (var dictionaryValue in parameterValueDictionary)
            {
                // For this class the room dictionary supplies all 23 mapped keys, so every
                // parameter is written. The check matters when a room dictionary covers fewer
                // keys.
                if (roomLoadValueDictionary.ContainsKey(dictionaryValue.Key))
                {
                    var value = roomLoadValueDictionary[dictionaryValue.Key];
                    var unitType = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(dictionaryValue.Key).UnitUid);
                    var revitInputValue = ParameterUtilities.ToRevitUnit(value, unitType);

                    dictionaryValue.Value.SetValue(space, revitInputValue);
                }
            }
        }


        /// <summary>
        /// 室データ値を取得する
        /// </summary>
        /// <param name="loadValue"></param>
        /// <returns></returns>
        private IDictionary<SefrConstants.ParameterKeys, object> GetRoomLoadValueDictionary(ILoadValue loadValue)
        {
            var dict = new Dictionary<SefrConstants.ParameterKeys, object>();

            // Each time series contributes a formatted peak-time string plus its Value9, Value12,
            // Value14 and Value16 as DesignValue1 to DesignValue4. This is the reverse of the
            // mapping that SetToRoom applies.
            var indoorCooingSHTime = SefrUtilities.LoadTimeValueStringFormat(loadValue.IndoorCoolingSHTime);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignPeakTimeString, indoorCooingSHTime);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue1, loadValue.IndoorCoolingSHTime.Value9);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue2, loadValue.IndoorCoolingSHTime.Value12);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue3, loadValue.IndoorCoolingSHTime.Value14);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHDesignValue4, loadValue.IndoorCoolingSHTime.Value16);



            var Indoor = SefrUtilities.LoadTimeValueStringFormat(loadValue.IndoorCoolingLHTime);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignPeakTimeString, Indoor);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue1, loadValue.IndoorCoolingLHTime.Value9);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue2, loadValue.IndoorCoolingLHTime.Value12);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue3, loadValue.IndoorCoolingLHTime.Value14);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHDesignValue4, loadValue.IndoorCoolingLHTime.Value16);

            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorHeatingDesignValue, loadValue.IndoorHeating);



            var outdoorAirCoolingTime = SefrUtilities.LoadTimeValueStringFormat(loadValue.OutdoorAirCoolingTime);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignPeakTimeString, outdoorAirCoolingTime);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue1, loadValue.OutdoorAirCoolingTime.Value9);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue2, loadValue.OutdoorAirCoolingTime.Value12);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue3, loadValue.OutdoorAirCoolingTime.Value14);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingDesignValue4, loadValue.OutdoorAirCoolingTime.Value16);

            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirHeatingValue, loadValue.OutdoorAirHeating);


            // All three peak values are taken at the peak time of TotalCoolingTime, not at each
            // series' own peak. A series with no value at that time (null) contributes 0.
            var peakTIme = SefrUtilities.GetPeakTime(loadValue.TotalCoolingTime);
            var indoorShCooling = loadValue.IndoorCoolingSHTime.GetValue(peakTIme) ?? default(decimal);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingSHPeakValue, indoorShCooling);

            var indoorLhCooling = loadValue.IndoorCoolingLHTime.GetValue(peakTIme) ?? default(decimal);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingLHPeakValue, indoorLhCooling);

            var outdoorCooling = loadValue.OutdoorAirCoolingTime.GetValue(peakTIme) ?? default(decimal);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_OutdoorAirCoolingPeakValue, outdoorCooling);


            // 計算もやることにしました。
            var indoorCooling = indoorShCooling + indoorLhCooling;

            // Total design value 1 is the sum of the two indoor peak values; for example, 1200 and
            // 300 at the shared peak time give 1500. Totals 2 and 3 are always written as the
            // integer 0.
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue1, indoorCooling);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue2, 0);
            dict.Add(SefrConstants.ParameterKeys.DesignConditions_IndoorCoolingTotalDesignValue3, 0);

            return dict;
        }

        #endregion
    }
}
