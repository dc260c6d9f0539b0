/*
 * Converts surface-model construction detail items into AcLoad6 StructureInfo records and their
 * StructureMaterial layers inside an AlmDocument. CreateStructure and UpdateStructure build or
 * refresh one StructureInfo per StructureCreateData. The values come either from defaults and
 * surface-model values or from a matching user-database structure in Converter.SfRUserData.
 * AddStructureInfo then sorts the StructureCreateDatas list, numbers IDs and view orders after the
 * document's current maximum, and adds the records. SetStructureMaterials then writes the material
 * layers keyed by those IDs and computes the thermal resistance sums (gamma) and K values.
 * StructureCreateDatas is the state shared between these steps: material records take WallID from
 * StructureInfo.ID, which stays -1 after key setup, so AddStructureInfo has to run before
 * SetStructureMaterials.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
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
using Material = AlriDex.SurfaceModel.Material;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.Convert
{
    /// <summary>
    /// 空調エックスルから外皮データへの変換
    /// </summary>
    internal class ToStructure
    {
        #region Constructor

        /// <summary>
        /// Starts with an empty list, so AddStructureInfo returns at once and SetStructureMaterials
        /// loops zero times until entries are added.
        /// </summary>
        public ToStructure()
        {
            this.StructureCreateDatas = new List<StructureCreateData>();
        }

        #endregion

        #region Property

        /// <summary>
        /// 所属意匠設計ゾーンにおいてESD対象施設（計算省略無し）の判定
        /// </summary>
        private Dictionary<int,bool> isAllETDs { get; set; }

        /// <summary>
        /// ウィザード中に使用する外皮作成のための操作用データ
        /// </summary>
        public List<StructureCreateData> StructureCreateDatas { get; set; }

        #endregion

        #region ウィザード用

        /// <summary>
        /// ウィザード用の構造部位詳細アイテムの取得
        /// </summary>
        /// <param name="surfaceModelDocument"></param>
        /// <param name="structureDetailItems"></param>
        /// <param name="construction"></param>
        /// <param name="componentType"></param>
        public AlriDex.SurfaceModel.StructureDetailItem GetStructureDetailItemForWizard(AlriDex.SurfaceModel.Document surfaceModelDocument, IEnumerable<AlriDex.SurfaceModel.StructureDetailItem> structureDetailItems, AlriDex.SurfaceModel.Construction construction, ComponentTypes componentType)
        {
            // Any missing input gives null, the same result as finding no matching detail item, so
            // the caller cannot tell the two cases apart.
            if (surfaceModelDocument == null || construction == null || structureDetailItems == null)
            {
                return null;
            }

            // AcLoadで定義された構造部位と一致する構造部位詳細アイテムを取得
            var detailItem = construction.DetailItems.Find(x => x.OrgComponentType == componentType);
            // Find takes the first detail item whose OrgComponentType equals the requested type;
            // the construction may hold other items that are never considered.
            if (detailItem == null)
            {
                return null;
            }

            // キー情報に合致する編集データが存在するかを判定
            var addedDetailItem = structureDetailItems.FirstOrDefault(x => x.OrgComponentType == detailItem.OrgComponentType && x.ParentGuid == detailItem.ParentGuid);
            // An edited item counts as a match only if both OrgComponentType and ParentGuid agree;
            // the edited item and the construction's item are both handed to
            // ReflectionUtility.OverrideDifferentValueProperty.
            if (addedDetailItem != null)
            {
                // 編集データの上書き
                ReflectionUtility.OverrideDifferentValueProperty(addedDetailItem, detailItem);
            }

            // The construction's own detail item instance is returned whether or not an edited
            // item was found.
            return detailItem;
        }

        /// <summary>
        /// AcLoad外皮データ生成
        /// </summary>
        /// <param name="brarerexDocument"></param>
        /// <param name="structureData"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public StructureInfo CreateStructure(ref AlmDocument brarerexDocument, StructureCreateData structureData, AnalyzeArgs args)
        {
            // Partition walls never produce a structure record.
            if (structureData.DetailItem.ComponentType == ComponentTypes.PartitionWall)
            {
                return null;
            }

            // 対象外の場合は処理を行わず、次へ
            string uniqueKey = SfRUtils.GetStructureRevitUid(structureData.DetailItem);
            // The RevitUID from SfRUtils.GetStructureRevitUid identifies the record; if one
            // already exists, null is returned, so calling Create twice for the same item adds
            // nothing and UpdateStructure must be used instead.
            StructureInfo existInfo = brarerexDocument.Structures.Find(x => x.RevitUID == uniqueKey);
            if (existInfo != null)
            {
                return null;
            }

            // 外皮情報の設定
            StructureInfo brarerexStructure = null;
            // Passing null by ref makes the downstream setters allocate a new StructureInfo; the
            // result still has ID and ViewOrder of -1 and is not added to the document here.
            this.setStructure(ref brarerexDocument, ref brarerexStructure, structureData, args);

            return brarerexStructure;
        }

        /// <summary>
        /// AcLoad外皮データ更新
        /// </summary>
        /// <param name="brarerexDocument"></param>
        /// <param name="structureData"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public void UpdateStructure(ref AlmDocument brarerexDocument, StructureCreateData structureData, AnalyzeArgs args)
        {
            // A null document or an unknown RevitUID ends the update silently, with no record
            // created.
            if (brarerexDocument == null)
            {
                return;
            }

            string revitUID = SfRUtils.GetStructureRevitUid(structureData.DetailItem);
            // The lookup uses the same RevitUID key that CreateStructure checks, so only records
            // created for this detail item are updated.
            StructureInfo brarerexStructure = brarerexDocument.Structures.Find(x => x.RevitUID == revitUID);
            if (brarerexStructure == null)
            {
                return;
            }

            // 外皮情報の設定
            this.setStructure(ref brarerexDocument, ref brarerexStructure, structureData, args);
        }

        /// <summary>
        /// RevitDB用データから外皮情報を作成
        /// </summary>
        /// <param name="brarerexDocument"></param>
        /// <param name="brarerexStructure"></param>
        /// <param name="structureData"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private void setStructure(ref AlmDocument brarerexDocument, ref StructureInfo brarerexStructure, StructureCreateData structureData, AnalyzeArgs args)
        {
            StructureInfo userStructure = null;
            // A user structure matches only when its Name equals UserStructureId and its
            // StructureKind equals the detail item's ComponentType; an empty UserStructureId skips
            // the lookup entirely.
            if(!string.IsNullOrEmpty(structureData.DetailItem?.UserStructureId))
            {
                userStructure = Converter.SfRUserData.Structures.Find(x => x.Name == structureData.DetailItem?.UserStructureId && x.StructureKind == structureData.DetailItem?.ComponentType);
            }

            // 共通の場合、編集内容も含めてデータを作成
            if (userStructure == null)
            {
                // Stabro初期登録の外皮データ設定
                this.setStructureInfo(ref brarerexStructure, structureData, args);
                // On the default path an existing record is changed in place, and a null one is
                // replaced with a newly allocated record.
                return;
            }

            // 外皮情報の作成
            var newStructure = this.getUserStructure(brarerexDocument, userStructure, structureData,args);

            // 再変換の場合のキー情報引継
            if(brarerexStructure != null)
            {
                // getUserStructure resets ID and ViewOrder to -1 through setStructureKey, so these
                // copies keep the replacement bound to the existing record's identity and display
                // position.
                newStructure.RevitID = brarerexStructure.RevitID;
                newStructure.RevitUID = brarerexStructure.RevitUID;
                newStructure.ID = brarerexStructure.ID;
                newStructure.ViewOrder = brarerexStructure.ViewOrder;
            }

            // The caller's reference now points at the copy built from user data instead of the
            // previous object.
            brarerexStructure = newStructure;
        }

        /// <summary>
        /// Stabro用に採番したIDを追加
        /// </summary>
        /// <param name="brarerexDocument"></param>
        public void AddStructureInfo(AlmDocument brarerexDocument)
        {
            // Only entries that received a StructureInfo with a non-empty name take part in
            // numbering.
            var sortedStructureCreateDatas = this.StructureCreateDatas.Where(st => st.StructureInfo != null &&
                                            !string.IsNullOrEmpty(st.StructureInfo?.Name)).ToList();

            if (!sortedStructureCreateDatas.Any())
            {
                return;
            }

            // 並び替えする。
            Comparison<StructureCreateData> comparison = delegate (StructureCreateData x, StructureCreateData y)
            {
                // Ordering relies entirely on TextTools.CompareNumberTo applied to the structure
                // names.
                return TextTools.CompareNumberTo(x.StructureInfo.Name, y.StructureInfo.Name);
            };
            sortedStructureCreateDatas.Sort(comparison);
            // The shared list is replaced by the filtered, sorted one, so entries without a
            // StructureInfo or a name are dropped for all later steps, including
            // SetStructureMaterials.
            this.StructureCreateDatas = sortedStructureCreateDatas;

            // 追加してから設定するため、新規追加のものを後ろに集める。
            int id = 1;
            int order = 0;
            // Numbering continues after the document's current maxima; for example, existing IDs 3
            // and 7 with ViewOrders 0 to 4 make the first new record ID 8 with ViewOrder 5. An
            // empty document starts at ID 1 and ViewOrder 0.
            if (brarerexDocument.Structures.Any())
            {
                id = brarerexDocument.Structures.Max(x => x.ID) + 1;
                order = brarerexDocument.Structures.Max(x => x.ViewOrder) + 1;
            }

            // ID:0だと後でエラーが発生するため、回避する。
            if (id == 0)
            {
                // Records keyed by setStructureKey carry ID -1, so a document whose maximum ID is
                // -1 gives 0 here, and the value is bumped to 1.
                id++;
            }

            foreach (var st in sortedStructureCreateDatas)
            {
                st.StructureInfo.ID = id;
                st.StructureInfo.ViewOrder = order;

                // Records are appended in sorted order with consecutive IDs and ViewOrders, and
                // only after their ID has been assigned.
                brarerexDocument.Structures.Add(st.StructureInfo);
                id++;
                order++;
            }
        }

        /// <summary>
        /// 外皮材料情報の設定
        /// </summary>
        /// <param name="brarerexDocument"></param>
        /// <param name="surfaceDocument"></param>
        /// <param name="args"></param>
        public void SetStructureMaterials(ref AlmDocument brarerexDocument, AlriDex.SurfaceModel.Document surfaceDocument, AnalyzeArgs args)
        {
            // The null-conditional in the filter also skips entries whose StructureInfo is null.
            foreach (var structureData in this.StructureCreateDatas.Where(st => !string.IsNullOrEmpty(st.StructureInfo?.Name)))
            {
                // 外皮詳細要素
                var detailItem = structureData.DetailItem;
                // Stabroの外皮情報
                var brarerexStructure = structureData.StructureInfo;

                // StabroのユーザーDB情報引継
                StructureInfo userStructure = null;
                if (!string.IsNullOrEmpty(structureData.DetailItem?.UserStructureId))
                {
                    // This is the same user-structure lookup as in setStructure, so both steps
                    // pick the same source record for an item.
                    userStructure = Converter.SfRUserData.Structures.Find(x => x.Name == structureData.DetailItem?.UserStructureId && x.StructureKind == structureData.DetailItem?.ComponentType);
                }

                var brarerexMaterials = new List<StructureMaterial>();

                if (userStructure == null)
                {
                    // 外皮材料情報の設定
                    brarerexMaterials = this.getStructureMaterials(ref brarerexStructure, brarerexDocument, surfaceDocument, detailItem, args.SoilMaterialId);
                }
                else
                {
                    // 外皮情報をユーザーDB情報で上書き
                    var newStructure = this.getUserStructure(brarerexDocument, userStructure, structureData, args);

                    // 再変換の場合のキー情報引継
                    if (brarerexStructure != null)
                    {
                        newStructure.RevitID = brarerexStructure.RevitID;
                        newStructure.RevitUID = brarerexStructure.RevitUID;
                        newStructure.ID = brarerexStructure.ID;
                        newStructure.ViewOrder = brarerexStructure.ViewOrder;
                    }

                    brarerexStructure = newStructure;

                    // 材料情報はユーザーDBデータを設定
                    var setMaterials = Converter.SfRUserData.StructureMaterials.FindAll(x => x.WallID == userStructure.ID).ToList();

                    // 外皮材料情報の作成
                    brarerexMaterials = this.getUserStructureMaterials(brarerexStructure, setMaterials);
                }

                // データが存在する場合
                if (brarerexMaterials.Any())
                {
                    // For the user-data path, this is the ID carried over from the entry's
                    // StructureInfo; otherwise it is the entry's own ID set by AddStructureInfo.
                    int structureId = brarerexStructure.ID;

                    // 既に同じ外皮IDのレコードが存在する場合は、一度削除する
                    brarerexDocument.StructureMaterials.RemoveAll(x => x.WallID == structureId);

                    foreach (var brarerexMaterial in brarerexMaterials)
                    {
                        // A foreach iteration variable cannot be passed by ref, so it is copied to
                        // a local first.
                        var tmpBrarerexMaterial = brarerexMaterial;

                        // 材料情報の原本データを取得し、Stabro用の初期化を行う
                        setBrarerexMaterialKey(ref tmpBrarerexMaterial, brarerexDocument, structureId);

                        // 外皮材料情報
                        brarerexDocument.StructureMaterials.Add(tmpBrarerexMaterial);
                    }
                }
            }
        }

        /// <summary>
        /// 外皮情報の設定
        /// （Revit変換の場合のみ）
        /// </summary>
        /// <param name="brarerexStructure"></param>
        /// <param name="structureData"></param>
        /// <param name="args"></param>
        private void setStructureInfo(ref StructureInfo brarerexStructure, StructureCreateData structureData, AnalyzeArgs args)
        {
            // The net-glass rate is written as 1 on every call, for both new and updated records.
            int noSunExaminationSC = 1;
            bool isNew = false;

            // Only a record allocated here gets keys, the Normal ETD type and, further down, the
            // new-data defaults.
            if (brarerexStructure == null)
            {
                brarerexStructure = new StructureInfo();

                // キー情報の設定
                this.setStructureKey(ref brarerexStructure, structureData.Construction, structureData.DetailItem);

                // Stabro固有の初期値
                brarerexStructure.ETDWallType = ETDWallType.Normal;

                isNew = true;
            }
         
            // 名称
            brarerexStructure.Name = structureData.DetailItem.BrarerexName;
            // 入力省略
            brarerexStructure.GlassID = "-1";
            // 網入率省略
            brarerexStructure.NetGlassRate = noSunExaminationSC;
            // 標準窓タイプ省略
            brarerexStructure.DefaultWindowRoofID = 0;
            // 直接入力フラグ
            brarerexStructure.DirectInputK = false;
            // 向き補正タイプ
            brarerexStructure.PictureOrientation = OrientationType.None;


            // Glass keeps PictureOrientation None because it never reaches the orientation switch.
            if (structureData.DetailItem.ComponentType == ComponentTypes.Glass)
            {
                brarerexStructure.GlassID = "0";
                brarerexStructure.StructureKind = ComponentTypes.Glass;
            }
            else
            {
                brarerexStructure.StructureKind = structureData.DetailItem.ComponentType;
                // テスト設定である場合、床を外壁に変換
                if(Converter.IsTest && structureData.DetailItem.ComponentType == ComponentTypes.Floor)
                {
                    brarerexStructure.StructureKind = ComponentTypes.Wall;
                }

                // 向き補正タイプ
                switch (structureData.DetailItem.ComponentType)
                {
                    // The switch reads the detail item's kind, not the stored kind, so a test-mode
                    // floor stored as a wall still gets Method1. Wall, Roof and GroundFloor keep
                    // None, and every other non-glass kind gets Method1.
                    case ComponentTypes.Wall:
                    case ComponentTypes.Roof:
                    case ComponentTypes.GroundFloor:
                        break;
                    default:
                        brarerexStructure.PictureOrientation = OrientationType.Method1;
                        break;
                }
            }
            // Surface coefficients, glass values, the note and the ETD type are set only for new
            // records, so updates keep whatever those fields already hold.
            if (isNew)
            {
                this.setStructureInfoForNewData(ref brarerexStructure, structureData, args);
            }
        }

        /// <summary>
        /// 外皮情報の設定
        /// </summary>
        /// <param name="brarerexStructure"></param>
        /// <param name="structureData"></param>
        /// <param name="args"></param>
        private void setStructureInfoForNewData(ref StructureInfo brarerexStructure, StructureCreateData structureData, AnalyzeArgs args)
        {
            // Both seasonal K types start as ManualInspection for every new record, glass or not.
            brarerexStructure.GlassType = GlassType.None;
            brarerexStructure.BlindType = BlindType.None;
            brarerexStructure.SummerGlassKType = BlindExistType.ManualInspection;
            brarerexStructure.WinterGlassKType = BlindExistType.ManualInspection;
            brarerexStructure.Note = structureData.DetailItem.Name;

            if (structureData.DetailItem.ComponentType == ComponentTypes.Glass)
            {
                // 窓コモンの窓でない場合（換気記号など）
                if(structureData.DetailItem.OrgComponentType != ComponentTypes.Glass || structureData.DetailItem.Name.Equals("AirElement"))
                {
                    // Glass-kind items that did not originate as glass, or that are named
                    // AirElement, get an empty glass name and zero SC and K.
                    brarerexStructure.GlassName = "";
                    brarerexStructure.BlindSCAsOpen = decimal.Zero;
                    brarerexStructure.BlindSCAsClose = decimal.Zero;
                    brarerexStructure.SummerK = decimal.Zero;
                    brarerexStructure.WinterK = decimal.Zero;
                }
                else
                {
                    // 窓構造を踏襲
                    brarerexStructure.GlassName = structureData.Construction.GlassName;
                    // Shading coefficients are rounded to two places away from zero; for example,
                    // an SHGC of 0.625 becomes 0.63 for both the open and closed values.
                    brarerexStructure.BlindSCAsOpen = (decimal)Math.Round(structureData.Construction.SolarHeatGainCoeff, 2, MidpointRounding.AwayFromZero);
                    brarerexStructure.BlindSCAsClose = (decimal)Math.Round(structureData.Construction.SolarHeatGainCoeff, 2, MidpointRounding.AwayFromZero);
                    // K is rounded to one place; for example, a U-value of 2.25 becomes 2.3 for
                    // both summer and winter.
                    brarerexStructure.SummerK = (decimal)Math.Round(structureData.Construction.UValue, 1, MidpointRounding.AwayFromZero);
                    brarerexStructure.WinterK = (decimal)Math.Round(structureData.Construction.UValue, 1, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                // 換気口は熱伝達率設定を変更
                if (structureData.DetailItem.Name.Equals("AirElement"))
                {
                    // Items named AirElement get direct-input K with all surface coefficients
                    // cleared, instead of the surface coefficients from args.
                    setAirElementThermalConductivity(ref brarerexStructure, structureData.DetailItem.ComponentType);
                }
                else
                {
                    // The other opaque kinds take their surface heat transfer coefficients from
                    // the analysis arguments.
                    this.setThermalConductivity(ref brarerexStructure, args, structureData.DetailItem.ComponentType);
                }

                // This overwrites the Normal type set at creation, for every new non-glass record;
                // glass records keep Normal.
                brarerexStructure.ETDWallType = args.ETDWallType;
            }
        }

        /// <summary>
        /// 材料情報の設定
        /// </summary>
        /// <param name="brarerexStructure"></param>
        /// <param name="brarerexDocument"></param>
        /// <param name="surfaceDocument"></param>
        /// <param name="sourceDetailItem"></param>
        /// <param name="addSoilMaterialId"></param>
        /// <returns></returns>
        private List<StructureMaterial> getStructureMaterials(ref StructureInfo brarerexStructure, AlmDocument brarerexDocument, AlriDex.SurfaceModel.Document surfaceDocument,AlriDex.SurfaceModel.StructureDetailItem sourceDetailItem, int? addSoilMaterialId = null)
        {
            // 土中部の厚さは、1mとする
            decimal soilAlphaI = 1000;

            // The list returned on every early exit is empty, not null, so callers can always call
            // Any on it.
            var brarerexMaterials = new List<StructureMaterial>();
            // ガラス（換気記号、遮音ガラス含む）および壁コモンの遮音壁の場合
            if (brarerexStructure.StructureKind == ComponentTypes.Glass || sourceDetailItem.OrgComponentType == ComponentTypes.Glass)
            {
                // Returning here also skips calcGammaK, so glass keeps the K values set in
                // setStructureInfoForNewData.
                return brarerexMaterials;
            }

            // 材料情報がnullの場合は、処理を行わない
            if (sourceDetailItem.Materials == null)
            {
                // With no material list, gamma and K are likewise left uncomputed.
                return brarerexMaterials;
            }

            // 材料情報の作成
            foreach (var material in sourceDetailItem.Materials)
            {
                StructureMaterial brarerexMaterial = null;
                // Each surface layer goes through the master-material lookup in
                // setBrarerexMaterial, in the order the surface model lists them.
                setBrarerexMaterial(ref brarerexMaterial, brarerexDocument, brarerexStructure.ID, material);

                if (brarerexMaterial != null)
                {
                    brarerexMaterials.Add(brarerexMaterial);
                }
            }

            // A null or zero soil material ID adds no soil layer.
            if ((addSoilMaterialId ?? 0) != 0)
            {
                // 土間床、基礎の場合は、土の層を追加する
                if (brarerexStructure.StructureKind == ComponentTypes.GroundWall || brarerexStructure.StructureKind == ComponentTypes.GroundFloor)
                {
                    StructureMaterial soilMat = null;
                    // The soil layer uses the same lookup path as the other layers; the thickness
                    // is then fixed at soilAlphaI regardless of what the lookup produced, while
                    // Gamma keeps the value from setBrarerexMaterial.
                    var soid = new Material(surfaceDocument, "soil", addSoilMaterialId, 0, 0);
                    setBrarerexMaterial(ref soilMat, brarerexDocument, brarerexStructure.ID, soid);
                    soilMat.Thickness = soilAlphaI;
                    brarerexMaterials.Add(soilMat);
                }
            }

            // 平均裏打ちγの算出
            var materialGamma = this.calcMaterialGamma(brarerexMaterials);

            // γとKの算出
            this.calcGammaK(ref brarerexStructure, materialGamma);

            // calcGammaK has already written the gamma totals and K values into the structure
            // passed by ref; the returned list carries only the layers.
            return brarerexMaterials;
        }

        /// <summary>
        /// 熱伝達率設定
        /// </summary>
        /// <param name="brarerexStructure"></param>
        /// <param name="args"></param>
        /// <param name="componentType"></param>
        private void setThermalConductivity(ref StructureInfo brarerexStructure, AnalyzeArgs args, ComponentTypes componentType)
        {
            // Only the kinds listed get coefficients; any other kind keeps its existing values
            // through the default case.
            switch (componentType)
            {
                // 壁、扉、コモンの外壁
                case ComponentTypes.Wall:
                case ComponentTypes.Door:
                case ComponentTypes.ExteriorWall:
                    // Walls, doors and exterior walls take the outer and inner coefficients from
                    // args one to one.
                    brarerexStructure.SummerAlphaO = args.SummerAlphaO;
                    brarerexStructure.WinterAlphaO = args.WinterAlphaO;
                    brarerexStructure.SummerAlphaI = args.SummerAlphaI;
                    brarerexStructure.WinterAlphaI = args.WinterAlphaI;
                    break;
                // 屋根
                case ComponentTypes.Roof:
                case ComponentTypes.RoofWithAttic:
                    // args.SummerAlphaIは実は、外表面用の熱伝達率
                    brarerexStructure.SummerAlphaO = args.SummerAlphaI;
                    // For roofs, the args value used for the inner side is also copied to the
                    // outer side, so both sides carry identical coefficients.
                    brarerexStructure.WinterAlphaO = args.WinterAlphaI;
                    brarerexStructure.SummerAlphaI = args.SummerAlphaI;
                    brarerexStructure.WinterAlphaI = args.WinterAlphaI;
                    break;
                // 土間床、基礎
                case ComponentTypes.GroundFloor:
                case ComponentTypes.GroundWall:
                    // Ground kinds keep only a winter outer coefficient, so their winter gamma is
                    // that outer term plus the layers, with no inner term.
                    brarerexStructure.SummerAlphaO = null;
                    brarerexStructure.WinterAlphaO = args.WinterAlphaI;
                    brarerexStructure.SummerAlphaI = null;
                    brarerexStructure.WinterAlphaI = null;
                    break;
                // 上記以外は未設定
                default:
                    break;
            }
        }

        /// <summary>
        /// 換気口用の熱伝達率設定
        /// </summary>
        /// <param name="brarerexStructure"></param>
        /// <param name="componentType"></param>
        private void setAirElementThermalConductivity(ref StructureInfo brarerexStructure, ComponentTypes componentType)
        {
            // Direct-input K makes calcGammaK leave K as set here and clear both gamma totals.
            brarerexStructure.DirectInputK = true;

            brarerexStructure.SummerAlphaO = null;
            brarerexStructure.WinterAlphaO = null;
            brarerexStructure.SummerAlphaI = null;
            brarerexStructure.WinterAlphaI = null;
            brarerexStructure.SummerGammaTotal = null;
            brarerexStructure.WinterGammaTotal = null;

            // 冬期は0固定
            brarerexStructure.WinterK = 0;

            // With winter K fixed at 0, summer K is 0 for walls, doors, exterior walls and roofs,
            // and null for ground kinds; other kinds keep their existing summer K.
            switch (componentType)
            {
                // 壁、扉、コモンの外壁、屋根
                case ComponentTypes.Wall:
                case ComponentTypes.Door:
                case ComponentTypes.ExteriorWall:
                case ComponentTypes.Roof:
                case ComponentTypes.RoofWithAttic:
                    brarerexStructure.SummerK = 0;
                    break;
                // 土間床、基礎
                case ComponentTypes.GroundFloor:
                case ComponentTypes.GroundWall:
                    brarerexStructure.SummerK = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// γとKの算出
        /// </summary>
        /// <param name="structure"></param>
        /// <param name="materialGamma"></param>
        private void calcGammaK(ref StructureInfo structure, decimal materialGamma)
        {
            // 直接入力の場合
            if (structure.DirectInputK)
            {
                // γは未設定
                structure.SummerGammaTotal = null;
                structure.WinterGammaTotal = null;

                // Ground kinds under direct input have no summer K, which matches what the
                // air-element setter writes.
                if (new List<ComponentTypes> { ComponentTypes.GroundFloor, ComponentTypes.GroundWall }.Contains(structure.StructureKind))
                {
                    // 直接入力時には土間床、基礎の空調期の値はγ値、Kには熱伝達率を入力
                    structure.SummerK = null;
                }
            }
            // 直接入力以外
            else
            {
                // Both summer values stay at 0 only as locals; ground kinds get null written in
                // the else branch.
                decimal summerGamma = 0;
                decimal summerK = 0;
                // 土間床、基礎は夏期のγとKを未設定
                if (!new List<ComponentTypes> { ComponentTypes.GroundFloor, ComponentTypes.GroundWall }.Contains(structure.StructureKind))
                {
                    // 未入力の場合は0
                    summerGamma = calcGamma(structure.SummerAlphaO ?? 0, structure.SummerAlphaI ?? 0, materialGamma, structure.StructureKind);
                    structure.SummerGammaTotal = summerGamma;

                    // 初期値
                    summerK = 9999.9m;
                    if (summerGamma != 0)
                    {
                        // For example, a summer gamma of 0.654 gives 1 / 0.654 = 1.529, which
                        // rounds to a K of 1.5. A gamma of 0 keeps 9999.9 and avoids a division by
                        // zero.
                        summerK = Math.Round(1 / summerGamma, 1, MidpointRounding.AwayFromZero);
                    }
                    structure.SummerK = summerK;
                }
                else
                {
                    // 直接入力時には土間床、基礎の空調期の値はγ値、Kには熱伝達率を入力
                    structure.SummerGammaTotal = null;
                    structure.SummerK = null;
                }

                // Winter gamma and K are computed for every kind, ground kinds included, with null
                // coefficients treated as 0.
                var winterGamma = calcGamma(structure.WinterAlphaO ?? 0, structure.WinterAlphaI ?? 0, materialGamma, structure.StructureKind);
                structure.WinterGammaTotal = winterGamma;

                // 初期値
                decimal winterK = 9999.9m;
                if (winterGamma != 0)
                {
                    // The same rule as for summer applies: K is the reciprocal of gamma rounded to
                    // one place, and 9999.9 is used when gamma is 0.
                    winterK = Math.Round(1 / winterGamma, 1, MidpointRounding.AwayFromZero);
                }
                structure.WinterK = winterK;
            }
        }

        /// <summary>
        /// 平均裏打ちγの算出
        /// </summary>
        /// <param name="structureMaterials"></param>
        /// <returns></returns>
        private decimal calcMaterialGamma(IEnumerable<StructureMaterial> structureMaterials)
        {
            // This is a plain sum of the layer gammas, with null counted as 0; for example, layers
            // of 0.2, null and 0.3 give 0.5. Layers whose gamma came from a master record are
            // added the same way.
            decimal materialGamma = 0;
            foreach(var mat in structureMaterials)
            {
                materialGamma += mat.Gamma ?? 0;
            }
            return materialGamma;
        }

        /// <summary>
        /// γの算出
        /// </summary>
        /// <param name="alphaO"></param>
        /// <param name="alphaI"></param>
        /// <param name="materialGamma"></param>
        /// <returns></returns>
        private static decimal calcGamma(decimal alphaO, decimal alphaI, decimal materialGamma, ComponentTypes componentType)
        {
            decimal gamma = 0;

            // 計算行為省略箇所
            if (!new List<ComponentTypes> { ComponentTypes.GroundFloor, ComponentTypes.GroundWall }.Contains(componentType)
                && (alphaO == 0 || alphaI == 0))
            {
                // Non-ground kinds missing either coefficient get this fixed gamma, which then
                // makes K round to 0.0, since 1 / 9999.999 is about 0.0001.
                gamma = 9999.999m;
            }
            // 上記以外の箇所
            else
            {
                // 表面熱伝達率
                if (alphaO != 0)
                {
                    // Each surface term is rounded to three places before summing; for example,
                    // alphaO 23 and alphaI 9 with a material gamma of 0.5 give 0.043 + 0.5 + 0.111
                    // = 0.654.
                    gamma += Math.Round(1 / alphaO, 3, MidpointRounding.AwayFromZero);
                }

                // 材料熱伝導率
                gamma += materialGamma;

                // 表面熱伝達率
                if (alphaI != 0)
                {
                    // For ground kinds a zero coefficient just drops its term instead of
                    // triggering the fixed value above.
                    gamma += Math.Round(1 / alphaI, 3, MidpointRounding.AwayFromZero);
                }
            }
            
            return gamma;
        }
        #endregion

        #region 編集ウィザード用

        /// <summary>
        /// ユーザーデータを用いた外皮情報の作成
        /// </summary>
        /// <param name="brarerexDocument"></param>
        /// <param name="userStructure"></param>
        /// <param name="structureData"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private StructureInfo getUserStructure(AlmDocument brarerexDocument, StructureInfo userStructure, StructureCreateData structureData, AnalyzeArgs args)
        {
            // AcLoadユーザーデータを編集し、構造部位詳細データから上書き
            var brarerexStructure = ReflectionUtility.CopyInstance<StructureInfo>(userStructure, true);

            // キー情報の設定
            this.setStructureKey(ref brarerexStructure, structureData.Construction, structureData.DetailItem);

            // 構造部位名を上書きして名称は統一
            brarerexStructure.Name = structureData.DetailItem.BrarerexName;

            // The glass check reads the kind of the user record, which the lookup already matched
            // to the detail item's ComponentType.
            if (userStructure.StructureKind == ComponentTypes.Glass)
            {
                // ガラスIDが「ガラスごとに設定」「入力省略」のいずれでもなく、存在しない場合は0に強制上書き
                var glassId = brarerexStructure.GlassID;
                // A non-empty ID other than "0" that is not in BrarerexMasterData.Glasses is
                // replaced with "0"; an empty ID is left as it is.
                if (!string.IsNullOrEmpty(glassId) && glassId != "0"
                    && !Converter.BrarerexMasterData.Glasses.Any(x => x.ID == glassId))
                {
                    brarerexStructure.GlassID = "0";
                }
            }

            // すべてESD対象施設でない場合、ESD対策ローズ/ネイビーを上書きする
            if (!this.isAllETD(brarerexDocument.DesignDistrict.ID))
            {
                // When the design district is not entirely ETD, Rose and Navy from user data are
                // replaced with the ETD type from args, and other types are kept.
                var etdWall = brarerexStructure.ETDWallType;
                if (etdWall == ETDWallType.Rose || etdWall == ETDWallType.Navy)
                {
                    // 正式運用前は運用者が意図しない値が上書きされることを防ぐため、
                    // 標準のESD対策ネイビー/ローズに強制上書きする
                    brarerexStructure.ETDWallType = args.ETDWallType;
                }
            }

            // Keys and ID come from setStructureKey (ID -1), so callers copy the existing record's
            // ID and ViewOrder when replacing one.
            return brarerexStructure;
        }

        /// <summary>
        /// ユーザーデータを用いた外皮構成材料の作成
        /// </summary>
        /// <param name="setStructure"></param>
        /// <param name="setMaterials"></param>
        /// <returns></returns>
        private List<StructureMaterial> getUserStructureMaterials(StructureInfo setStructure, IEnumerable<StructureMaterial> setMaterials)
        {
            // Every exit returns a list, empty for glass, so SetStructureMaterials skips glass in
            // its Any check.
            var brarerexMaterials = new List<StructureMaterial>();

            // ガラスの場合は材料情報なしで返却
            if (setStructure.StructureKind == ComponentTypes.Glass)
            {
                return brarerexMaterials;
            }

            // 材料情報の作成
            foreach (var setMat in setMaterials)
            {
                // Each user layer is copied, so changing its MaterialID does not alter the
                // SfRUserData record.
                var brarerexMaterial = ReflectionUtility.CopyInstance<StructureMaterial>(setMat, true);
                // 材料IDが「材料ごとに設定」「入力省略」のいずれでもなく、存在しない場合は0に強制上書き
                if (brarerexMaterial.MaterialID != 0
                    && !Converter.BrarerexMasterData.Materials.Any(x => x.ID == brarerexMaterial.MaterialID))
                {
                    // A non-zero material ID missing from the master materials is reset to 0; an
                    // ID of 0 passes through unchanged.
                    brarerexMaterial.MaterialID = 0;
                }

                brarerexMaterials.Add(brarerexMaterial);
            }

            return brarerexMaterials;
        }

        #endregion

        #region フィールド

        /// <summary>
        /// 指定された意匠設計ゾーンがすべてESD対象施設（計算省略無し）かを判定
        /// </summary>
        /// <param name="designDistrictId">指定の意匠設計ゾーンID</param>
        /// <returns>すべてESD対象施設（計算省略無し）:true そうでない場合:false を返す</returns>
        private bool isAllETD(int designDistrictId)
        {
            // The cache is created lazily on first use.
            if (this.isAllETDs == null)
            {
                this.isAllETDs = new Dictionary<int, bool>();
            }
            if(!this.isAllETDs.ContainsKey(designDistrictId))
            {
                // The result is cached per district ID for the lifetime of this instance, so later
                // changes to master or user data are not picked up.
                bool isAllEtd = SfRUtils.IsAllETD(Converter.BrarerexMasterData, Converter.BrarerexUserData, designDistrictId);
                this.isAllETDs.Add(designDistrictId, isAllEtd);
            }
            return this.isAllETDs[designDistrictId];
        }

        /// <summary>
        /// 外皮情報の設定
        /// </summary>
        /// <param name="brarerexStructure"></param>
        /// <param name="construction"></param>
        /// <param name="detailItem"></param>
        private void setStructureKey(ref StructureInfo brarerexStructure, AlriDex.SurfaceModel.Construction construction, AlriDex.SurfaceModel.StructureDetailItem detailItem)
        {
            // キー情報の設定
            brarerexStructure.RevitID = construction.GetIdNumber();
            // RevitUID uses the same SfRUtils key that CreateStructure and UpdateStructure search
            // by.
            brarerexStructure.RevitUID = SfRUtils.GetStructureRevitUid(detailItem);

            // 各Stabro外皮情報の初期化
            brarerexStructure.ID = -1;
            // The -1 values mark a record that is not yet numbered; AddStructureInfo or the key
            // carry-over in setStructure replaces them.
            brarerexStructure.ViewOrder = -1;
        }

        /// <summary>
        /// Stabro外皮材料情報にKeyを設定する。
        /// </summary>
        /// <param name="brarerexMaterial"></param>
        /// <param name="brarerexDocument"></param>
        /// <param name="structureId"></param>
        private static void setBrarerexMaterialKey(ref StructureMaterial brarerexMaterial, AlmDocument brarerexDocument, int structureId)
        {
            // The Revit keys are cleared, and the layer is bound to the structure by WallID alone.
            brarerexMaterial.RevitID = null;
            brarerexMaterial.RevitUID = null;
            brarerexMaterial.WallID = structureId;

            int order = 0;
            var maxMatrial = brarerexDocument.StructureMaterials.FindAll(x => x.WallID == structureId);
            if (maxMatrial != null && maxMatrial.Count > 0)
            {
                // For example, a wall that already has layers with ViewOrder 0 and 1 in the
                // document gives the next layer ViewOrder 2; a wall with none starts at 0.
                order = maxMatrial.Max(x => x.ViewOrder) + 1;
            }
            brarerexMaterial.ViewOrder = order;
        }

        /// <summary>
        /// Stabro外皮材料情報を設定する。
        /// </summary>
        /// <param name="brarerexMaterial"></param>
        /// <param name="brarerexDocument"></param>
        /// <param name="structureId"></param>
        /// <param name="material"></param>
        private void setBrarerexMaterial(ref StructureMaterial brarerexMaterial, AlmDocument brarerexDocument, int structureId, AlriDex.SurfaceModel.Material material)
        {
            Belnedex.Brarerex.AcLoad6.Model.Entity.Material masterMaterial = null;

            // Without a master number the layer is built only from the surface material's own
            // values.
            if (material.MasterMaterialNo.HasValue)
            {
                // The document's material list is searched first, and the global master data only
                // when the document has no match.
                masterMaterial = brarerexDocument.Materials.Find(x => x.ID == material.MasterMaterialNo.Value);
                if (masterMaterial == null)
                {
                    if (Converter.BrarerexMasterData?.Materials != null)
                    {
                        masterMaterial = Converter.BrarerexMasterData.Materials.Find(x => x.ID == material.MasterMaterialNo.Value);
                    }
                }
            }

            // A new instance is always assigned, so the caller's ref variable is never left null.
            brarerexMaterial = new StructureMaterial();
            if (masterMaterial == null)
            {
                brarerexMaterial.Name = material.Name;
                brarerexMaterial.MaterialID = 0;
                brarerexMaterial.IsSoil = false;
                // The thickness is scaled by SfRConst.DigitAdjustmentThickness and rounded to one
                // place; the gamma below divides that rounded value back by the same factor.
                brarerexMaterial.Thickness = (decimal)Math.Round(material.Thickness * SfRConst.DigitAdjustmentThickness, 1, MidpointRounding.AwayFromZero);
                if (material.Conductivity != null)
                {
                    brarerexMaterial.Lambda = (decimal)Math.Round(material.Conductivity.Value, 3, MidpointRounding.AwayFromZero);
                }
                if (brarerexMaterial.Lambda != null)
                {
                    if (brarerexMaterial.Lambda.Value != 0)
                    {
                        // Gamma is the scaled-back thickness divided by the conductivity, rounded
                        // to three places; for example, 0.1 / 0.05 gives 2.000. A missing or zero
                        // conductivity leaves Gamma null, and calcMaterialGamma then counts it as
                        // 0.
                        brarerexMaterial.Gamma = Math.Round((brarerexMaterial.Thickness.Value / (decimal)SfRConst.DigitAdjustmentThickness) / brarerexMaterial.Lambda.Value, 3, MidpointRounding.AwayFromZero);
                    }
                }
                brarerexMaterial.Note = material.Name;
            }
            else
            {
                brarerexMaterial.Name = masterMaterial.Name;
                brarerexMaterial.MaterialID = masterMaterial.ID;
                brarerexMaterial.IsSoil = masterMaterial.IsSoil;
                // A master gamma is used directly, and thickness and conductivity are then left
                // unset.
                if (masterMaterial.Gamma != null)
                {
                    brarerexMaterial.Gamma = masterMaterial.Gamma;
                }
                else
                {
                    // Without a master gamma, thickness comes from the surface model and
                    // conductivity from the master record, and gamma is computed as in the branch
                    // above.
                    brarerexMaterial.Thickness = (decimal)Math.Round(material.Thickness * SfRConst.DigitAdjustmentThickness, 1, MidpointRounding.AwayFromZero);
                    brarerexMaterial.Lambda = masterMaterial.Lambda;

                    if (brarerexMaterial.Lambda.Value != 0)
                    {
                        brarerexMaterial.Gamma = Math.Round((brarerexMaterial.Thickness.Value / (decimal)SfRConst.DigitAdjustmentThickness) / brarerexMaterial.Lambda.Value, 3, MidpointRounding.AwayFromZero);
                    }
                }

                // The file name and note always come from the master record whenever one was
                // found.
                brarerexMaterial.FileName = masterMaterial.FileName;
                brarerexMaterial.Note = masterMaterial.Note;
            }
        }

        #endregion

        /// <summary>
        /// ウィザード時の外皮作成用のデータクラス
        /// </summary>
        public class StructureCreateData
        {
            /// <summary>
            /// 構造クラスビルダーにて作成するために必須となる構造構成要素
            /// </summary>
            public Construction Construction { get; set; }

            /// <summary>
            /// ウィザード中に参照する、siteWizardにて生成したStructure
            /// </summary>
            public AlriDex.SurfaceModel.StructureDetailItem DetailItem { get; set; }
            
            /// <summary>
            /// 開口ある場合の開口は別途用意
            /// </summary>
            public AlriDex.SurfaceModel.Opening Opening { get; set; }

            /// <summary>
            /// 面がある場合の面は別途用意
            /// </summary>
            public AlriDex.SurfaceModel.Surface Surface { get; set; }

            /// <summary>
            /// 作成したAcLoad外皮
            /// </summary>
            public StructureInfo StructureInfo { get; set; }

            /// <summary>
            /// The construction and detail item are required by every overload; the other two
            /// constructors chain here and add either an opening or a surface.
            /// </summary>
            public StructureCreateData(Construction construction, AlriDex.SurfaceModel.StructureDetailItem detailItem)
            {
                this.Construction = construction;
                this.DetailItem = detailItem;
            }

            /// <summary>
            /// The StructureInfo property is set later, outside these constructors, and stays null
            /// until then.
            /// </summary>
            public StructureCreateData(Construction construction, AlriDex.SurfaceModel.StructureDetailItem detailItem, Opening opening)
                :this(construction, detailItem)
            {
                this.Opening = opening;
            }

            /// <summary>
            /// Only one of Opening or Surface is set by any constructor; the other stays null.
            /// </summary>
            public StructureCreateData(Construction construction, AlriDex.SurfaceModel.StructureDetailItem detailItem, Surface surface)
                :this(construction, detailItem)
            {
                this.Surface = surface;
            }
        }
    }
}
