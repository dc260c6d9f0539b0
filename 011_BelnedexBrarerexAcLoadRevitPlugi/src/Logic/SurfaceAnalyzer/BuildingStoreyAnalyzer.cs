/*
 * Creates one surface-model building storey for each Revit level instance in a document and
 * records, in LevelElemId, the storey number given to each level's element id. The dictionary
 * comes from the constructor and is filled in place, so the caller and the space analyzers that
 * receive it later use these numbers to point spaces at their storeys. Each level is handled
 * inside ExceptionManager.Try, so one failing level is reported and skipped while the remaining
 * levels still get storeys.
 */
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.SurfaceModel;
using Document = AlriDex.SurfaceModel.Document;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer
{
    /// <summary>
    /// スペース用DME
    /// </summary>
    internal class BuildingStoreyAnalyzer
    {
        /// <summary>
        /// ロガー
        /// </summary>
        log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);



        /// <summary>
        /// レベルを要素Idをキーとした画質屋モデルの建物階のIdの辞書
        /// </summary>
        public Dictionary<int, int> LevelElemId { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="levelElemId"></param>
        public BuildingStoreyAnalyzer(Dictionary<int, int> levelElemId)
        {
            logger.Info(LogUtility.GetStartLog("levelElemId:{0}", levelElemId));
            // The caller's dictionary reference replaces the initializer's empty one. Entries
            // added later are therefore visible to whoever passed it in.
            this.LevelElemId = levelElemId;
            logger.Info(LogUtility.GetEndLog("levelElemId:{0}", levelElemId));
        }




        /// <summary>
        /// 分析処理
        /// </summary>
        /// <param name="revitDocument">revit文書</param>
        /// <param name="surfaceDocument">画質屋モデルの文書</param>
        /// <param name="plenumLevelKeywords">PLM階名称</param>
        public void Analyze(Autodesk.Revit.DB.Document revitDocument, Document surfaceDocument, string plenumLevelKeywords)
        {
            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - surfaceDocument:{1} - plenumLevelKeywords:{2}", revitDocument, surfaceDocument, plenumLevelKeywords));
            
            analyzeBuildingStorey(revitDocument, surfaceDocument, plenumLevelKeywords);

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - surfaceDocument:{1} - plenumLevelKeywords:{2}", revitDocument, surfaceDocument, plenumLevelKeywords));
        }

        /// <summary>
        /// ビルディングストーリー分析
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="surfaceDocument"></param>
        private void analyzeBuildingStorey(Autodesk.Revit.DB.Document revitDocument, Document surfaceDocument, string plenumLevelKeywords)
        {
            // The category filter together with WhereElementIsNotElementType keeps placed levels
            // and leaves out level types.
            ElementFilter lvlCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Levels);

            // レベル要素を収集
            var lvlElms = new FilteredElementCollector(revitDocument)
                            .WherePasses(lvlCatFilter)
                            .WhereElementIsNotElementType().ToElements();

            foreach (var elem in lvlElms)
            {
                ExceptionManager.Try(logger, SfRConst.ExceptionGroup_Prefix_階 + ExceptionManager.CurrentGroupName, "analyzeBuildingStorey", elem, () =>
                {
                    // レベル
                    var lvl = (Level)elem;

                    // 画質屋用階
                    var id = surfaceDocument.GetNextId(Document.IdGenerateKey.BuildingStorey);
                    // The map entry is added before the storey is built. A level id that is
                    // already in the dictionary throws here, so the action ends before a storey
                    // for that level is created.
                    this.LevelElemId.Add(
                        elem.Id.IntegerValue,
                        id);
                    var build = new BuildingStorey();
                    // The "bldg-stry-N" pattern must stay in step with JpSurfaceAnalyzer.resetId,
                    // which parses N back, and with the space analyzers, which rebuild the
                    // reference from LevelElemId. Example: id 3 gives "bldg-stry-3".
                    build.Id = "bldg-stry-" + id.ToString();
                    build.Name = lvl.Name;
                    // Level.Elevation is in Revit internal units and is converted here by
                    // ToMeters.
                    build.Level = lvl.Elevation.ToMeters();
                    surfaceDocument.BuildingStoreys.Add(build);
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }
        }

    }
}
