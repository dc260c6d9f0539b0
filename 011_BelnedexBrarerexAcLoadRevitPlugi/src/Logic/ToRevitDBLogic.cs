/*
 * Writes room conditions and computed heating and cooling loads from the in-memory model on
 * Application back into Revit MEP spaces. ToRevitEventRaise raises a Revit external event, and
 * ToRevitExternalEvent.Execute later calls ToRevitExecute. ToRevitExecute checks the shared state
 * on Application, opens one transaction, and matches each space to a model room by unique id, then
 * to a room load by room ID. For each match, setSpaceRoomData and setSpaceLodaData build a
 * dictionary from shared-parameter keys to values. setParameterValue writes that dictionary,
 * converting units and also setting the space's design loads. The model data is then saved with
 * the document before commit.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic
{
    public static class ToRevitDBLogic
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only raises the event. In Revit's external-event model the handler's Execute runs later
        /// in an API context, not inside this call; exceptions from Raise are handled by
        /// ExceptionUtility.Try.
        /// </summary>
        public static void ToRevitEventRaise()
        {
            ExceptionUtility.Try(() =>
            {
                Application.ToRevitEvent.Raise();
            });

        }
        public static void ToRevitExecute()
        {
            logger.Info(LogUtility.GetStartLog());
            // Sets the group under which per-space exceptions are collected; it is cleared in the
            // finally block.
            ExceptionManager.CurrentGroupName = SfRConst.ExceptionGroup_Revit連携;

            // Returns without changes when there is no model data or document, when the document
            // is no longer valid or is read-only, or when it is already modifiable, meaning a
            // transaction is open and a new one could not start.
            if (Application.BrarerexModelData == null
                || Application.BrarerexModelData.AlmDocument == null
                || Application.RvtDocument == null
                || !Application.RvtDocument.IsValidObject
                || Application.RvtDocument.IsModifiable
                || Application.RvtDocument.IsReadOnly)
            {
                return;
            }

            // The transaction name is a formatted localized message, and all writes below belong
            // to this single transaction.
            using (Transaction transaction = new Transaction(Application.RvtDocument, StringUtility.GetMessage(RevitMessage.トランザクション_BRAREREX_ToRevit_開始, RevitMessage.製品名_BRAREREX)))
            {
                transaction.Start();
                try
                {

                    var spaces = RevitUtilities.GetSpaces(Application.RvtUIDocument.Document);
                    foreach (var space in spaces)
                    {
                        // Each space's work runs through ExceptionManager.Try with the space and a
                        // key creator; the collected messages are shown in the finally block.
                        ExceptionManager.Try(logger, "ToRevitExecute", space, () =>
                        {
                            // If several rooms share the same RevitUID, only the first one is
                            // used; spaces with no matching room are skipped.
                            var brarerexRoom = Application.BrarerexModelData.AlmDocument.Rooms.FirstOrDefault(room => room.RevitUID == space.UniqueId);
                            if (brarerexRoom == null)
                            {
                                return;
                            }
                            // Room data is written before the load lookup, so a space that has a
                            // room but no room load still gets its room parameters.
                            setSpaceRoomData(space, brarerexRoom);
                            // The load is matched through the room's ID, not the space id; the
                            // first match wins.
                            var brarerexLoad = Application.BrarerexModelData.AlmDocument.RoomLoads.FirstOrDefault(load => load.RoomID == brarerexRoom.ID);
                            if (brarerexLoad == null)
                            {
                                return;
                            }
                            setSpaceLodaData(space, brarerexLoad);
                        }, BrarerexExceptionManagerKeyCreator.CreateKey);

                    }
                    // Saving happens inside the open transaction, so a later exception rolls it
                    // back together with the parameter writes.
                    SfRUtils.SaveBrarerexExStorage(Application.RvtDocument, Application.BrarerexModelData);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                    // The rollback undoes every space write and the save, and the exception is
                    // then rethrown to the caller.
                    transaction.RollBack();
                    throw;
                }
                finally
                {
                    // Runs on both success and failure, so collected per-space messages are always
                    // shown before the group name is cleared.
                    SfRUtils.ShowExceptionManagerMessage(logger);
                    ExceptionManager.CurrentGroupName = "";
                }
            }
            logger.Info(LogUtility.GetEndLog());
        }
        /// <summary>
        /// Maps room properties to shared-parameter keys. Summer-corrected indoor dry-bulb and RH
        /// feed the cooling keys, and winter values feed the heating keys. Values are stored as
        /// object; setParameterValue does unit conversion per key.
        /// </summary>
        private static void setSpaceRoomData(Space space, global::Belnedex.Brarerex.AcLoad6.Model.Entity.Room room)
        {
            var setParameterDic = new Dictionary<SfRConst.GuidParameterKeys, object>();
            setParameterDic[SfRConst.GuidParameterKeys.人員密度] = room.HumanLoadPeopleDensity;
            setParameterDic[SfRConst.GuidParameterKeys.人数] = room.HumanLoadPeopleCount;
            setParameterDic[SfRConst.GuidParameterKeys.人体潜熱] = room.HumanLoadLH;
            setParameterDic[SfRConst.GuidParameterKeys.人体顕熱] = room.HumanLoadSH;
            setParameterDic[SfRConst.GuidParameterKeys.単位面積照明負荷] = room.LightingLoadPowerConsumptionPerSquareMeter;
            setParameterDic[SfRConst.GuidParameterKeys.単位面積OA負荷] = room.OtherLoadOAPowerConsumption;
            setParameterDic[SfRConst.GuidParameterKeys.設計用冷房温度] = room.IndoorConditionCorrectedDB(global::Belnedex.Brarerex.AcLoad6.Model.SeasonType.Summer);
            setParameterDic[SfRConst.GuidParameterKeys.設計用冷房湿度] = room.IndoorConditionCorrectedRH(global::Belnedex.Brarerex.AcLoad6.Model.SeasonType.Summer);
            setParameterDic[SfRConst.GuidParameterKeys.設計用暖房温度] = room.IndoorConditionCorrectedDB(global::Belnedex.Brarerex.AcLoad6.Model.SeasonType.Winter);
            setParameterDic[SfRConst.GuidParameterKeys.設計用暖房湿度] = room.IndoorConditionCorrectedRH(global::Belnedex.Brarerex.AcLoad6.Model.SeasonType.Winter);
            setParameterDic[SfRConst.GuidParameterKeys.外気量] = room.OutdoorAirPerRoom;
            setParameterValue(space, setParameterDic);
        }
        private static void setSpaceLodaData(Space space, RoomLoad brarerexLoad)
        {
            // The hour at which summer total heat peaks. It selects the hour for the unsuffixed
            // cooling SH, LH and TH keys and for the outdoor cooling load; the per-hour keys use
            // fixed 9, 12, 14 and 16 o'clock.
            var calTimeType = brarerexLoad?.LoadTotal?.LoadTotal?.SummerTHMaxTime();
            var setParameterDic = new Dictionary<SfRConst.GuidParameterKeys, object>();
            var indoor = brarerexLoad?.LoadTotal?.IndoorLoadTotal;
            // Without indoor totals no indoor keys are added, so those space parameters keep
            // whatever values they had.
            if (indoor != null)
            {
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房SH] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, calTimeType.Value);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房SH_9時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time9h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房SH_12時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time12h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房SH_14時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time14h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房SH_16時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time16h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房LH] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, calTimeType.Value);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房LH_9時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time9h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房LH_12時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time12h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房LH_14時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time14h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房LH_16時] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time16h);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_冷房TH] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, calTimeType.Value);
                // Heating keys all use WinterMaxTime rather than a computed peak hour.
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_暖房SH] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.WinterMaxTime);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_暖房LH] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.WinterMaxTime);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_暖房TH] = indoor.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.WinterMaxTime);

                // Besides the numeric parameters, the four hourly values are also stored as a
                // single semicolon-joined string.
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_時刻別冷房SH] = loadValueStringFormat(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualSensibleHeat, brarerexLoad?.LoadTotal?.IndoorLoadTotal);
                setParameterDic[SfRConst.GuidParameterKeys.室内負荷_時刻別冷房LH] = loadValueStringFormat(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.EqualLatentHeat, brarerexLoad?.LoadTotal?.IndoorLoadTotal);
            }
            var outdoorAir = brarerexLoad?.LoadTotal?.OutdoorAirLoad;
            // The outdoor-air block follows the same pattern as the indoor one, but uses only
            // total heat.
            if (outdoorAir != null)
            {
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_冷房外気負荷] = outdoorAir.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, calTimeType.Value);
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_暖房外気負荷] = outdoorAir.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.WinterMaxTime);
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_冷房_9時] = outdoorAir.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time9h);
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_冷房_12時] = outdoorAir.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time12h);
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_冷房_14時] = outdoorAir.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time14h);
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_冷房_16時] = outdoorAir.Value(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time16h);
                setParameterDic[SfRConst.GuidParameterKeys.外気負荷_時刻別冷房] = loadValueStringFormat(global::Belnedex.Brarerex.AcLoad6.Model.HeatType.TotalHeat, brarerexLoad?.LoadTotal?.OutdoorAirLoad);
            }
            // If neither block ran, the dictionary is empty and nothing is written for this space.
            setParameterValue(space, setParameterDic);
        }
        private static void setParameterValue(Space space, IDictionary<SfRConst.GuidParameterKeys, object> setParameterDic)
        {
            foreach (var val in setParameterDic)
            {
                // The key's integer value selects the shared-parameter definition from the
                // parameter master map.
                var parameterValue = SfrParameterMaster.Current.ParameterMaster.SharedParameterMap.TryItem((int)val.Key);
                // The unit type comes from the parameter definition's unit uid. When it is None,
                // the value is written as-is, for example the semicolon-joined strings.
                var unitType = SfRUtils.ToUnitTypeKey(parameterValue.Parameter.UnitUid);
                if (unitType != UnitTypeKeys.None)
                {
                    // Numeric values are converted into Revit's internal units before writing.
                    double numValue = ParameterUtilities.ToRevitUnitAsDouble(val.Value, unitType);
                    parameterValue.SetValue(space, numValue);
                    // The two total-heat keys also set the space's built-in design cooling and
                    // heating loads with the same converted number. This happens only when the
                    // parameter has a unit type.
                    if (val.Key == SfRConst.GuidParameterKeys.室内負荷_冷房TH)
                    {
                        space.DesignCoolingLoad = numValue;
                    }
                    else if (val.Key == SfRConst.GuidParameterKeys.室内負荷_暖房TH)
                    {
                        space.DesignHeatingLoad = numValue;
                    }
                }
                else
                {
                    parameterValue.SetValue(space, val.Value);
                }
            }
        }
        /// <summary>
        /// Returns the 9, 12, 14 and 16 o'clock values for heatType joined with semicolons, using 0
        /// for any missing value. For example, 1200, null, 1800 and 1600 give "1200;0;1800;1600".
        /// Decimals are formatted with the current culture, and a null input gives an empty string
        /// rather than zeros.
        /// </summary>
        private static string loadValueStringFormat(global::Belnedex.Brarerex.AcLoad6.Model.HeatType heatType, global::Belnedex.Brarerex.AcLoad6.Model.Entity.LoadValue loadTimeValue)
        {
            if (loadTimeValue == null)
            {
                return "";
            }
            var values = new List<decimal>() {
                loadTimeValue.Value(heatType, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time9h).GetValueOrDefault(),
                loadTimeValue.Value(heatType, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time12h).GetValueOrDefault(),
                loadTimeValue.Value(heatType, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time14h).GetValueOrDefault(),
                loadTimeValue.Value(heatType, global::Belnedex.Brarerex.AcLoad6.Model.CalcTimeType.Time16h).GetValueOrDefault(),
            };

            return string.Join(";", values);
        }
    }
    /// <summary>
    /// Revit external-event handler: Revit calls Execute when the event is raised, and that call
    /// runs the whole write-back.
    /// </summary>
    public class ToRevitExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
    {
        /// <summary>
        /// 外部イベントの実行
        /// </summary>
        /// <remarks>
        /// IWin32Windowの実行が禁止されているため
        /// TransactionでCatchしない。
        /// </remarks>
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            try
            {
                // Exceptions from the write-back propagate unchanged to Revit.
                ToRevitDBLogic.ToRevitExecute();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the fixed name Revit uses to identify this handler.
        /// </summary>
        public string GetName()
        {
            return "ToRevit Event";
        }
    }
}
