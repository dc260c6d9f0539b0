/*
 * Converts the analytical spaces of a Revit energy analysis model into spaces of a surface-model
 * document. The constructor keeps two caller-supplied maps. It also resolves, once, a shared
 * parameter for every key of the private enum. Analyze walks each analytical space and hands it to
 * analyzeSpace, which creates the surface space and records its id in SpaceIdDict. It then fills
 * floor height, number, name, zone, airflow and area from the Revit Space element, and lastly
 * calls convertRevitSpaceToSfRSpace for the parameter-driven loads and set points. Every level a
 * space sits on must already be present in the level map.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Parameter;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Collection = System.Collections;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer
{
    /// <summary>
    /// 空間解析クラス
    /// </summary>
    class SpaceAnalyzer
    {
        /// <summary>
        /// ログ
        /// </summary>
        private ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);
        /// <summary>
        /// 階ElementId変換用辞書
        /// </summary>
        private Dictionary<int, int> levelElemId { get; set; } = new Dictionary<int, int>();
        /// <summary>
        /// 空間IDDict
        /// </summary>
        public Dictionary<int, int> SpaceIdDict { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// パラメータ
        /// </summary>
        private IDictionary<ParameterKeyEnum, IParameterValue> parameters { get; set; }

        /// <summary>
        /// 取得するパラメータenum
        /// </summary>
        private enum ParameterKeyEnum
        {
            /// <summary>
            /// The numeric values only fix the order in which convertRevitSpaceToSfRSpace visits
            /// the keys, with ceiling height first. They are not the ids used to look up the shared
            /// parameters; those come from the dictionary in getParameterValueDictionary.
            /// </summary>
            天井高_長さ = 0,
            人員密度 = 1,
            人数 = 2,
            人体顕熱 = 3,
            人体潜熱 = 4,
            単位面積照明負荷 = 5,
            単位面積OA負荷 = 6,
            設計用冷房温度 = 7,
            設計用冷房湿度 = 8,
            設計用暖房温度 = 9,
            設計用暖房湿度 = 10,
            外気量 = 11,
        }

        /// <summary>
        /// パラメータ値辞書取得
        /// </summary>
        /// <returns></returns>
        private IDictionary<ParameterKeyEnum, IParameterValue> getParameterValueDictionary()
        {
            // Maps each key to its id in the shared parameter map, and these ids differ from the
            // enum values: 人体顕熱 is 3 in the enum but is looked up as 5. A new enum member needs an
            // entry here, or indexing parameters in convertRevitSpaceToSfRSpace throws
            // KeyNotFoundException.
            var parameterKeyDict = new Dictionary<ParameterKeyEnum, int>
            {
                { ParameterKeyEnum.天井高_長さ, 1 },
                { ParameterKeyEnum.人員密度, 2 },
                { ParameterKeyEnum.人数, 3 },
                { ParameterKeyEnum.人体顕熱, 5 },
                { ParameterKeyEnum.人体潜熱, 6 },
                { ParameterKeyEnum.単位面積照明負荷, 4 },
                { ParameterKeyEnum.単位面積OA負荷, 7 },
                { ParameterKeyEnum.設計用冷房温度, 8 },
                { ParameterKeyEnum.設計用冷房湿度, 9 },
                { ParameterKeyEnum.設計用暖房温度, 10 },
                { ParameterKeyEnum.設計用暖房湿度, 11 },
                { ParameterKeyEnum.外気量, 12 }
            };

            var dic = new Dictionary<ParameterKeyEnum, IParameterValue>();
            foreach (var item in parameterKeyDict)
            {
                // The source dictionary cannot hold duplicate keys, so Add never throws here and
                // exactly one entry is stored per key.
                dic.Add(
                    item.Key,
                    SfrParameterMaster.Current.ParameterMaster.SharedParameterMap.TryItem(item.Value)
                    );
            }

            return dic;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="levelElemId"></param>
        /// <param name="spaceIdDict"></param>
        public SpaceAnalyzer(Dictionary<int, int> levelElemId, Dictionary<int, int> spaceIdDict)
        {
            logger.Info(LogUtility.GetStartLog("levelElemId:{0} - spaceIdDict:{1}", levelElemId, spaceIdDict));
            // The dictionaries are stored by reference, not copied, so ids added to SpaceIdDict
            // during analysis also appear in the caller's dictionary.
            this.levelElemId = levelElemId;
            this.SpaceIdDict = spaceIdDict;
            // Parameter definitions are read from SfrParameterMaster.Current at construction time,
            // not once per space.
            parameters = getParameterValueDictionary();
            logger.Info(LogUtility.GetEndLog("levelElemId:{0} - spaceIdDict:{1}", levelElemId, spaceIdDict));
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="surfaceDocument"></param>
        /// <param name="energyAnalysis"></param>
        /// <param name="ceilingHeightParameterName"></param>
        public void Analyze(Document revitDocument, AlriDex.SurfaceModel.Document surfaceDocument, EnergyAnalysisDetailModel energyAnalysis, string ceilingHeightParameterName)
        {
            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - surfaceDocument:{1} - energyAnalysis:{2}", revitDocument, surfaceDocument, energyAnalysis));

            // Each space is processed in its own ExceptionManager.Try call, which receives the
            // logger, the space and the key creator. This loop itself catches nothing.
            foreach (EnergyAnalysisSpace revitSp in energyAnalysis.GetAnalyticalSpaces())
            {
                ExceptionManager.Try(
                    logger,
                    $"Analyze",
                    revitSp,
                    () =>
                    {
                        this.analyzeSpace(revitDocument, surfaceDocument, revitSp, ceilingHeightParameterName);
                    },
                    BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - surfaceDocument:{1} - energyAnalysis:{2}", revitDocument, surfaceDocument, energyAnalysis));
        }

        #region privateメソッド

        /// <summary>
        /// 空間解析
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="surfaceDocument"></param>
        /// <param name="revitSpace"></param>
        /// <param name="ceilingHeightParameterName"></param>
        private void analyzeSpace(Document revitDocument, AlriDex.SurfaceModel.Document surfaceDocument, EnergyAnalysisSpace revitSpace, string ceilingHeightParameterName)
        {
            //Spaceの取得
            var setSpace = new global::AlriDex.SurfaceModel.Space();
            // A next id of 7, for example, gives the surface id sp-7, and SpaceIdDict maps the
            // Revit analytical space id to 7.
            var nextId = surfaceDocument.GetNextId(AlriDex.SurfaceModel.Document.IdGenerateKey.Space);
            setSpace.Id = "sp-" + nextId;
            // Dictionary.Add throws if the same Revit space id is seen twice. In that case an id
            // has already been drawn, but the space is not added to Spaces.
            SpaceIdDict.Add(revitSpace.Id.IntegerValue, nextId);

            // The space is added before the Revit element is checked. A space whose element or
            // level is missing therefore stays in Spaces and SpaceIdDict with only its Id set.
            surfaceDocument.Spaces.Add(setSpace);

            #region 取得
            // The analytical space points to its Revit Space through CADObjectUniqueId. The
            // explicit cast throws InvalidCastException if that element is not a Space.
            Space revitSpElem = (Space)revitDocument.GetElement(revitSpace.CADObjectUniqueId);
            // Passing this check does not ensure that the level is in levelElemId. The lookup just
            // below throws KeyNotFoundException for a level that is not mapped.
            if (revitSpElem == null || revitSpElem.Level == null)
            {
                //地盤面モデルは除外するため、LevelId取得できないものは除外する。
                return;
            }
            //対象の階を取得する
            int levelElemKey = this.levelElemId[revitSpElem.LevelId.IntegerValue];

            //BuilidingStorey
            setSpace.BuildingStoreyIdRef = $"bldg-stry-{levelElemKey.ToString()}";

            //スペースの階高を取得して(m)を小数点2桁に丸めて設定
            double spaceLevelUpperHeight = SpaceUtilities.GetUpperLevelHeight(revitSpElem);
            double spaceLevelHeight = SpaceUtilities.GetLevelHeight(revitSpElem);

            // Floor height is the distance from this space's level to the upper level, converted
            // to meters as a decimal.
            decimal floorHeight = ParameterUtilities.ToMetersAsDecimal(spaceLevelUpperHeight - spaceLevelHeight);
            // With two decimals, a height of 3.145 m is stored as 3.15, because AwayFromZero
            // rounds the midpoint up instead of to the even digit.
            setSpace.FloorHeight = Math.Round(floorHeight, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);


            ///CadObjectId
            setSpace.CadObjectId = revitSpElem.UniqueId;

            ///Number（空間符号）：rm-space-number
            string number = "";
            // The ROOM_NUMBER parameter is preferred. The element's Number property is used only
            // when reading the parameter fails.
            if (ParameterUtilities.TryGetStringValueFromParam(revitSpElem, BuiltInParameter.ROOM_NUMBER, ref number))
            {
                setSpace.Number = number;
            }
            else
            {
                setSpace.Number = revitSpElem.Number;
            }

            ///Name（空間名称）：rm-space-name
            string name = "";
            // The ROOM_NAME parameter is preferred. The element's Name is the fallback.
            if (ParameterUtilities.TryGetStringValueFromParam(revitSpElem, BuiltInParameter.ROOM_NAME, ref name))
            {
                setSpace.Name = name;
            }
            else
            {
                setSpace.Name = revitSpElem.Name;
            }
            ///ZoneIDRef
            if (revitSpElem.Zone != null)
            {
                //エリア取得

                string zoneKey = "zone-" + revitSpElem.Zone.Id.IntegerValue.ToString();

                // Zones are keyed by the Revit zone element id, so all spaces in one zone share a
                // key. ZoneAnalyzer.Analyze is called only while the document holds no zone with
                // that key, and ZoneIdRef is set either way.
                if (surfaceDocument.Zones.Any(item => item.Id == zoneKey) == false)
                {
                    //エリアが未解析の場合、エリア解析を行なう
                    ZoneAnalyzer.Analyze(revitDocument, surfaceDocument, revitSpElem.Zone);
                }
                //エリアIdを設置
                setSpace.ZoneIdRef = zoneKey;
            }

            ///ConditionTimes（室使用状況）
            setSpace.ACConditionString = SfRUtils.GetConditiontimeToString(revitSpElem);
            //AirFlow（外気量：m3/h）：rm-space-globalair
            double valueToKeyAirFlow = ParameterUtilities.ToProjectUnitAsDouble(revitSpElem.OutdoorAirflow, UnitTypeKeys.AirflowSI);
            // Outdoor airflow is converted to the project airflow unit and rounded to two
            // decimals; for example, 0.125 becomes 0.13.
            setSpace.ZoneAirFlow = System.Math.Round(valueToKeyAirFlow, 2, MidpointRounding.AwayFromZero);

            //AirFlowPas（外気量：m3/h/人）：rm-space-globalairperson
            double valueToKeyAirFlowPas = ParameterUtilities.ToProjectUnitAsDouble(revitSpElem.OutdoorAirPerPerson, UnitTypeKeys.AirflowSI);
            // The per-person rate is converted with the same AirflowSI key as the total airflow
            // above.
            setSpace.ZoneAirFlowPerPerson = System.Math.Round(valueToKeyAirFlowPas, 2, System.MidpointRounding.AwayFromZero);

            setSpace.Area = SfRUtils.GetArea(revitSpElem);
            #endregion
            #region パラメータ取得処理

            // Parameter-driven values are filled last. Spaces that left early because their
            // element or level is missing never reach this call.
            convertRevitSpaceToSfRSpace(revitSpElem, ref setSpace, ceilingHeightParameterName);

            #endregion

        }

        /// <summary>
        /// パラメータ関係
        /// </summary>
        /// <param name="revitSpElem"></param>
        /// <param name="setSpace"></param>
        /// <param name="ceilingHeightParameterName"></param>
        private void convertRevitSpaceToSfRSpace(Space revitSpElem, ref AlriDex.SurfaceModel.Space setSpace, string ceilingHeightParameterName)
        {
            //パラメタを取得
            foreach (ParameterKeyEnum key in Enum.GetValues(typeof(ParameterKeyEnum)))
            {
                // Every enum member has an entry, because parameters was built from the full key
                // list.
                var param = parameters[key];
                if (key.Equals(ParameterKeyEnum.天井高_長さ))
                {
                    // Ceiling height is assigned without the NaN or zero check used for the other
                    // keys. SpaceUtilities reads it using both the shared parameter and the
                    // caller's parameter name.
                    setSpace.CeilingHeight = SpaceUtilities.GetCeilingHeightProperty(revitSpElem, param.Parameter, ceilingHeightParameterName).ToDouble();
                }
                else
                {
                    var value = param.GetValue(revitSpElem).ToDouble();
                    // NaN and exactly zero count as no value. The target property is then left
                    // untouched and keeps whatever the new Space object held.
                    if (!Double.IsNaN(value) && !value.Equals(0.0))
                    {
                        var key2 = SfRUtils.ToUnitTypeKey(param.Parameter.UnitUid);
                        // When the parameter's unit maps to a known unit key, the value is
                        // converted with ToProjectUnitAsDouble. Otherwise the raw value is rounded
                        // as it was read.
                        if (key2 != UnitTypeKeys.None)
                        {
                            value = ParameterUtilities.ToProjectUnitAsDouble(value, key2);
                        }
                        switch (key)
                        {
                            case ParameterKeyEnum.人員密度:
                                setSpace.PeopleDensity = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.人数:
                                // The people count is rounded to a whole number; for example, 12.5
                                // becomes 13.
                                setSpace.PeopleNumber = System.Math.Round(value, 0, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.人体潜熱:
                                setSpace.PeopleHeatGainLatent = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.人体顕熱:
                                setSpace.PeopleHeatGainSensible = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.単位面積照明負荷:
                                // Light load per area is kept only for spaces with a positive
                                // Revit area. A zero-area space leaves it unset.
                                if (0.0 < revitSpElem.Area)
                                {
                                    setSpace.LightPowerPerArea = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                }
                                break;
                            case ParameterKeyEnum.単位面積OA負荷:
                                // The same positive-area rule applies to equipment load per area.
                                if (0.0 < revitSpElem.Area)
                                {
                                    setSpace.EquipPowerPerArea = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                }
                                break;
                            case ParameterKeyEnum.設計用冷房温度:
                                // The cooling set point keeps one decimal, so 26.25 becomes 26.3.
                                // The heating temperature below keeps two decimals.
                                setSpace.CoolingSetPoint = System.Math.Round(value, 1, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.設計用冷房湿度:
                                setSpace.DehumidificationSetPoint = System.Math.Round(value, 1, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.設計用暖房温度:
                                setSpace.HeatingSetPoint = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.設計用暖房湿度:
                                setSpace.HumidificationSetPoint = System.Math.Round(value, 1, MidpointRounding.AwayFromZero);
                                break;
                            case ParameterKeyEnum.外気量:
                                // The 外気量 parameter fills AirFlow. This is separate from
                                // ZoneAirFlow, which analyzeSpace takes from the Space's
                                // OutdoorAirflow property.
                                setSpace.AirFlow = System.Math.Round(value, 2, MidpointRounding.AwayFromZero);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
