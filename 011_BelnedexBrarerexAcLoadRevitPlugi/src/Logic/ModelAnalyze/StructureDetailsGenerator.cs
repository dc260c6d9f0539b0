/*
 * Normalises every surface's construction and component type, and makes sure each construction
 * holds a StructureDetailItem for each component type used on it. setFloorSurfaceType runs first
 * and renames some InteriorFloor surfaces to UndergroundSlab or RaisedFloor, so those names are
 * already set when GetComponentType reads each surface. The surface loop then fills a missing
 * construction reference and finds or creates the Construction. It applies the component type,
 * clears openings on interior walls, and adds a detail item when the construction has none for
 * that type.
 */
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using System;
using System.Linq;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// 実際に存在するComponentTypeのみをStructureDetailsに割り振る。
    /// </summary>
    public class StructureDetailsGenerator : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StructureDetailsGenerator()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.構造体の実際に使用されている構造体区分を洗いなおす;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            setFloorSurfaceType();

            foreach (Surface surface in Document.AllSurfaces)
            {
                ExceptionManager.Try(
                    logger,
                    Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName,
                    nameof(Correction),
                    surface,
                    () =>
                    {
                        //空気厚さ分は面要素を追加
                        surface.ConstructionIdRef = string.IsNullOrEmpty(surface.ConstructionIdRef) ? "cons-air" : surface.ConstructionIdRef;    // パッチ

                        //定義した_構成ＩＤ。
                        var cs = Document.Constructions.FirstOrDefault(item => item.Id == surface.ConstructionIdRef);

                        //それでも見つからなかった場合は、新たに作る。
                        if (cs == null)
                        {
                            // A reference that matches no construction gets a new one named
                            // AirElement under that same id, so later surfaces with that id find
                            // it instead of creating another.
                            cs = new Construction();

                            cs.Name = "AirElement";
                            cs.Id = surface.ConstructionIdRef;

                            // A list is created when OrgElemIds is null, before the single
                            // AirElement entry is added. GenerateGuid is called after the id, name
                            // and entry are set.
                            cs.OrgElemIds = cs.OrgElemIds ?? new System.Collections.Generic.List<ElementGuid>();
                            cs.OrgElemIds.Add(new ElementGuid("", "AirElement"));
                            cs.GenerateGuid();
                            Document.Constructions.Add(cs);
                        }

                        ComponentTypes cType = Document.GetComponentType(surface);

                        //該当タイプのStructureDetailがなければ新たに追加する必要がある・・・
                        if (cType != ComponentTypes.Unknown)
                        {
                            // Unknown leaves the surface's current ComponentType untouched. It is
                            // still used as cType below, so a construction can receive an Unknown
                            // detail item.
                            surface.ComponentType = cType;
                        }

                        if (cType == ComponentTypes.InteriorWall)
                        {
                            // Removing from the last index down keeps the indexes of the remaining
                            // openings valid while the list shrinks.
                            for (int i = surface.Openings.Count() - 1; i >= 0; --i)
                            {
                                //-- 開口部は全削除 --
                                surface.Openings.RemoveAt(i);
                            }
                        }

                        cs.DetailItems = cs.DetailItems ?? new System.Collections.Generic.List<StructureDetailItem>();
                        // Each construction gets at most one detail item per ComponentType. The
                        // first surface of that type met in AllSurfaces is the one passed to
                        // StructureDetailItem.
                        if (!cs.DetailItems.Exists(x => x.ComponentType == cType))
                        {
                            StructureDetailItem sd = new StructureDetailItem(Document, surface, cType);
                            cs.DetailItems.Add(sd);
                        }

                        // DoEvents lets pending Windows Forms messages run between surfaces during
                        // a long pass.
                        System.Windows.Forms.Application.DoEvents();
                    },
       BrarerexExceptionManagerKeyCreator.CreateKey
                    );
            }

            logger.Info(LogUtility.GetEndLog());
        }

        // 床面属性のチェック
        // BuildingStorey.Spaceで判定する
        void setFloorSurfaceType()
        {
            // BuildingStorey.Spaceで判定する
            foreach (var storey in Document.BuildingStoreys)  // 階
            {
                // Spaces are visited storey by storey, so a space whose BuildingStoreyIdRef
                // matches no storey is never checked.
                foreach (var space in Document.Spaces.Where(sp => sp.BuildingStoreyIdRef == storey.Id))   //　空間
                {
                    ExceptionManager.Try(logger, nameof(setFloorSurfaceType), space, () =>
                    {
                        foreach (var surfaceID in space.SurfaceIds)      //　面
                        {
                            // Only horizontal surfaces still typed InteriorFloor whose Id is
                            // listed on the space qualify.
                            var surface = Document.AllSurfaces.FirstOrDefault(x => x.CadSurfaceTypeString == "InteriorFloor" && x.Id == surfaceID && x.IsHorizontal());
                            if (surface != null)
                            {
                                //面の向こうのBuilding.StoreyのspaceIdを取得し、別のインスタンスならチェック
                                var otherSpace = Document.Spaces.FirstOrDefault(x => x.Id == surface.OtherSideSpaceId(space.Id));
                                // The floor is reclassified when no space is found on its other
                                // side, or when the other side is this same space, that is, when
                                // it does not separate two different spaces.
                                if (otherSpace == null || space.Id == otherSpace.Id)   // ベクトルの逆側は、床厚さ分0
                                {
                                    setInteriorFloorCadSurfaceTypeString(surface);
                                }
                            }
                        }
                    },
                    BrarerexExceptionManagerKeyCreator.CreateKey);
                }
            }
        }

        /// <summary>
        /// Changes only InteriorFloor surfaces: to UndergroundSlab when the document reports the
        /// surface as underground, otherwise to RaisedFloor. A surface already renamed on an
        /// earlier visit is left alone.
        /// </summary>
        private void setInteriorFloorCadSurfaceTypeString(Surface surface)
        {
            if (surface.CadSurfaceTypeString != "InteriorFloor")
            {
                return;
            }

            if (Document.IsUnderGroundSurface(surface))
            {
                surface.CadSurfaceTypeString = "UndergroundSlab";
                return;
            }
            surface.CadSurfaceTypeString = "RaisedFloor";
        }
    }
}
