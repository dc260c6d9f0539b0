/*
 * Rebuilds each space's horizontal surfaces so that a ceiling and the floor slab or shade above it
 * become one surface with one merged construction. Correction walks storeys from the lowest level
 * up, and each space within them. For each outline loop of a space's upper surfaces, it finds the
 * upper-storey floor or shade that overlaps it most and creates a ceiling from a copy of that
 * surface, merging its construction with the ceiling's. Upper and lower surfaces shared with
 * another space are then replaced by floor or ceiling surfaces built the same way. Replaced
 * surfaces are deleted only after every space is done, and then floor and ceiling detail items
 * that no remaining surface uses are stripped from each construction.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using static Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>
    /// Wizard analysis step: the constructor only fills identity, display and selection settings,
    /// and all model changes run through Correction.
    /// </summary>
    public class CeilingAndRoofMutcherBasedOnArea : BaseAnalyze
    {
        public CeilingAndRoofMutcherBasedOnArea()
        {
            // Logger keyed on this class, handed to every ExceptionManager.Try call below.
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.屋根と天井_又は上階床と天井を一体の構造体にする;
            Description = "屋根と天井、又は上階床と天井を一体の構造体にする";
            BitmapName = @"Wizard_2_1.png";
            DefaultSelected = true;
            ToolTipTitle = Description;
            ToolTipText = @"天井・床要素の構造体を、上階の床と下階の天井を組み合わせた材料から" + Environment.NewLine + @"改めて生成します。";
            ToolTipImagePath = SfRUtils.GetImageFullPath(BitmapName);
            IsRequired = true;
        }

        protected override void Correction()
        {
            // Single entry point for the analysis; all work happens in
            // recreateHorizontalSurfaceToPelimeter.
            recreateHorizontalSurfaceToPelimeter();
        }

        private void recreateHorizontalSurfaceToPelimeter()
        {
            // Lazy query of non-vertical shade surfaces; ids for which TryItem yields null are
            // filtered out, and each enumeration re-reads Document.ShadeSurfaceUids and
            // AllSurfaces.
            var shadeSurfaces = Document.ShadeSurfaceUids.Select(id => Document.AllSurfaces.TryItem(id)).Where(surface => surface != null && !surface.IsVertical());
            // Collected across all spaces; because deletion waits until the loop ends, queued
            // surfaces stay in AllSurfaces and remain visible to the lookups of spaces processed
            // later.
            List<Guid> removeSurfaceUids = new List<Guid>();

            foreach (var storey in Document.BuildingStoreys.OrderBy(bld => bld.Level))
            {
                foreach (var space in Document.Spaces.Where(space => space.BuildingStoreyIdRef == storey.Id))
                {
                    // Each space runs in its own ExceptionManager.Try keyed on that space.
                    ExceptionManager.Try(logger, nameof(recreateHorizontalSurfaceToPelimeter), space, () =>
                    {
                        // Every surface made by createSurface has IsComplicated set, so the
                        // IsComplicated filter keeps surfaces created earlier in this pass out of
                        // sur1 and sur2.
                        var sur1 = Document.AllSurfaces.Where(surface => space.UpperSurfaceIds.Any(id => id == surface.Id) && !surface.IsComplicated).ToList();
                        var sur2 = Document.AllSurfaces.Where(surface => space.LowerSurfaceIds.Any(id => id == surface.Id) && !surface.IsComplicated).ToList();
                        // Upper surfaces with no second space become the ceiling base, and those
                        // shared with another space go to notJoinSurface; zero-area surfaces fall
                        // in neither list.
                        var baseSurfaces = sur1.Where(surface => string.IsNullOrEmpty(surface.SpaceIdRef2) && !CartesianPoint.IsAlmostEqualTo(surface.Area, 0)).ToList();
                        var notJoinSurface = sur1.Where(surface => !string.IsNullOrEmpty(surface.SpaceIdRef2) && !CartesianPoint.IsAlmostEqualTo(surface.Area, 0)).ToList();
                        // 天井を作る
                        if (baseSurfaces.Any())
                        {
                            // 天井の材料を検索
                            var ceilingSurface = getMaxAreaSurface(baseSurfaces);
                            // May be null when no construction matches; createMargeConstruction
                            // then falls back to the upper surface's construction alone.
                            var ceilingConstruction = Document.Constructions.FirstOrDefault(co => co.Id == ceilingSurface?.ConstructionIdRef);
                            // 面と面の境界線情報のリスト
                            var loops = getValidPolyLoops(baseSurfaces, notJoinSurface, space, ceilingSurface.PlannarGeometoryTopLevel);
                            bool isCreated = false;
                            // Each loop gets its own upper surface, and a loop with neither an
                            // upper floor nor a shade over it produces no ceiling.
                            foreach (var loop in loops)
                            {
                                // 上階の床または外部シェードを検索
                                var pltFloor = getRoofForPltFloor(loop, storey, space);
                                // An upper-storey floor takes priority; shades are searched only
                                // when getRoofForPltFloor returns null.
                                var floorShadeSurface = pltFloor ?? getRoofForShadeSurfaces(loop, shadeSurfaces, storey, space);
                                if (floorShadeSurface != null)
                                {
                                    // Null only when both the ceiling and the found surface lack a
                                    // construction.
                                    var roofSurface = createRoof(ceilingConstruction, floorShadeSurface, loop, space);
                                    if (roofSurface == null)
                                        continue;

                                    Document.AllSurfaces.Add(roofSurface);
                                    isCreated = true;
                                }
                            }

                            // 要素が作成成功していた時
                            if (isCreated)
                            {
                                // The old ceilings are queued for removal only if at least one
                                // loop produced a roof; otherwise they are kept unchanged.
                                foreach (var removeItem in baseSurfaces)
                                    removeSurfaceUids.Add(removeItem.Uid);
                            }
                        }
                        else
                        {
                            // 床になるシェード検索
                            var floorSurface = getRoofForShadeSurfaces(space.Pelimeter, shadeSurfaces, storey, space);
                            // Without a ceiling base, a shade that overlaps the whole space
                            // perimeter can still serve as the space's roof.
                            if (floorSurface != null)
                            {
                                var floorConstruction = Document.Constructions.FirstOrDefault(cnst => cnst.Id == floorSurface.ConstructionIdRef);
                                // Example: a storey Level of 6.0 with FloorHeight 2.7 places every
                                // point of the new loop at z 8.7.
                                var elevations = storey.Level + (double)space.FloorHeight;
                                var pelimeter = new PolyLoop();
                                foreach (var item in space.Pelimeter.CartesianPoints)
                                    pelimeter.Add(new CartesianPoint(item.X, item.Y, elevations));
                                // A null ceiling construction makes the roof take the shade's
                                // construction as it is.
                                var roofSurface = createRoof(null, floorSurface, pelimeter, space);
                                if (roofSurface != null)
                                    Document.AllSurfaces.Add(roofSurface);
                            }
                        }
                        // Surfaces owned by another space that name this space as their second
                        // space; the query is lazy and is evaluated only after the ceilings above
                        // were added.
                        var joinUpperSurface = Document.AllSurfaces.Where(su => su.SpaceIdRef1 != space.Id && su.SpaceIdRef2 == space.Id && !su.IsComplicated);
                        var uSurfaces1 = joinUpperSurface.Where(su => su.HorizontalPosition == Surface.HorizontalPositionTypes.下面);
                        // 床を作る
                        if (notJoinSurface.Any())
                        {
                            // The shared upper surfaces come first and are the source of the new
                            // surfaces; baseSurfaces only decides in getValidPolyLoops whether
                            // their outlines are unioned (exterior upper surfaces exist) or the
                            // space perimeter is used.
                            var upperSurfaces = createCeilingOrFloorSurfaces(notJoinSurface, baseSurfaces, uSurfaces1, space);
                            Document.AllSurfaces.AddRange(upperSurfaces);
                            foreach (var removeItem in notJoinSurface)
                                removeSurfaceUids.Add(removeItem.Uid);
                        }
                        // The lower side repeats the same replacement, pairing this space's shared
                        // lower surfaces with other spaces' surfaces marked 上面.
                        var uSurfaces2 = joinUpperSurface.Where(su => su.HorizontalPosition == Surface.HorizontalPositionTypes.上面);
                        var baseSurfaces2 = sur2.Where(su => string.IsNullOrEmpty(su.SpaceIdRef2));
                        var nowNotJoinSurface = sur2.Where(su => !string.IsNullOrEmpty(su.SpaceIdRef2)).ToList();
                        if (nowNotJoinSurface.Any())
                        {
                            var upperSurfaces = createCeilingOrFloorSurfaces(nowNotJoinSurface, baseSurfaces2, uSurfaces2, space);
                            Document.AllSurfaces.AddRange(upperSurfaces);
                            foreach (var removeItem in nowNotJoinSurface)
                                removeSurfaceUids.Add(removeItem.Uid);
                        }
                    }, BrarerexExceptionManagerKeyCreator.CreateKey);
                }
            }

            // 削除
            foreach (var uid in removeSurfaceUids)
                Document.RemoveSurface(uid);

            // Runs after deletion so the check sees only the surfaces that remain.
            foreach (var construction in Document.Constructions)
            {
                ExceptionManager.Try(logger, ExceptionGroup_Prefix_構造体 + ExceptionManager.CurrentGroupName, nameof(recreateHorizontalSurfaceToPelimeter), construction, () =>
                {
                    var removeList = new List<StructureDetailItem>();
                    foreach (var checkItem in construction.DetailItems.Where(item => item.ComponentType == ComponentTypes.床 || item.ComponentType == ComponentTypes.天井))
                    {
                        // An item is dropped when no surface uses this construction with the
                        // item's component type.
                        if (!Document.AllSurfaces.Any(su => su.ConstructionIdRef == construction.Id && su.ComponentType == checkItem.ComponentType))
                            removeList.Add(checkItem);
                    }
                    // Removal happens after the scan because changing DetailItems while it is
                    // being enumerated would throw.
                    removeList.ForEach(removeItem => construction.DetailItems.Remove(removeItem));
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }
        }

        /// <summary>
        /// Returns the outlines at height pointZ: the union of the baseSurfaces' loops when
        /// notJoinSurfaces is non-empty, otherwise one loop copied from the space perimeter with
        /// only z replaced.
        /// </summary>
        private IEnumerable<PolyLoop> getValidPolyLoops(IEnumerable<Surface> baseSurfaces, IEnumerable<Surface> notJoinSurfaces, Space space, double pointZ)
        {

            var outputList = new List<PolyLoop>();
            if (notJoinSurfaces.Any())
            {
                var countItem = baseSurfaces.Select(su => su.PolyLoop);
                // Overlapping or touching surface outlines merge, so the result can hold fewer
                // loops than there are surfaces.
                outputList = PathGeometryUtils.CreateCombindPathGeometry(countItem, pointZ, GeometryCombineMode.Union, ToleranceType.Absolute);
            }
            else
            {
                // (0,0)から始まる旧ABL変換データに対応できるように一応形状境界をスパイスから作成する
                var polyLoop = new PolyLoop();
                foreach (var item in space.Pelimeter.CartesianPoints)
                    polyLoop.Add(new CartesianPoint(item.X, item.Y, pointZ));
                outputList.Add(polyLoop);
            }
            return outputList;
        }

        /// <summary>
        /// もっとも広い面積の面を取得
        /// </summary>
        /// <param name="surfaces"></param>
        /// <returns></returns>
        private Surface getMaxAreaSurface(IEnumerable<Surface> surfaces)
        {
            // Picks by construction rather than by single surface: areas are summed per
            // ConstructionIdRef, and the first surface of the winning group is returned, or null
            // for empty input.
            var groups = surfaces.GroupBy(su => su.ConstructionIdRef);
            Surface findSurface = null;
            var maxArea = 0.0;
            foreach (var group in groups)
            {
                // Math.Abs makes a loop's winding direction irrelevant to its area.
                var area = group.Sum(su => Math.Abs(su.Area));
                if (findSurface == null)
                {
                    findSurface = group.FirstOrDefault();
                    maxArea = area;
                }
                // A later group wins only if it is larger beyond tolerance. Example: A totalling
                // 10 then B totalling 10 keeps A, while B totalling 12 replaces it.
                if (maxArea > area || CartesianPoint.IsAlmostEqualTo(maxArea, area) == true)
                    continue;

                findSurface = group.FirstOrDefault();
                maxArea = area;
            }
            return findSurface;
        }

        private Surface createRoof(Construction ceilingConstruction, Surface floorSurface, PolyLoop loop, Space space)
        {
            // The copy is edited below so the found floor or shade surface itself is never
            // changed.
            var shadeSurface = ReflectionUtility.CopyInstance<Surface>(floorSurface, true);
            var shadeConstruction = Document.Constructions.FirstOrDefault(co => co.Id == shadeSurface.ConstructionIdRef);

            // スラブの上面面に
            shadeSurface.HorizontalPosition = Surface.HorizontalPositionTypes.上面;
            // The roof belongs solely to this space and faces no second space.
            shadeSurface.SpaceIdRef1 = space.Id;
            shadeSurface.SpaceIdRef2 = "";
            // The found surface's construction is layered above the ceiling's.
            var setConstruction = createMargeConstruction(shadeConstruction, ceilingConstruction, ComponentTypes.天井);
            if (setConstruction == null)
                return null;
            // createSurface also registers the roof in the space's upper surface ids, since
            // HorizontalPosition was set to 上面.
            var roofSurface = createSurface(shadeSurface, loop, setConstruction, space, ComponentTypes.天井);
            roofSurface.CadSurfaceTypeString = "Ceiling";
            return roofSurface;
        }

        /// <summary>
        /// Builds replacement surfaces from baseSurfaces using the largest-area one as template;
        /// returns an empty list when baseSurfaces is empty. joinSurfaces supplies the construction
        /// from the adjoining space.
        /// </summary>
        private List<Surface> createCeilingOrFloorSurfaces(IEnumerable<Surface> baseSurfaces, IEnumerable<Surface> notJoinSurfaces, IEnumerable<Surface> joinSurfaces, Space space)
        {
            var outputList = new List<Surface>();
            var baseSurface = getMaxAreaSurface(baseSurfaces);
            var joinSurface = getMaxAreaSurface(joinSurfaces);

            if (baseSurface == null)
                return outputList;

            Construction construction = null;
            Construction joinConstruction = null;
            string surfaceType = string.Empty;

            // 上面面は床を作る
            if (baseSurface.HorizontalPosition == Surface.HorizontalPositionTypes.上面)
            {
                surfaceType = "Ceiling";
                joinConstruction = Document.Constructions.FirstOrDefault(co => co.Id == joinSurface?.ConstructionIdRef);
                construction = Document.Constructions.FirstOrDefault(co => co.Id == baseSurface.ConstructionIdRef);
            }
            else
            {
                surfaceType = "InteriorFloor";
                joinConstruction = Document.Constructions.FirstOrDefault(co => co.Id == baseSurface.ConstructionIdRef);
                construction = Document.Constructions.FirstOrDefault(co => co.Id == joinSurface?.ConstructionIdRef);
            }
            var loops = getValidPolyLoops(baseSurfaces, notJoinSurfaces, space, baseSurface.PlannarGeometoryTopLevel);
            foreach (var loop in loops)
            {
                Surface upperSurface = null;
                // 重複していた面ならそのまま使用
                if (joinSurfaces.Any(su => su.Id == baseSurface.Id))
                {
                    upperSurface = new Surface(baseSurface, Document, loop, string.Empty);
                    // Example: Level 3.0 plus CeilingHeight 2.4 gives z 5.4; a surface whose
                    // bottom is at or above 5.4 is registered as upper, otherwise as lower.
                    var z = Document.BuildingStoreys.FirstOrDefault(x => x.Id == space.BuildingStoreyIdRef).Level + space.CeilingHeight;
                    if (CartesianPoint.IsAlmostEqualTo(upperSurface.PlannarGeometoryBottomLevel, z) || upperSurface.PlannarGeometoryBottomLevel > z)
                    {
                        space.UpperSurfaceIds.Add(upperSurface.Id);
                        space.SurfaceIds.Add(upperSurface.Id);
                    }
                    else
                    {
                        space.LowerSurfaceIds.Add(upperSurface.Id);
                        space.SurfaceIds.Add(upperSurface.Id);
                    }
                }
                else
                {
                    var setConstruction = createMargeConstruction(joinConstruction, construction, ComponentTypes.床);
                    // A loop is skipped only when neither side has a construction.
                    if (setConstruction == null)
                        continue;
                    upperSurface = createSurface(baseSurface, loop, setConstruction, space, ComponentTypes.床);
                }
                if (upperSurface != null)
                {
                    upperSurface.CadSurfaceTypeString = surfaceType;
                    outputList.Add(upperSurface);
                }
            }
            return outputList;
        }

        /// <summary>
        /// 上階の床である面を返す（床の材料と交わっている面積の大きいものを返す）
        /// 切り妻屋根は上階の床ではないが床の材料用を返す
        /// </summary>
        /// <param name="ceilingLoop"></param>
        /// <param name="build"></param>
        /// <param name="space"></param>
        /// <returns></returns>
        private Surface getRoofForPltFloor(PolyLoop ceilingLoop, BuildingStorey build, Space space)
        {
            // Finds the floor of the upper spaces that overlaps the ceiling loop most, summing
            // overlap per construction; returns null when nothing overlaps.
            var upperSpaces = Document.GetUpperSpaces(build, space);
            var intersetList = new List<Tuple<string, double, Surface>>();
            foreach (var floorSpace in upperSpaces)
            {
                // 床を検査する($/変更操作禁止
                var floorSurfaces = Document.AllSurfaces.Where(su => string.IsNullOrEmpty(su.SpaceIdRef2) &&
               floorSpace.LowerSurfaceIds.Any(id => id == su.Id) && !su.IsComplicated).ToList();
                if (floorSurfaces.Any())
                {
                    foreach (var floorSurface in floorSurfaces)
                    {
                        // Overlap is computed at the floor's bottom height, so only the plan
                        // shapes of the two loops matter.
                        var loops = PathGeometryUtils.GetIntersectPolyLoops(ceilingLoop, floorSurface.PolyLoop, floorSurface.PlannarGeometoryBottomLevel);
                        if (loops.Any())
                            intersetList.Add(new Tuple<string, double, Surface>(floorSurface.ConstructionIdRef, loops.Sum(su => Math.Abs(su.Area)), floorSurface));
                    }
                }
            }

            // 最も大きい面積の構成ID
            var maxArea = 0.0;
            Surface outputSurface = null;
            // 構成単位で取得面積を加算
            foreach (var constructionGroup in intersetList.GroupBy(item => item.Item1))
            {
                var area = constructionGroup.Sum(item => item.Item2);
                // Strictly greater: the first group reaching the maximum is kept, and groups with
                // zero area are never chosen.
                if (maxArea < area)
                {
                    maxArea = area;
                    outputSurface = constructionGroup.First().Item3;
                }
            }
            return outputSurface;
        }

        /// <summary>
        /// シェードの屋根である面を返す（屋根の材料と交わっている面積の大きいものを返す）
        /// </summary>
        private Surface getRoofForShadeSurfaces(PolyLoop ceilingLoop, IEnumerable<Surface> shadeSurfaces, BuildingStorey build, Space space)
        {
            // 床を検査する($/変更操作禁止
            double upperStoreyLevel = 0.0;
            // Example: storey Level 3.0 and CeilingHeight 2.4 give 4.2; shades lying wholly below
            // this height are ignored.
            double nearFloorLevel = build.Level + space.CeilingHeight / 2;

            bool isFind = false;
            // Finds the lowest storey above this one that has a space whose perimeter overlaps the
            // ceiling loop, and records that storey's Level as the search ceiling.
            foreach (var upperbuild in Document.BuildingStoreys.OrderBy(item => item.Level).Where(item => item.Level > build.Level))
            {
                foreach (var sp in Document.Spaces.Where(sp => sp.BuildingStoreyIdRef == upperbuild.Id))
                {
                    if (PathGeometryUtils.GetIntersectPolyLoops(ceilingLoop, sp.Pelimeter, 0).Any())
                    {
                        upperStoreyLevel = upperbuild.Level;
                        isFind = true;
                    }
                }
                if (isFind)
                    break;
            }

            var intersetList = new List<Tuple<string, double, Surface>>();

            // シェードの下面高さがfloorLevel未満かつ、
            // upperStoreyLevel以上のものはシャットアウト
            // シェードの上面が高さが未満なら動作もしない
            foreach (var shade in shadeSurfaces.OrderBy(shade => shade.PlannarGeometoryBottomLevel))
            {
                // Shades are sorted by bottom height, so once one starts above the found storey,
                // every later one does too.
                if (isFind && shade.PlannarGeometoryBottomLevel > upperStoreyLevel)
                    break;

                // Skips shades whose bottom and top both lie below nearFloorLevel.
                if (shade.PlannarGeometoryBottomLevel < nearFloorLevel && shade.PlannarGeometoryTopLevel < nearFloorLevel)
                    continue;

                // Shades from storeys with no overlapping upper space are still searched, because
                // isFind stays false and nothing stops the loop.
                var loops = PathGeometryUtils.GetIntersectPolyLoops(ceilingLoop, shade.PolyLoop, nearFloorLevel);
                if (loops.Any())
                    intersetList.Add(new Tuple<string, double, Surface>(shade.ConstructionIdRef, loops.Sum(su => Math.Abs(su.Area)), shade));
            }

            // 最も大きい面積の構成ID
            var maxArea = 0.0;
            Surface outputSurface = null;
            // 構成単位で取得面積を加算
            foreach (var constructionGroup in intersetList.GroupBy(item => item.Item1))
            {
                var area = constructionGroup.Sum(item => item.Item2);
                // Same selection rule as getRoofForPltFloor: per-construction area sum, strict
                // maximum, first surface of the group.
                if (maxArea < constructionGroup.Sum(item => item.Item2))
                {
                    maxArea = area;
                    outputSurface = constructionGroup.First().Item3;
                }
            }
            return outputSurface;
        }

        private Surface createSurface(Surface surface, PolyLoop loop, Construction setConstruction, Space space, ComponentTypes componentType)
        {
            // Every property comes from the template surface except the outline, which comes from
            // loop; the fields set below then override it.
            var createSurface = new Surface(surface, Document, loop, "水平面一致");
            // Width and Height are the loop's bounding-box extents in X and Y.
            createSurface.Width = createSurface.PolyLoop.MaxX - createSurface.PolyLoop.MinX;
            createSurface.Height = createSurface.PolyLoop.MaxY - createSurface.PolyLoop.MinY;

            createSurface.ConstructionIdRef = setConstruction.Id;
            createSurface.ConstructionGuid = setConstruction.Guid;

            // Space references follow the template, so a copy made in createRoof stays bound to
            // this space only.
            createSurface.SpaceIdRef1 = surface.SpaceIdRef1;
            createSurface.SpaceIdRef2 = surface.SpaceIdRef2;

            // Marking the surface keeps it out of the surface queries of later spaces and of
            // getRoofForPltFloor.
            createSurface.IsComplicated = true;
            // Registration in the space follows the template's HorizontalPosition; the surface is
            // always added to SurfaceIds as well.
            if (createSurface.HorizontalPosition == Surface.HorizontalPositionTypes.上面)
                space.UpperSurfaceIds.Add(createSurface.Id);
            else
                space.LowerSurfaceIds.Add(createSurface.Id);
            space.SurfaceIds.Add(createSurface.Id);

            // Runs last, after construction and space references are in place.
            createSurface.ChangeComponentType(Document, componentType);
            return createSurface;
        }

        /// <summary>
        /// When one side is null the other is returned as it is, and the result is null only when
        /// both are null; otherwise the merged construction is guaranteed a detail item for
        /// componentType.
        /// </summary>
        public Construction createMargeConstruction(Construction upperConstruction, Construction lowerConstruction, ComponentTypes componentType)
        {
            if (upperConstruction == null)
                return lowerConstruction;
            if (lowerConstruction == null)
                return upperConstruction;
            var floorMargeConstruction = upperConstruction.MargeConstruction(Document, lowerConstruction);
            // Guards the merged result against a null DetailItems before it is searched below.
            floorMargeConstruction.DetailItems = floorMargeConstruction.DetailItems ?? new List<StructureDetailItem>();
            // 必要なデータがあるかを担保
            if (!floorMargeConstruction.DetailItems.Any(x => x.ComponentType == componentType))
                floorMargeConstruction.DetailItems.Add(new StructureDetailItem(Document, floorMargeConstruction, componentType));
            return floorMargeConstruction;
        }
    }
}
