/*
 * Links ceiling surfaces of each space with the floor surfaces of the space above it, so each pair
 * is recorded as one InteriorFloor between two spaces. Correction runs three passes in a fixed
 * order. First, it resets every upper and lower surface to belong only to its own space. Next, it
 * goes storey by storey and matches each lower space against its upper spaces, splitting surfaces
 * where the two perimeters only partly overlap. Last, it reclassifies upper surfaces still lacking
 * a second space as InteriorFloor when underground, otherwise as Ceiling. Later steps select only
 * surfaces whose SpaceIdRef2 is still empty, so each reference assignment removes that surface
 * from further matching.
 */
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class CeilingAndRoofResetSpaceInformation : BaseAnalyze
    {
        public CeilingAndRoofResetSpaceInformation()
        {
            logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.屋根と天井_又は上階床と天井を一体の構造体にする;
            IsRequired = true;
        }

        #region 補正処理
        /// <summary>
        /// The reset must come first. The matching pass and the final pass both treat an empty
        /// SpaceIdRef2 as "not yet paired".
        /// </summary>
        protected override void Correction()
        {
            //各空間の屋根天井サーフェスのSpaceIdRef1を初期化する
            foreach (var space in Document.Spaces)
            {
                ExceptionManager.Try(logger, nameof(Correction), space, () =>
                {
                    // Upper and lower surface ids are unioned, so a surface listed on both sides
                    // of a space is reset only once.
                    foreach (var su in Document.AllSurfaces.Where(su => space.UpperSurfaceIds.Union(space.LowerSurfaceIds).Any(id => id == su.Id)))
                    {
                        su.SpaceIdRef1 = space.Id;
                        // Clearing SpaceIdRef2 here is what makes the surface a candidate in the
                        // matching queries and in the final Ceiling/InteriorFloor pass.
                        su.SpaceIdRef2 = "";
                    }
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            //全階のストーリーで空間探索を行う
            foreach (var storey in Document.BuildingStoreys.OrderBy(storey => storey.Level).ToList())
            {
                // Storeys are taken in ascending Level order. Within each storey, every space on
                // it acts as the lower (ceiling) side of a candidate pair.
                var floorSpaces = Document.Spaces.Where(sp => sp.BuildingStoreyIdRef == storey.Id);
                // This list is kept per storey. Once an upper space has been fully matched, it is
                // skipped for the remaining lower spaces of that storey.
                var endMatchFloorIds = new List<string>();
                foreach (var ceilingSpace in floorSpaces)
                {
                    ExceptionManager.Try(logger, nameof(Correction), ceilingSpace, () =>
                    {
                        // Each upper space from GetUpperSpaces is tried in turn. Each try has its
                        // own ExceptionManager.Try, so one failing pair does not stop the rest.
                        foreach (var floorSpace in Document.GetUpperSpaces(storey, ceilingSpace))
                        {
                            ExceptionManager.Try(logger, nameof(Correction), floorSpace, () =>
                            {
                                //既にマッチングが終わっている場合はスキップ
                                if (endMatchFloorIds.Contains(floorSpace.Id)) return;

                                // The call returns true only when the two perimeters coincide with
                                // nothing trimmed. A partial overlap still rewrites surfaces but
                                // leaves the upper space open for other lower spaces.
                                if (isMatchRoomSetAndCreateSpaceIdRef(storey.Level, ceilingSpace, floorSpace))
                                {
                                    endMatchFloorIds.Add(floorSpace.Id);
                                    return;
                                }
                            }, BrarerexExceptionManagerKeyCreator.CreateKey);
                        }
                    }, BrarerexExceptionManagerKeyCreator.CreateKey);
                }
            }

            //屋根天井サーフェスかつspace2が無いものを見て、アンダーグランドなら床、それ以外なら天井にする
            foreach (var surface in Document.AllSurfaces.Where(su => su.HorizontalPosition == Surface.HorizontalPositionTypes.UpperSurface && string.IsNullOrEmpty(su.SpaceIdRef2)))
            {
                // Any upper surface still without a second space faces no space above it. It is
                // classified here by whether Document considers it underground.
                ExceptionManager.Try(logger, SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName, nameof(Correction), surface, () =>
                {
                    if (Document.IsUnderGroundSurface(surface))
                    {
                        surface.ChangeComponentType(Document, ComponentTypes.InteriorFloor);
                        surface.CadSurfaceTypeString = "InteriorFloor";
                    }
                    else
                    {
                        surface.ChangeComponentType(Document, ComponentTypes.Ceiling);
                        surface.CadSurfaceTypeString = "Ceiling";
                    }
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }
        }

        /// <summary>
        /// 一致している場合、境界面情報の置き換え情報を作成する
        /// </summary>
        /// <param name="level"></param>
        /// <param name="ceilingSpace"></param>
        /// <param name="floorSpace"></param>
        /// <returns></returns>
        private bool isMatchRoomSetAndCreateSpaceIdRef(double level, Space ceilingSpace, Space floorSpace)
        {
            //重なりがない場合は処理しない
            if (!PathGeometryUtils.GetIntersectPolyLoops(ceilingSpace.Pelimeter, floorSpace.Pelimeter, level).Any()) return false;

            //下屋トリム作成
            var floorTrimedPolyLoops = PathGeometryUtils.GetExcludePolyLoops(ceilingSpace.Pelimeter, floorSpace.Pelimeter, level);
            //上屋トリム作成
            var ceilingTrimedPolyLoops = PathGeometryUtils.GetExcludePolyLoops(floorSpace.Pelimeter, ceilingSpace.Pelimeter, level);


            //上屋面ID
            var ceilingIsUpperSurfaces = Document.AllSurfaces.Where(
                su => floorSpace.LowerSurfaceIds.Any(id => id == su.Id) && string.IsNullOrEmpty(su.SpaceIdRef2)
            );
            //下屋面
            var floorIsLowerSurfaces = Document.AllSurfaces.Where(
                su => ceilingSpace.UpperSurfaceIds.Any(id => id == su.Id) && string.IsNullOrEmpty(su.SpaceIdRef2)
            );

            //切り取られていない場合はSpaceIdRefだけ変更して終わり
            if (!floorTrimedPolyLoops.Any() && !ceilingTrimedPolyLoops.Any())
            {
                //置き換え情報の作成はしない
                setSpaceIdRefToSurfaces(ceilingIsUpperSurfaces, floorSpace.Id, ceilingSpace.Id);
                setSpaceIdRefToSurfaces(floorIsLowerSurfaces, ceilingSpace.Id, floorSpace.Id);
                // Neither GetExcludePolyLoops call produced loops, so both surface sets are paired
                // whole, with no splitting, and the upper space is reported as fully matched.
                return true;
            }

            //切り取られている場合は切り取る
            if (floorTrimedPolyLoops.Any())
            {
                // The lower space's upper surfaces are cut against the upper space's perimeter.
                // Only the overlapping pieces get references to both spaces.
                setAndCreateSpaceIdRefForSurface(floorSpace.Pelimeter, floorIsLowerSurfaces, ceilingSpace, floorSpace);
                //透過対象ではない場合はマッチングを行う
                if (!ceilingTrimedPolyLoops.Any())
                {
                    // ceilingIsUpperSurfaces is a deferred query. Its empty-SpaceIdRef2 filter is
                    // evaluated here, so surfaces already paired by earlier matches are left
                    // alone.
                    setSpaceIdRefToSurfaces(ceilingIsUpperSurfaces, floorSpace.Id, ceilingSpace.Id);
                }
            }

            if (ceilingTrimedPolyLoops.Any())
            {
                // This is the mirror case. The upper space's lower surfaces are cut against the
                // lower space's perimeter.
                setAndCreateSpaceIdRefForSurface(ceilingSpace.Pelimeter, ceilingIsUpperSurfaces, ceilingSpace, floorSpace);
                //透過対象ではない場合はマッチングを行う
                if (!floorTrimedPolyLoops.Any())
                {
                    setSpaceIdRefToSurfaces(floorIsLowerSurfaces, ceilingSpace.Id, floorSpace.Id);
                }
            }

            // A partial overlap returns false even though surfaces were split and paired. This
            // keeps the upper space eligible for other lower spaces on this storey.
            return false;
        }
   

        /// <summary>
        /// 対象のポリループを初期からチェックしてSurfaceIdRefの変更と、属性の新規作成を行い、切り取られたサーフェスは、新規作成物以外は削除をして。サーフェス整形を行う。
        /// </summary>
        /// <param name="loop"></param>
        /// <param name="checkSurfaces"></param>
        /// <param name="ceilingSpace"></param>
        /// <param name="floorSpace"></param>
        private void setAndCreateSpaceIdRefForSurface(PolyLoop loop, IEnumerable<Surface> checkSurfaces, Space ceilingSpace, Space floorSpace)
        {
            // Originals to delete and new pieces to add are collected first. AllSurfaces is
            // changed only after the loop, so the deferred checkSurfaces query is not enumerated
            // while that collection changes.
            var removeSourceSurfaceIds = new List<Guid>();
            var newCreateTrimedSurfaces = new List<Surface>();
            foreach (var checkSurface in checkSurfaces)
            {
                if (checkSurface == null) continue;
                // A surface that is no longer in AllSurfaces (checked by Id) is skipped.
                if (!Document.AllSurfaces.Any(su => su.Id == checkSurface.Id)) continue;

                // The overlap is computed at the surface's own bottom level rather than at the
                // storey level.
                var intersectLoops = PathGeometryUtils.GetIntersectPolyLoops(loop, checkSurface.PolyLoop, checkSurface.PlannarGeometoryBottomLevel);
                //除外対象がない場合はスキップ
                if (!intersectLoops.Any()) continue;

                // These are the parts of the surface outside the loop. If none exist, the surface
                // lies entirely inside the other space's perimeter.
                var excludedLoops = PathGeometryUtils.GetExcludePolyLoops(checkSurface.PolyLoop, loop, checkSurface.PlannarGeometoryBottomLevel);

                //切り取られていない場合は対象のSpaceIDRefを変更して一連の処理終了
                if (!excludedLoops.Any())
                {
                    // An upper surface keeps the ceiling space as SpaceIdRef1. A lower surface
                    // keeps the floor space first, so each side names itself first.
                    if (checkSurface.HorizontalPosition == Surface.HorizontalPositionTypes.UpperSurface)
                    {
                        setSpaceIdRefToSurface(checkSurface, ceilingSpace.Id, floorSpace.Id);
                    }
                    else
                    {
                        setSpaceIdRefToSurface(checkSurface, floorSpace.Id, ceilingSpace.Id);
                    }
                    continue;
                }
                else
                {
                    //切り取られた重複部をチェックする
                    foreach (var intersectLoop in intersectLoops)
                    {
                        // Each overlapping piece becomes a new surface based on checkSurface. It
                        // is paired with both spaces using the same orientation rule as above.
                        var newSurface = new Surface(checkSurface, Document, intersectLoop, "");
                        newCreateTrimedSurfaces.Add(newSurface);
                        if (newSurface.HorizontalPosition == Surface.HorizontalPositionTypes.UpperSurface)
                        {
                            setSpaceIdRefToSurface(newSurface, ceilingSpace.Id, floorSpace.Id);
                        }
                        else
                        {
                            setSpaceIdRefToSurface(newSurface, floorSpace.Id, ceilingSpace.Id);
                        }
                    }

                    //切り取られた残余点
                    foreach (var excludedLoop in excludedLoops)
                    {
                        // Remainder pieces receive no references here. They stay unpaired, so
                        // later matches or the final pass in Correction can still handle them.
                        var newSurface = new Surface(checkSurface, Document, excludedLoop, "");
                        newCreateTrimedSurfaces.Add(newSurface);
                    }
                    // The original is recorded by Uid and removed only after its replacements have
                    // been added.
                    removeSourceSurfaceIds.Add(checkSurface.Uid);

                }
            }

            //新規作成したサーフェスの幅と高さを更新して空間に追加する
            foreach (var trimSurface in newCreateTrimedSurfaces)
            {
                // Width and height come from the loop's bounding box. For example, X from 2 to 7
                // and Y from 1 to 4 give Width 5 and Height 3.
                trimSurface.Width = trimSurface.PolyLoop.MaxX - trimSurface.PolyLoop.MinX;
                trimSurface.Height = trimSurface.PolyLoop.MaxY - trimSurface.PolyLoop.MinY;

                // Each new piece is registered with the space on its side: upper pieces go to the
                // ceiling space, others to the floor space.
                Document.AllSurfaces.Add(trimSurface);
                if (trimSurface.HorizontalPosition == Surface.HorizontalPositionTypes.UpperSurface)
                {
                    ceilingSpace.UpperSurfaceIds.Add(trimSurface.Id);
                    ceilingSpace.SurfaceIds.Add(trimSurface.Id);
                }
                else
                {
                    floorSpace.LowerSurfaceIds.Add(trimSurface.Id);
                    floorSpace.SurfaceIds.Add(trimSurface.Id);
                }
            }

            removeSourceSurfaceIds.ForEach(uid => Document.RemoveSurface(uid)); //消しちゃう

        }

        /// <summary>
        /// Applies setSpaceIdRefToSurface to each surface, with the same pair of references for
        /// all.
        /// </summary>
        private void setSpaceIdRefToSurfaces(IEnumerable<Surface> surfaces, string spaceIdRef1, string spaceIdRef2)
        {
            foreach (var lowerSurface in surfaces)
            {
                setSpaceIdRefToSurface(lowerSurface, spaceIdRef1, spaceIdRef2);
            }
        }

        private void setSpaceIdRefToSurface(Surface surface, string spaceIdRef1, string spaceIdRef2)
        {
            // Pairing a surface also makes it an InteriorFloor. Both the CAD type string and the
            // component type are set, so the two stay in step.
            surface.SpaceIdRef1 = spaceIdRef1;
            surface.SpaceIdRef2 = spaceIdRef2;
            surface.CadSurfaceTypeString = "InteriorFloor";
            surface.ChangeComponentType(Document, ComponentTypes.InteriorFloor);
        }
        #endregion
    }
}
