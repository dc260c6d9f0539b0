/*
 * Moves detailed-mode room load values between a Seacd Room's load result and the Revit Space
 * parameters listed in SefrMaster.Current.ParameterMap, for projects that IsValid accepts. The
 * constructor builds a key-to-parameter mapping into a static field. SetToRoom reads every mapped
 * Space parameter, converts it to project units and fills the room's load result. SetToSpace
 * builds the same keys from the load result, converts them to Revit units and writes them back.
 * Each cooling load is held both as one combined text value and as four per-hour values, and
 * reading prefers the combined text when it is not blank.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Revit.Unit.Model;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlriDex.Revit.Model;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// R03年度登録対応 詳細モード室負荷読込用
    /// </summary>
    public class DetailModeLoadDelegaterR03 : SpaceParameterDelegaterBase
    {
        /// <summary>
        /// パラメータマッピング情報
        /// </summary>
        private static IDictionary<SefrConstants.ParameterKeys, IParameterValue> parameterValueDictionary;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailModeLoadDelegaterR03()
        {
            // The field is static, so each new instance rebuilds it from the ParameterMap that is
            // current at that moment, and every instance then shares the latest mapping. SetToRoom
            // and SetToSpace both depend on it having been built.
            parameterValueDictionary = GetParameterValueDictionary();
        }

        /// <summary>
        /// 有効性チェック
        /// </summary>
        /// <param name="project">対象年度のプロジェクト</param>
        /// <returns></returns>
        public override bool IsValid(Belnedex.Seacd.Model.Project project)
        {
            // 対象年度は元データの詳細モードかつ2021年度（R03）

            return (project.BuildingInfo.SelectionMode == ModelConstants.SelectionModes.DetailedModel && project.BuildingInfo.BrarerexNumber == 2021);
        }

        /// <summary>
        /// 部屋設定
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="room">部屋</param>
        /// <param name="space">スペース</param>
        public override void SetToRoom(Belnedex.Seacd.Model.Project project, Belnedex.Seacd.Model.Room room, Autodesk.Revit.DB.Mechanical.Space space)
        {
            // Everything below, including the lookups and unit conversions, runs inside
            // ExceptionUtilities.Try; SetToSpace has no such wrapper.
            ExceptionUtilities.Try(() =>
            {
                var loadResult = room.GetLoadValue();

                // Every key read below is in the mapping list, so the indexer lookups on
                // spaceLoadValues find an entry for each key.
                var spaceLoadValues = GetSpaceLoadValueDictionary(space);

                //（２）機器負荷計算書：冷房＿SH冷房室負荷）
                var coolingSH = spaceLoadValues[SefrConstants.ParameterKeys.冷房SH冷房室負荷];
                // When the combined text is present, SetLoadTimeValue parses it into the whole
                // time series; a null or blank value falls back to reading the four separate hour
                // parameters.
                if (!string.IsNullOrWhiteSpace(ConvertUtilities.ConvertToString(coolingSH)))
                {
                    SefrUtilities.SetLoadTimeValue(ConvertUtilities.ConvertToString(coolingSH), loadResult.IndoorCoolingSHTime);
                }
                else
                {
                    // The key ending in 12時 fills Value9, 13時 fills Value12, 14時 fills Value14 and
                    // 16時 fills Value16. GetRoomLoadValueDictionary uses the same pairing, so a
                    // write followed by a read puts each value back in the same slot.
                    var tmp9 = spaceLoadValues[SefrConstants.ParameterKeys.冷房SH時刻A12時];
                    loadResult.IndoorCoolingSHTime.Value9 = ConvertUtilities.ToDecimal(tmp9);

                    var tmp12 = spaceLoadValues[SefrConstants.ParameterKeys.冷房SH時刻B13時];
                    loadResult.IndoorCoolingSHTime.Value12 = ConvertUtilities.ToDecimal(tmp12);

                    var tmp14 = spaceLoadValues[SefrConstants.ParameterKeys.冷房SH時刻C14時];
                    loadResult.IndoorCoolingSHTime.Value14 = ConvertUtilities.ToDecimal(tmp14);

                    var tmp16 = spaceLoadValues[SefrConstants.ParameterKeys.冷房SH時刻D16時];
                    loadResult.IndoorCoolingSHTime.Value16 = ConvertUtilities.ToDecimal(tmp16);
                }

                //（２）機器負荷計算書：冷房＿LH冷房室負荷）
                var coolingLH = spaceLoadValues[SefrConstants.ParameterKeys.冷房LH冷房室負荷];
                // Same rule as the SH block: non-blank combined text wins over the four hour
                // parameters.
                if (!string.IsNullOrWhiteSpace(coolingLH?.ToString()))
                {
                    SefrUtilities.SetLoadTimeValue(ConvertUtilities.ConvertToString(coolingLH), loadResult.IndoorCoolingLHTime);
                }
                else
                {
                    var tmp9 = spaceLoadValues[SefrConstants.ParameterKeys.冷房LH時刻A12時];
                    loadResult.IndoorCoolingLHTime.Value9 = ConvertUtilities.ToDecimal(tmp9);

                    var tmp12 = spaceLoadValues[SefrConstants.ParameterKeys.冷房LH時刻B13時];
                    loadResult.IndoorCoolingLHTime.Value12 = ConvertUtilities.ToDecimal(tmp12);

                    var tmp14 = spaceLoadValues[SefrConstants.ParameterKeys.冷房LH時刻C14時];
                    loadResult.IndoorCoolingLHTime.Value14 = ConvertUtilities.ToDecimal(tmp14);

                    var tmp16 = spaceLoadValues[SefrConstants.ParameterKeys.冷房LH時刻D16時];
                    loadResult.IndoorCoolingLHTime.Value16 = ConvertUtilities.ToDecimal(tmp16);
                }

                //（２）機器負荷計算書：冷房＿外気冷房負荷）
                var coolingOutSide = spaceLoadValues[SefrConstants.ParameterKeys.冷房外気冷房負荷];
                // Same rule again for the outdoor-air cooling series.
                if (!string.IsNullOrWhiteSpace(coolingOutSide?.ToString()))
                {
                    SefrUtilities.SetLoadTimeValue(ConvertUtilities.ConvertToString(coolingOutSide), loadResult.OutdoorAirCoolingTime);
                }
                else
                {
                    var tmp9 = spaceLoadValues[SefrConstants.ParameterKeys.冷房外気12時];
                    loadResult.OutdoorAirCoolingTime.Value9 = ConvertUtilities.ToDecimal(tmp9);

                    var tmp12 = spaceLoadValues[SefrConstants.ParameterKeys.冷房外気13時];
                    loadResult.OutdoorAirCoolingTime.Value12 = ConvertUtilities.ToDecimal(tmp12);

                    var tmp14 = spaceLoadValues[SefrConstants.ParameterKeys.冷房外気14時];
                    loadResult.OutdoorAirCoolingTime.Value14 = ConvertUtilities.ToDecimal(tmp14);

                    var tmp16 = spaceLoadValues[SefrConstants.ParameterKeys.冷房外気16時];
                    loadResult.OutdoorAirCoolingTime.Value16 = ConvertUtilities.ToDecimal(tmp16);
                }

                //（２）機器負荷計算書：暖房負荷（w）
                var heating = spaceLoadValues[SefrConstants.ParameterKeys.暖房];
                // Heating and outdoor-air heating are single values with no per-hour breakdown, so
                // they are taken straight from their parameters.
                loadResult.IndoorHeating = ConvertUtilities.ToDecimal(heating);

                //（２）機器負荷計算書：外気暖房負荷（w）
                var outSideHeating = spaceLoadValues[SefrConstants.ParameterKeys.外気暖房];
                loadResult.OutdoorAirHeating = ConvertUtilities.ToDecimal(outSideHeating);
            });
        }

        /// <summary>
        /// スペースに設定されている室負荷Dictionaryを取得
        /// </summary>
        /// <param name="space">スペース</param>
        /// <returns>室負荷Dictionay</returns>
        private IDictionary<SefrConstants.ParameterKeys, object> GetSpaceLoadValueDictionary(Autodesk.Revit.DB.Mechanical.Space space)
        {
            var values = new Dictionary<SefrConstants.ParameterKeys, object>();
            foreach (var kv in parameterValueDictionary)
            {
                var value = kv.Value.GetValue(space);

                // 現在表示しているプロジェクトの単位系のパラメータに変更する
                var unitType = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(kv.Key).UnitUid);
                // Each raw value is converted to the project's display units using the unit
                // recorded for its key in the ParameterMap. This is the reverse of the ToRevitUnit
                // step in SetToSpace.
                var newValue = AlriDex.Revit.Logic.ParameterUtilities.ToProjectUnit(value, unitType);

                //値のディクショナリに値を格納
                values.Add(kv.Key, newValue);
            }

            return values;
        }

        /// <summary>
        /// パラメータ値取得用
        /// </summary>
        public static IDictionary<SefrConstants.ParameterKeys, IParameterValue> GetParameterValueDictionary()
        {
            // 室負荷設定に用いるRevit室パラメータをSefrMaster.Current.ParameterMapから取得する
            var values = new Dictionary<SefrConstants.ParameterKeys, IParameterValue>();
            // These 21 keys decide which Space parameters are read and written. SetToSpace skips a
            // key missing from this list, and SetToRoom would fail looking it up. Listing the same
            // key twice would make values.Add throw.
            List<SefrConstants.ParameterKeys> keys = new List<SefrConstants.ParameterKeys>
            {
                SefrConstants.ParameterKeys.冷房SH冷房室負荷,
                SefrConstants.ParameterKeys.冷房SH時刻A12時,
                SefrConstants.ParameterKeys.冷房SH時刻B13時,
                SefrConstants.ParameterKeys.冷房SH時刻C14時,
                SefrConstants.ParameterKeys.冷房SH時刻D16時,
                SefrConstants.ParameterKeys.冷房SH結果に記載するもの,
                SefrConstants.ParameterKeys.冷房LH冷房室負荷,
                SefrConstants.ParameterKeys.冷房LH時刻A12時,
                SefrConstants.ParameterKeys.冷房LH時刻B13時,
                SefrConstants.ParameterKeys.冷房LH時刻C14時,
                SefrConstants.ParameterKeys.冷房LH時刻D16時,
                SefrConstants.ParameterKeys.冷房LH結果に記載するもの,
                SefrConstants.ParameterKeys.冷房SH最大,
                SefrConstants.ParameterKeys.暖房,
                SefrConstants.ParameterKeys.冷房外気冷房負荷,
                SefrConstants.ParameterKeys.冷房外気12時,
                SefrConstants.ParameterKeys.冷房外気13時,
                SefrConstants.ParameterKeys.冷房外気14時,
                SefrConstants.ParameterKeys.冷房外気16時,
                SefrConstants.ParameterKeys.冷房外気結果に記載するもの,
                SefrConstants.ParameterKeys.外気暖房,
            };

            foreach (var key in keys)
            {
                // The mapping is taken from SefrMaster.Current at call time, so it reflects
                // whichever master is current when the delegater is constructed.
                var pm = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(key);
                values.Add(key, pm.ParameterValue);
            }

            return values;
        }

        /// <summary>
        /// スペースに値を設定する
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="room">部屋</param>
        /// <param name="space">スペース</param>
        public override void SetToSpace(Belnedex.Seacd.Model.Project project, Belnedex.Seacd.Model.Room room, Autodesk.Revit.DB.Mechanical.Space space)
        {
            var loadResult = room.GetLoadValue();

            // 単位系パラメータ用の共通化された値に変更する
            var loadValues = GetRoomLoadValueDictionary(loadResult);

            // Only keys present in both the mapping and the load dictionary are written; any other
            // key is skipped, not cleared on the space.
            foreach (var kv in parameterValueDictionary)
            {
                if (!loadValues.ContainsKey(kv.Key))
                {
                    continue;
                }

                // 現在表示しているプロジェクトの単位系のパラメータに変更する
                var value = loadValues[kv.Key];
                var unitType = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(kv.Key).UnitUid);
                // Values go out in Revit's internal units, converted with the same per-key unit as
                // the read path.
                var newValue = AlriDex.Revit.Logic.ParameterUtilities.ToRevitUnit(value, unitType);

                kv.Value.SetValue(space, newValue);
            }
        }

        /// <summary>
        /// 部屋の室負荷を取得する
        /// </summary>
        /// <param name="loadValue">室負荷</param>
        /// <returns>室負荷Dictionary</returns>
        private IDictionary<SefrConstants.ParameterKeys, object> GetRoomLoadValueDictionary(ILoadValue loadValue)
        {
            var values = new Dictionary<SefrConstants.ParameterKeys, object>();

            // 冷房顕熱冷房室負荷Dictionary
            var sLoadValue = SefrUtilities.LoadTimeValueStringFormat(loadValue.IndoorCoolingSHTime);
            // Both the combined text and the four hour values are written, so SetToRoom can read
            // either form back.
            values.Add(SefrConstants.ParameterKeys.冷房SH冷房室負荷, sLoadValue);
            values.Add(SefrConstants.ParameterKeys.冷房SH時刻A12時, loadValue.IndoorCoolingSHTime.Value9);
            values.Add(SefrConstants.ParameterKeys.冷房SH時刻B13時, loadValue.IndoorCoolingSHTime.Value12);
            values.Add(SefrConstants.ParameterKeys.冷房SH時刻C14時, loadValue.IndoorCoolingSHTime.Value14);
            values.Add(SefrConstants.ParameterKeys.冷房SH時刻D16時, loadValue.IndoorCoolingSHTime.Value16);

            //// 冷房潜熱冷房室負荷Dictionary
            var lLoadValue = SefrUtilities.LoadTimeValueStringFormat(loadValue.IndoorCoolingLHTime);
            values.Add(SefrConstants.ParameterKeys.冷房LH冷房室負荷, lLoadValue);
            values.Add(SefrConstants.ParameterKeys.冷房LH時刻A12時, loadValue.IndoorCoolingLHTime.Value9);
            values.Add(SefrConstants.ParameterKeys.冷房LH時刻B13時, loadValue.IndoorCoolingLHTime.Value12);
            values.Add(SefrConstants.ParameterKeys.冷房LH時刻C14時, loadValue.IndoorCoolingLHTime.Value14);
            values.Add(SefrConstants.ParameterKeys.冷房LH時刻D16時, loadValue.IndoorCoolingLHTime.Value16);

            //// 暖房室負荷Dictionary
            values.Add(SefrConstants.ParameterKeys.暖房, loadValue.IndoorHeating);

            //// 外気冷房負荷時Dictionary
            var oLoadValue = SefrUtilities.LoadTimeValueStringFormat(loadValue.OutdoorAirCoolingTime);
            values.Add(SefrConstants.ParameterKeys.冷房外気冷房負荷, oLoadValue);
            values.Add(SefrConstants.ParameterKeys.冷房外気12時, loadValue.OutdoorAirCoolingTime.Value9);
            values.Add(SefrConstants.ParameterKeys.冷房外気13時, loadValue.OutdoorAirCoolingTime.Value12);
            values.Add(SefrConstants.ParameterKeys.冷房外気14時, loadValue.OutdoorAirCoolingTime.Value14);
            values.Add(SefrConstants.ParameterKeys.冷房外気16時, loadValue.OutdoorAirCoolingTime.Value16);

            //// 外気暖房室負荷Dictionary
            values.Add(SefrConstants.ParameterKeys.外気暖房, loadValue.OutdoorAirHeating);

            //// 冷房顕熱&潜熱冷房室負荷結果に記載するもの
            var peakTimeType = SefrUtilities.GetPeakTime(loadValue.TotalCoolingTime);
            // The peak hour is chosen from the total cooling series and then applied to the SH, LH
            // and outdoor series. All three result values therefore refer to the same hour, even
            // if one of them peaks at another time. A missing value at that hour becomes 0.
            var shLoadPeak = loadValue.IndoorCoolingSHTime.GetValue(peakTimeType).GetValueOrDefault();
            values.Add(SefrConstants.ParameterKeys.冷房SH結果に記載するもの, shLoadPeak);

            var lhLoadPeak = loadValue.IndoorCoolingLHTime.GetValue(peakTimeType).GetValueOrDefault();
            values.Add(SefrConstants.ParameterKeys.冷房LH結果に記載するもの, lhLoadPeak);

            var ooLoadPeak = loadValue.OutdoorAirCoolingTime.GetValue(peakTimeType).GetValueOrDefault();
            values.Add(SefrConstants.ParameterKeys.冷房外気結果に記載するもの, ooLoadPeak);

            // 冷房顕熱&潜熱最大Dictionary
            var totalCoolingMax = shLoadPeak + lhLoadPeak;
            // Example: SH 1200 and LH 300 at the peak hour give 1500 for 冷房SH最大; outdoor air is
            // not added in.
            values.Add(SefrConstants.ParameterKeys.冷房SH最大, totalCoolingMax);

            // 冷房最大時刻
            // ※Revitパラメータは数値だが、簡易版のパラメータは文字列なので注意。R03～は不要になった。
            values.Add(SefrConstants.ParameterKeys.冷房SH最大時刻, 0);
            // Neither time key is in the mapping list, so SetToSpace does not write these zeros to
            // the space.
            values.Add(SefrConstants.ParameterKeys.冷房LH最大時刻, 0);


            return values;
        }

    }
}
