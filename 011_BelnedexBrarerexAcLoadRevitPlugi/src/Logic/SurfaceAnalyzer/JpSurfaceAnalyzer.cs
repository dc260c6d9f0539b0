/*
 * Builds a surface-model Document from a Revit document. Analyze has to set the energy-data
 * settings before it creates the energy analysis detail model. It then runs the storey, space and
 * surface analyzers in that order, because each one reads the element-id map filled by the
 * previous one, and it finishes by resetting the id counters. ProvisionalAnalyze does not use the
 * energy model: it produces only storeys and placeholder spaces, and ExistsProvisionalAnalyze
 * checks beforehand whether any placeholder would come out. The two dictionaries are created only
 * in the constructor and are shared by every call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.SurfaceModel;
using log4net;
using Document = AlriDex.SurfaceModel.Document;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer
{
    /// <summary>
    /// Jupiter用分析器
    /// </summary>
    public class JpSurfaceAnalyzer
    {
        /// <summary>
        /// ロガー
        /// </summary>
        static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// 要素Idをキーとした建物階のIdの辞書
        /// </summary>
        private Dictionary<int, int> levelElemId { get; set; }

        /// <summary>
        /// 要素Idをキーとしたスペース（面）のIdの辞書
        /// </summary>
        private Dictionary<int, int> spaceIdDict { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JpSurfaceAnalyzer()
        {
            // Both maps start empty here and are handed by reference to the sub-analyzers, which
            // fill them.
            this.levelElemId = new Dictionary<int, int>();
            this.spaceIdDict = new Dictionary<int, int>();
        }

        /// <summary>
        /// フェーズリストを取得する
        /// </summary>
        /// <param name="revitDoc"></param>
        /// <returns></returns>
        public static List<string> GetPhaseNameList(Autodesk.Revit.DB.Document revitDoc)
        {
            List<string> names = new List<string>();
            // A null document gives an empty list, not null.
            if (revitDoc == null )
                return names;

            // Names keep the order of revitDoc.Phases, which getPhaseElementId relies on for its
            // "first phase" fallback.
            foreach (Phase phase in revitDoc.Phases)
            {
                names.Add(phase.Name);
            }

            return names;
        }

        /// <summary>
        /// 指定したフェーズNameのフェーズIdを返す
        /// ※指定が無い場合は最初に見つけたフェーズIdを返す
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private ElementId getPhaseElementId(Autodesk.Revit.DB.Document revitDocument, AnalyzeArgs args)
        {
            // The constant default applies only when args is null. Otherwise PhaseText is used if
            // it names an existing phase, and if not, the first phase name is used. Example:
            // phases ["Existing", "New"] with PhaseText "Demo" resolve to "Existing". A document
            // with no phases gives a null name.
            var name = SfRConst.フェーズ_フェーズ１;
            if (args != null)
            {
                List<string> names = JpSurfaceAnalyzer.GetPhaseNameList(revitDocument);
                if (names.Contains(args.PhaseText))
                {
                    name = args.PhaseText;
                }
                else
                {
                    name = names.FirstOrDefault();
                }
            }
            return RevitUtilities.GetElementIdFromPhase(revitDocument, name);
        }


        /// <summary>
        /// 分析処理
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        public Document Analyze(Autodesk.Revit.DB.Document revitDocument, AnalyzeArgs args)
        {
            // A null document returns null before anything is logged.
            if (revitDocument == null)
                return null;

            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - plenumLevelKeyword:{1}", revitDocument, args?.PlenumLevelKeywords));

            // These settings are changed on the document before createEnergyAnalysisDetailModel
            // runs below, since the detail model is built from that document.
            EnergyDataSettings settings = EnergyDataSettings.GetFromDocument(revitDocument);

            // パラメータの「分析モデルのグリッドセルサイズ」のデフォルト値5を設定
            settings.AnalyticalGridCellSize = ParameterUtilities.ToRevitUnitAsDouble(5, AlriDex.Revit.Model.UnitTypeKeys.AnalyticalModelGridCellSize);

            // 分析モデルの元データとなるスペースの取得先指定
            settings.ExportCategory = RevitUtilities.GetElementIdFromCategory(revitDocument, BuiltInCategory.OST_MEPSpaces);

            // フェーズ指定は1。2だと追加されたスペースのみ扱う
            settings.ProjectPhase = getPhaseElementId(revitDocument, args);

            // 分析モデルの設定
            EnergyAnalysisDetailModel detailModel = createEnergyAnalysisDetailModel(revitDocument);

            // 分析失敗はnull返し
            if (detailModel == null)
            {
                // Null here means creation failed with a non-cancel exception. No surface document
                // is produced, whereas a cancellation has already propagated to the caller.
                return null;
            }

            Document surfaceDocument = new Document();
            surfaceDocument.ProjectAddress = revitDocument.ProjectInformation.Address;
            surfaceDocument.BuildingName = revitDocument.ProjectInformation.BuildingName;
            surfaceDocument.AuthorName = revitDocument.ProjectInformation.Author;

            // 1. BuildingStorey
            var bsAnalyzer = new BuildingStoreyAnalyzer(levelElemId);
            // When args is null, an empty keyword string is passed instead of null.
            bsAnalyzer.Analyze(revitDocument, surfaceDocument, args == null ? "" : args.PlenumLevelKeywords);

            // 2. Zone, Space
            var spAnalyzer = new SpaceAnalyzer(bsAnalyzer.LevelElemId, this.spaceIdDict);
            // SpaceAnalyzer gets the level map that the storey step has just filled. The
            // ceiling-height parameter name falls back to SfRConst.天井高_パラメータ名 when args or its
            // CeilingParameterName is null.
            var ceilingParam = args?.CeilingParameterName == null ? SfRConst.天井高_パラメータ名 : args.CeilingParameterName;
            spAnalyzer.Analyze(revitDocument, surfaceDocument, detailModel, ceilingParam);



            // 3. 境界面要素
            var surfAnalyzer = new SurfaceAnalyzer(spAnalyzer.SpaceIdDict);
            // The surface step uses the space-id map filled by SpaceAnalyzer.
            surfAnalyzer.Analyzer(surfaceDocument, revitDocument, detailModel, args);

            // Runs last, so that it sees every surface and storey the earlier steps added.
            resetId(surfaceDocument);

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - plenumLevelKeyword:{1}", revitDocument, args?.PlenumLevelKeywords));
            return surfaceDocument;
        }


        /// <summary>
        /// 分析モデル作成
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        private static EnergyAnalysisDetailModel createEnergyAnalysisDetailModel(Autodesk.Revit.DB.Document revitDocument)
        {
            EnergyAnalysisDetailModelOptions options = new EnergyAnalysisDetailModelOptions();

            // SpatialElement builds the energy model from the MEP spaces selected by
            // ExportCategory above.
            options.EnergyModelType = EnergyModelType.SpatialElement;

            options.ExportMullions = false;                             // DetailModelのエラー原因削減

            options.IncludeShadingSurfaces = true;                      // 分析用モデルの拡張

            options.SimplifyCurtainSystems = true;                      // DetailModelの無限ループを防ぐ

            options.Tier = EnergyAnalysisDetailModelTier.Final;

            EnergyAnalysisDetailModel detailModel = null;

            try
            {
                // If TransformModel throws after Create has succeeded, detailModel is already
                // assigned. A non-null but untransformed model is then returned.
                detailModel =
                EnergyAnalysisDetailModel.Create(revitDocument, options);

                detailModel.TransformModel();
            }
            catch (OperationCanceledException)
            {
                // 引き上げる
                throw;
            }
            catch (Exception e)
            {
                // All other exceptions go only to DebugException, and detailModel keeps whatever
                // value it had.
                ExceptionUtility.DebugException(e);
            }

            return detailModel;
        }



        /// <summary>
        /// 暫定分析有無チェック
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="phaseName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ExistsProvisionalAnalyze(Autodesk.Revit.DB.Document revitDocument, string phaseName, ref string message)
        {
            // A null document returns false and leaves message unchanged.
            if (revitDocument == null)
                return false;

            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - phaseName:{1}", revitDocument, phaseName));

            // Null maps are passed because ExistsAnalyze reads neither of them.
            var psAnalyzer = new ProvisionalSpaceAnalyzer(null, null);
            var result = psAnalyzer.ExistsAnalyze(revitDocument, phaseName, ref message);   // 条件タイプ対象で暫定化を行う

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - phaseName:{1}", revitDocument, phaseName));

            return result;
        }

        /// <summary>
        /// 暫定分析処理
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="phaseName"></param>
        /// <returns></returns>
        public Document ProvisionalAnalyze(Autodesk.Revit.DB.Document revitDocument, string phaseName="")
        {
            if (revitDocument == null)
                return null;

            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - phaseName:{1}", revitDocument, phaseName));

            var surfaceDocument = new Document();

            // 1. BuildingStorey
            var bsAnalyzer = new BuildingStoreyAnalyzer(levelElemId);
            // Storeys are built with null plenum keywords, which the storey analyzer only logs.
            bsAnalyzer.Analyze(revitDocument, surfaceDocument, null);
            

            // 2. スペース
            var psAnalyzer = new ProvisionalSpaceAnalyzer(bsAnalyzer.LevelElemId, spaceIdDict);
            // An empty phaseName (the default) makes the space analyzer accept spaces of every
            // phase.
            psAnalyzer.Analyze(revitDocument, surfaceDocument, phaseName);   // 条件タイプ対象で暫定化を行う

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - phaseName:{1}", revitDocument, phaseName));
            return surfaceDocument;
        }



        /// <summary>
        /// Id 再採番
        /// </summary>
        /// <param name="surfaceDocument"></param>
        private static void resetId(Document surfaceDocument)
        {
            // The surface counter is set to the largest number found. Each id has its first
            // "sp-".Length characters removed and the rest is parsed; ids "sp-3" and "sp-12" give
            // SetId(Surface, 12). An id that does not parse fails only inside Try and leaves the
            // maximum unchanged.
            int suid = 0;
            foreach (var surface in surfaceDocument.AllSurfaces)
            {
                ExceptionManager.Try(logger, "resetId", surface, () =>
                {
                    var spid = int.Parse(surface.Id.Substring("sp-".Length));
                    if (suid < spid)
                    {
                        suid = spid;
                    }

                    // Also copies ConstructionExId from the matching original construction into
                    // ConstructionGuid. Surfaces with no matching construction keep their current
                    // value.
                    var con = surfaceDocument.OrgConstructions.FirstOrDefault(c => c.Id == surface.ConstructionIdRef);
                    if (con != null)
                    {
                        surface.ConstructionGuid = con.ConstructionExId;
                    }
                });
            }
            surfaceDocument.SetId(Document.IdGenerateKey.Surface, suid);

            // Same scan for storeys: "bldg-stry-7" parses to 7, and the largest number becomes the
            // storey counter.
            int bsid = 0;
            foreach (var storey in surfaceDocument.BuildingStoreys)
            {
                // Parse failures are reported under the group prefixed with
                // SfRConst.ExceptionGroup_Prefix_メッセージ非表示.
                ExceptionManager.Try(logger, SfRConst.ExceptionGroup_Prefix_メッセージ非表示 + ExceptionManager.CurrentGroupName, "resetId", storey, () =>
                {
                    var cmid = int.Parse(storey.Id.Substring("bldg-stry-".Length));
                    if (bsid < cmid)
                    {
                        bsid = cmid;
                    }
                });
            }
            surfaceDocument.SetId(Document.IdGenerateKey.BuildingStorey, bsid);
        }

    }
}
