/*
 * Builds placeholder surface-model spaces directly from Revit MEP spaces, with no energy analysis
 * model. ExistsAnalyze tells whether at least one space in the chosen phase has non-zero area and
 * an air-conditioning condition, and it sets a message when none qualifies. Analyze applies the
 * same tests and creates a surface-model Space for each match, gives it a new "sp-N" id, records
 * the id in SpaceIdDict and links it to its storey through levelElemId. levelElemId must already
 * have been filled by BuildingStoreyAnalyzer for the same document and surface document, because
 * each space looks up its level there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.SurfaceModel;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer
{
    /// <summary>
    /// スペース用DME
    /// </summary>
    internal class ProvisionalSpaceAnalyzer
    {

        /// <summary>
        /// ロガー
        /// </summary>
        log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// 要素Idをキーとした建物階のIdの辞書
        /// </summary>
        private Dictionary<int, int> levelElemId { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// 要素Idをキーとしたスペース（面）のIdの辞書
        /// </summary>
        public Dictionary<int, int> SpaceIdDict { get; set; } = new Dictionary<int, int>();


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="levelElemId"></param>
        /// <param name="spaceIdDict"></param>
        public ProvisionalSpaceAnalyzer(Dictionary<int, int> levelElemId, Dictionary<int, int> spaceIdDict)
        {
            logger.Info(LogUtility.GetStartLog("levelElemId:{0} - spaceIdDict:{1}", levelElemId, spaceIdDict));

            // The caller's dictionaries are stored by reference, so the ids added in
            // analyzeDummySpace reach the caller.
            this.levelElemId = levelElemId;
            this.SpaceIdDict = spaceIdDict;

            logger.Info(LogUtility.GetEndLog("levelElemId:{0} - spaceIdDict:{1}", levelElemId, spaceIdDict));
        }

        /// <summary>
        /// Returns true at the first qualifying space. The message is written only on the false
        /// paths: with no spaces at all it gets the phase message, and with spaces of which none
        /// qualifies it gets the condition-type message. The end log is written only on the second
        /// false path.
        /// </summary>
        public bool ExistsAnalyze(Autodesk.Revit.DB.Document revitDocument, string phaseName, ref string message)
        {
            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - phaseName:{1}", revitDocument, phaseName));

            // スペースカテゴリを抽出
            var spaceCatFilter = new Autodesk.Revit.DB.ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_MEPSpaces);

            // 空間オブジェクトを収集
            var spaceElems = new Autodesk.Revit.DB.FilteredElementCollector(revitDocument)
                                .WherePasses(spaceCatFilter)
                                .WhereElementIsNotElementType().ToElements();
            // An empty space collection returns false before any element is examined.
            if (spaceElems.Any() == false)
            {
                message = SfRConst.メッセージ_対象項目なし_フェーズ;
                return false;
            }

            // 図面の天井高をチェックし、保存対象としないスペースを除く
            var sp = new Space();

            // A single scratch Space is reused for every element, only to evaluate IsAirControlled
            // from the condition string.
            foreach (var elem in spaceElems)
            {
                bool isExsists = false;
                // isExsists is captured by the lambda. A branch that exits early or throws leaves
                // it false, and Try keeps the failure to this one element.
                ExceptionManager.Try(logger, "ExistsAnalyze", elem, () =>
                {
                    // フェーズチェック
                    var val = ParameterUtilities.GetValueFromParameter(
                        ParameterUtilities.GetParameter(elem, Autodesk.Revit.DB.BuiltInParameter.ROOM_PHASE));
                    // Phase filtering happens only when ROOM_PHASE yields an ElementId. An empty
                    // phaseName accepts every phase.
                    if (val is Autodesk.Revit.DB.ElementId)
                    {
                        var phase = revitDocument.GetElement((Autodesk.Revit.DB.ElementId)val) as Autodesk.Revit.DB.Phase;
                        if (phaseName != "" && phase.Name != phaseName)
                        {
                            return;
                        }
                    }

                    // 無視条件反映先チェック
                    var space = (Autodesk.Revit.DB.Mechanical.Space)elem;
                    // Spaces with zero area are not counted.
                    if (space.Area == 0.0)
                    {
                        return;
                    }

                    // 空調条件取得
                    sp.ACConditionString = SfRUtils.GetConditiontimeToString(space);
                    if (sp.IsAirControlled == false)
                    {
                        return;
                    }

                    isExsists = true;
                }, BrarerexExceptionManagerKeyCreator.CreateKey);

                // The first match ends the search, so the remaining spaces are not inspected.
                if (isExsists)
                {
                    return true;
                }
            }

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - phaseName:{1} ", revitDocument, phaseName));
            message = SfRConst.メッセージ_対象項目なし_条件タイプ;
            return false;
        }



        /// <summary>
        /// 分析処理
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="surfaceDocument"></param>
        public void Analyze(Autodesk.Revit.DB.Document revitDocument, Document surfaceDocument, string phaseName)
        {
            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - surfaceDocument:{1}", revitDocument, surfaceDocument));

            // スペースカテゴリを抽出
            var spaceCatFilter = new Autodesk.Revit.DB.ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_MEPSpaces);

            // 空間オブジェクトを収集
            var spaceElems = new Autodesk.Revit.DB.FilteredElementCollector(revitDocument)
                                .WherePasses(spaceCatFilter)
                                .WhereElementIsNotElementType().ToElements();



            foreach (var elem in spaceElems)
            {
                ExceptionManager.Try(logger, "Analyze", elem, () =>
                {
                    Autodesk.Revit.DB.ElementId phId = null;
                    // The phase id is read through ElementUtilities here, and the name filter is
                    // applied without the ElementId check that ExistsAnalyze uses.
                    ElementUtilities.TryGetElementIdFromParam(elem, Autodesk.Revit.DB.BuiltInParameter.ROOM_PHASE, ref phId);
                    var phase = revitDocument.GetElement(phId) as Autodesk.Revit.DB.Phase;
                    if (phaseName != "" && phase.Name != phaseName)
                    {
                        return;
                    }
                    // Area and air-conditioning filtering happens inside analyzeDummySpace, with
                    // the same tests as ExistsAnalyze, so both methods agree on which spaces
                    // count.
                    var space = (Autodesk.Revit.DB.Mechanical.Space)elem;
                    // 空調条件なしは暫定化ダミー生成
                    analyzeDummySpace(revitDocument, surfaceDocument, space);
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }
            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - surfaceDocument:{1} ", revitDocument, surfaceDocument));
        }

        /// <summary>
        /// ダミー要素分析
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="surfaceDocument"></param>
        /// <param name="revitSpElem"></param>
        private void analyzeDummySpace(Autodesk.Revit.DB.Document revitDocument, Document surfaceDocument, Autodesk.Revit.DB.Mechanical.Space revitSpElem)
        {
            // 図面の天井高をチェックし、保存対象としないスペースを除く
            if (revitSpElem.Area == 0.0)
            {
                // A zero-area space gets no surface-model space and no new id.
                return;
            }
            var sp = new Space();
            sp.ACConditionString = SfRUtils.GetConditiontimeToString(revitSpElem);
            // The condition string is assigned first because IsAirControlled is evaluated from it.
            // Spaces without air control produce nothing.
            if (sp.IsAirControlled == false)
            {
                return;
            }

            // スペース
            var spId = surfaceDocument.GetNextId(Document.IdGenerateKey.Space);
            // The new number N becomes "sp-N" and is also stored in SpaceIdDict under the Revit
            // element id. A Revit id that is already in the map makes Add throw.
            sp.Id = "sp-" + spId.ToString();
            this.SpaceIdDict.Add(revitSpElem.Id.IntegerValue, spId);
            surfaceDocument.Spaces.Add(sp);

            // 階Guid
            var levelElemId = this.levelElemId[revitSpElem.LevelId.IntegerValue];
            // Example: level element 311 mapped to 4 gives "bldg-stry-4", which matches the storey
            // Id made by BuildingStoreyAnalyzer.
            sp.BuildingStoreyIdRef = "bldg-stry-" + levelElemId.ToString();

            // CAD要素ID
            sp.CadObjectId = revitSpElem.UniqueId;

            // 部屋番号
            var number = "";
            // The ROOM_NUMBER parameter is preferred, and the Number property is used when it
            // cannot be read.
            if (ParameterUtilities.TryGetStringValueFromParam(revitSpElem, Autodesk.Revit.DB.BuiltInParameter.ROOM_NUMBER, ref number))
            {
                sp.Number = number;
            }
            else
            {
                sp.Number = revitSpElem.Number;
            }

            // 部屋名称
            var roomName = "";
            // The ROOM_NAME parameter is preferred, and the element Name is used when it cannot be
            // read.
            if (ElementUtilities.TryGetStringValueFromParam(revitSpElem, Autodesk.Revit.DB.BuiltInParameter.ROOM_NAME, ref roomName))
            {
                sp.Name = roomName;
            }
            else
            {
                sp.Name = revitSpElem.Name;
            }
            


            // 床面積
            sp.Area = (double)SfRUtils.GetArea(revitSpElem);
        }

    }
}
