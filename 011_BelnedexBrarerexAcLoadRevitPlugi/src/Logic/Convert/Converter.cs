/*
 * Converts a surface model of building spaces into an AlmDocument. It builds structures from the
 * construction of each surface and opening, adds them to the document with their materials, and
 * only then creates, updates or removes rooms for the spaces. The constructor loads master and
 * user data into static properties, and the conversion methods read that shared state, including
 * the static ModelData. A Converter must therefore be constructed before CreateBrarerexDocument or
 * UpdateBrarerexDocument is called. Each surface and each space is converted inside
 * ExceptionManager.Try, keyed by that object and BrarerexExceptionManagerKeyCreator.CreateKey.
 */
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad.Model.Logic.Calc;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.Utilities;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.Convert
{
    /// <summary>
    /// All conversion state lives in static properties, so constructing a new instance replaces the
    /// data seen by every caller, including the static UpdateBrarerexDocument.
    /// </summary>
    public class Converter
    {
        /// <summary>
        /// Logger named after the declaring type, found by reflection on the running method.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType);

        public static JavaScriptSerializer Jss { get; private set; }

        /// <summary>
        /// STABROマスターデータ
        /// </summary>
        public static AlmMaster BrarerexMasterData { get; private set; }

        /// <summary>
        /// ユーザーマスターデータ
        /// </summary>
        public static AlmUserMaster BrarerexUserData { get; private set; }
         
        /// <summary>
        /// SfRユーザーマスターデータ
        /// </summary>
        public static AlmUserMaster SfRUserData { get; private set; }

        /// <summary>
        /// Modelデータ
        /// </summary>
        public static BrarerexExSchemaStrage ModelData { get; private set; }

        public static bool IsTest { get; set; }

        public Converter(BrarerexExSchemaStrage modelData, bool isTest = false)
        {
            IsTest = isTest;
            ResetMasterData();

            // ResetMasterData clears every static property, ModelData included, so ModelData must
            // be assigned after it or it would end up null.
            ModelData = modelData;
        }

        /// <summary>
        /// Nulls every static property, so values from an earlier load are not kept when this load
        /// does not set them again.
        /// </summary>
        private static void clearProperty()
        {
            Jss = null;

            BrarerexMasterData = null;
            BrarerexUserData = null;
            SfRUserData = null;

            ModelData = null;
        }

        /// <summary>
        /// Reloads the STABRO master data and user data through DocumentManager, and the SfR user
        /// master from its own file.
        /// </summary>
        public void ResetMasterData()
        {
            clearProperty();

            // Constant.AppPath and AppUserDataPath are global settings. They are saved here and
            // pointed at this application's assembly and app-data directories while
            // DocumentManager loads. They are restored afterwards so other code reading Constant
            // sees its own paths again.
            var salfrAppPath = Constant.AppPath;
            var salfrAppUserDataPath = Constant.AppUserDataPath;
            AlriDex.Common.ExceptionUtility.Try(() =>
            {
                Constant.AppPath = Application.AssemblyDirPath;
                Constant.AppUserDataPath = Application.AppDataRootDirPath;

                // Master data is loaded before user data, and each is stored right after its own
                // load.
                var docMgr = new DocumentManager("");
                docMgr.LoadMasterData();
                BrarerexMasterData = docMgr.MasterData;
                docMgr.LoadUserData();
                BrarerexUserData = docMgr.UserData;

            });
            Constant.AppPath = salfrAppPath;
            Constant.AppUserDataPath = salfrAppUserDataPath;
            // This runs after the paths are restored and outside the Try block. The file path
            // combines the folder stored in option settings under UserStructureDataFilePath_TXT
            // with UserMasterFileName.
            SfRUserData = SfRUtils.LoadSfRUserData(System.IO.Path.Combine(Application.SfrConfig.OptionSettings[AlriDex.Revit.Model.RevitParams.UserStructureDataFilePath_TXT], Application.UserMasterFileName));
        }

        /// <summary>
        /// Returns without touching the document when surfaceModelDocument, modelData, its
        /// AnalyzeArgs or its RoomDefault is null. Otherwise it replaces the caller's document with
        /// a fresh one through initBrarerexDoc rather than adding to the existing one.
        /// </summary>
        public void CreateBrarerexDocument(ref AlmDocument brarerexDocument, AlriDex.SurfaceModel.Document surfaceModelDocument, BrarerexExSchemaStrage modelData)
        {
            if (surfaceModelDocument == null || modelData == null || modelData.AnalyzeArgs == null || modelData.RoomDefault == null)
            {
                return;
            }

            logger.Info(
                LogUtility.GetStartLog("brarerexDocument:{0} - surfaceModelDocument:{1} - BrarerexExSchemaStrage:{2}",
                brarerexDocument, surfaceModelDocument, modelData)
                );

            initBrarerexDoc(ref brarerexDocument, modelData);

            // Only air-controlled spaces become rooms. airRooms is a deferred query and is
            // re-evaluated each time it is enumerated.
            var airRooms = surfaceModelDocument.Spaces.Where(sp => sp.IsAirControlled);
            var airSurfaces = surfaceModelDocument.AllSurfaces.Where(surface => airRooms.Any(room => room.SurfaceIds.Any(id => id == surface.Id)));

            var toRoom = new ToRoom();

            var toStructureSet = new ToStructure();
            // Structures are built from every surface in the model, not only those of
            // air-controlled spaces. createStructure takes its detail items and analyze args from
            // the static ModelData set by the constructor.
            createStructure(ref toStructureSet, ref brarerexDocument, surfaceModelDocument.AllSurfaces, surfaceModelDocument, ModelData);
            // Structures are registered and their materials set before the loop below creates any
            // room, so room creation runs against the finished structure list.
            toStructureSet.AddStructureInfo(brarerexDocument);

            toStructureSet.SetStructureMaterials(ref brarerexDocument, surfaceModelDocument, ModelData.AnalyzeArgs);

            // A ref parameter cannot be captured by a lambda, so the document is copied into a
            // local that the ExceptionManager.Try action uses.
            var setDocument = brarerexDocument;
            foreach (var spaceCadObjId in airRooms.Select(space => space.CadObjectId))
            {
                // The space is looked up again only to serve as the key value for logging.
                var space = surfaceModelDocument?.Spaces?.FirstOrDefault(sp => sp.CadObjectId == spaceCadObjId);
                ExceptionManager.Try(
                    logger,
                    logKeyName: "CreateBrarerexDocument",
                    keyValue: space,
                    action: () =>
                    {
                        // AnalyzeArgs is passed as null here, whereas the update path passes
                        // modelData.AnalyzeArgs to CreateSpace.
                        toRoom.CreateSpace(ref setDocument, surfaceModelDocument, null, spaceCadObjId, modelData.RoomDefault);
                    },
                    func: BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(
                LogUtility.GetEndLog("brarerexDocument:{0} - surfaceModelDocument:{1} - BrarerexExSchemaStrage:{2}",
                brarerexDocument, surfaceModelDocument, modelData)
                );
        }

        /// <summary>
        /// 構成要素を作成
        /// </summary>
        /// <param name="toStructureSet"></param>
        /// <param name="brarerexDocument">STABROのドキュメント</param>
        /// <param name="surfaces">サーフェス（セット済み）</param>
        /// <param name="surfaceModelDocument">サーフェスモデルのドキュメント</param>
        /// <param name="modelData">モデルデータ</param>
        private static void createStructure(ref ToStructure toStructureSet,
            ref AlmDocument brarerexDocument, IEnumerable<Surface> surfaces,
            AlriDex.SurfaceModel.Document surfaceModelDocument, BrarerexExSchemaStrage modelData)
        {
            // The ref parameter cannot be captured by the lambda below, so a local copy collects
            // the create data and is written back at the end.
            var dataCopy = toStructureSet;
            // Surfaces with a NULL component type are skipped. ToList evaluates this filter for
            // all surfaces before the loop body changes any surface's ComponentType.
            foreach (var surface in surfaces.Where(x => x.ComponentType != ComponentTypes.NULL).ToList())
            {
                var setDocument = brarerexDocument;
                ExceptionManager.Try(
                    logger,
                    logKeyName: SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName,
                    callerName: "createStructure",
                    keyValue: surface,
                    action: () =>
                    {
                        //OpeningがGlassの場合は、窓の部位として作成。
                        foreach (var opening in surface.Openings)
                        {
                            var construction = surfaceModelDocument.Constructions.FirstOrDefault(x => x.Guid == opening.ConstructionExId);
                            if (construction != null)
                            {
                                // A glass opening is always treated as a Window, whatever its own
                                // component type.
                                var compType = opening.IsGlass ? ComponentTypes.Window : opening.ComponentType;
                                var detailItem = dataCopy.GetStructureDetailItemForWizard(surfaceModelDocument, modelData.StructureDetailItems, construction, compType);

                                // Detail items with a LinkingId are skipped; only an item whose
                                // LinkingId is null or empty produces a structure.
                                if (detailItem != null && string.IsNullOrEmpty(detailItem.LinkingId))
                                {
                                    // Writes the detail item's component type back onto the
                                    // surface model's opening, so later readers see the mapped
                                    // type.
                                    opening.ComponentType = detailItem.ComponentType;

                                    var scd = new ToStructure.StructureCreateData(construction, detailItem, opening);
                                    var structureOp = dataCopy.CreateStructure(ref setDocument, scd, modelData.AnalyzeArgs);
                                    // Structures are deduplicated by name. If a structure named
                                    // "W1" was already recorded from an earlier opening or
                                    // surface, CreateStructure still runs for this one, but no
                                    // second "W1" entry is added to StructureCreateDatas.
                                    if (structureOp != null && !dataCopy.StructureCreateDatas.Any(st => st.StructureInfo.Name == structureOp.Name))
                                    {
                                        scd.StructureInfo = structureOp;
                                        dataCopy.StructureCreateDatas.Add(scd);
                                    }
                                }
                            }
                        }

                        var construction2 = surfaceModelDocument.Constructions.FirstOrDefault(x => x.Guid == surface.ConstructionGuid);
                        if (construction2 == null)
                        {
                            // Returning leaves only this surface's action. The loop continues with
                            // the next surface, and openings already handled above stay recorded.
                            return;
                        }

                        var detailItem2 = dataCopy.GetStructureDetailItemForWizard(surfaceModelDocument, modelData.StructureDetailItems, construction2, surface.ComponentType);
                        if (detailItem2 == null || !string.IsNullOrEmpty(detailItem2.LinkingId))
                        {
                            return;
                        }

                        // As with openings, the surface's own component type is overwritten with
                        // the detail item's type.
                        surface.ComponentType = detailItem2.ComponentType;

                        var scd2 = new ToStructure.StructureCreateData(construction2, detailItem2, surface);
                        var structure = dataCopy.CreateStructure(ref setDocument, scd2, modelData.AnalyzeArgs);
                        if (structure == null || dataCopy.StructureCreateDatas.Any(st => st.StructureInfo?.Name == structure.Name))
                        {
                            return;
                        }

                        scd2.StructureInfo = structure;
                        dataCopy.StructureCreateDatas.Add(scd2);
                    },
                    func: BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            // Hands the accumulated create data back through the ref parameter.
            toStructureSet = dataCopy;
        }

        /// <summary>
        /// 部屋の更新（主に新規追加・削除）
        /// </summary>
        /// <param name="brarerexDocument">STABROドキュメント</param>
        /// <param name="newSurfaceModel">新サーフェスモデル</param>
        /// <param name="modelData">モデルデータ</param>
        public static void UpdateBrarerexDocument(ref AlmDocument brarerexDocument, AlriDex.SurfaceModel.Document newSurfaceModel, BrarerexExSchemaStrage modelData)
        {
            if (newSurfaceModel == null || modelData == null)
            {
                return;
            }

            var convertToRoom = new ToRoom();
            var setDocument = brarerexDocument;

            var toStructureSet = new ToStructure();

            // The first pass only handles items that are new or whose structure areas changed.
            var itemList = modelData.SpaceUpdateItemList.Where(item => item.IsNew || item.IsStructureAreaUpdate);
            foreach (var spaceUpdateItem in itemList.ToList())
            {
                {
                    Space space = null;
                    space = newSurfaceModel.Spaces.FirstOrDefault(sp => sp.CadObjectId == spaceUpdateItem.CadObjectId);
                    // The space is looked up in the new model first and falls back to the previous
                    // model, but its surfaces are always taken from newSurfaceModel.
                    space = space ?? modelData.SurfaceModelDocument.Spaces.FirstOrDefault(sp => sp.CadObjectId == spaceUpdateItem.CadObjectId);
                    if (space == null)
                    {
                        continue;
                    }

                    ExceptionManager.Try(
                        logger,
                        logKeyName: "UpdateBrarerexDocument",
                        keyValue: space,
                        action: () =>
                        {
                            var surfaces = newSurfaceModel.AllSurfaces.Where(surface => space.SurfaceIds.Any(id => id == surface.Id));
                            // One toStructureSet accumulates across all spaces, so name
                            // deduplication also applies between spaces. Detail items come from
                            // the static ModelData.
                            createStructure(ref toStructureSet, ref setDocument, surfaces, newSurfaceModel, ModelData);

                            // Rooms are matched to spaces by RevitUID equal to CadObjectId. Rooms
                            // that already exist only get their areas updated, and missing rooms
                            // are left for the second pass.
                            if (setDocument.Rooms.Exists(x => x.RevitUID == space.CadObjectId))
                            {
                                convertToRoom.UpdateSpaceAreas(ref setDocument, newSurfaceModel, modelData.AnalyzeArgs, space.CadObjectId);
                                return;
                            }
                        },
                        func: BrarerexExceptionManagerKeyCreator.CreateKey
                        );
                }
            }

            // Structure info and materials are added once, after all spaces are processed and
            // before any room is created or removed.
            toStructureSet.AddStructureInfo(brarerexDocument);
            toStructureSet.SetStructureMaterials(ref brarerexDocument, newSurfaceModel, modelData.AnalyzeArgs);

            // The second pass visits every update item, including those skipped by the first pass.
            foreach (var spaceUpdateItem in modelData.SpaceUpdateItemList)
            {
                Space space = null;
                // Only new items are searched in the new model; every other item is looked up in
                // the previous model.
                if (spaceUpdateItem.IsNew)
                {
                    space = newSurfaceModel.Spaces.FirstOrDefault(sp => sp.CadObjectId == spaceUpdateItem.CadObjectId);
                }
                space = space ?? modelData.SurfaceModelDocument.Spaces.FirstOrDefault(sp => sp.CadObjectId == spaceUpdateItem.CadObjectId);
                if (space == null)
                {
                    continue;
                }

                ExceptionManager.Try(
                    logger,
                    logKeyName: "UpdateBrarerexDocument",
                    keyValue: space,
                    action: () =>
                    {
                        var isAdded = setDocument.Rooms.Exists(x => x.RevitUID == space.CadObjectId);
                        // A room is created when the item is not deleted and has no room yet. It
                        // is removed when the item is deleted and a room exists, using the
                        // previous model. Every other case, including a deleted item with no room,
                        // only applies the flagged name and condition updates.
                        if (!spaceUpdateItem.IsDeleted && !isAdded)
                        {
                            var surfaces = newSurfaceModel.AllSurfaces.Where(x => x.ComponentType != ComponentTypes.NULL &&
                                        space.SurfaceIds.Any(id => x.Id == id)).OrderBy(x => x.ComponentType);

                            convertToRoom.CreateSpace(ref setDocument, newSurfaceModel, modelData.AnalyzeArgs, space.CadObjectId, modelData.RoomDefault);
                        }
                        else if (spaceUpdateItem.IsDeleted && isAdded)
                        {
                            ToRoom.RemoveSpace(ref setDocument, modelData.SurfaceModelDocument, space.CadObjectId);
                        }
                        else
                        {
                            if (spaceUpdateItem.IsNameUpdate)
                            {
                                convertToRoom.UpdateSpaceName(ref setDocument, newSurfaceModel, space.CadObjectId);
                            }

                            if (spaceUpdateItem.IsConditionUpdate)
                            {
                                convertToRoom.UpdateSpaceCondition(ref setDocument, newSurfaceModel, space.CadObjectId, modelData.RoomDefault);
                            }
                        }
                    },
                    func: BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }
        }

        /// <summary>
        /// STABROドキュメントの初期化
        /// </summary>
        /// <param name="brarerexDocument">STABROドキュメント</param>
        /// <param name="modelData">モデルデータ</param>
        private static void initBrarerexDoc(ref AlmDocument brarerexDocument, BrarerexExSchemaStrage modelData)
        {
            // The caller's reference is replaced by a new document, so anything previously held in
            // it is dropped.
            brarerexDocument = new AlmDocument();
            brarerexDocument.InitializeZones();

            //ユーザーデータ
            CopyAlmData.CopyUserToDoc(BrarerexUserData, brarerexDocument);

            //情報
            brarerexDocument.Information.DataID = AlmDocument.DataID;
            brarerexDocument.Information.FormatVersion = AlmDocument.FormatVersion;

            var cond = new ToDesignConditions();
            // The design district is taken from modelData.
            cond.SetDesignDistrict(ref brarerexDocument, modelData);

            // Structure calculation is switched on for every document built here.
            brarerexDocument.Information.IsCalcStructureEnabled = true;
        }
    }
}
