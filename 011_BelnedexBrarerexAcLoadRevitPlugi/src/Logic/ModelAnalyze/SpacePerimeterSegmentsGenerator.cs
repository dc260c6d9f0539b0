/*
 * Derives each space's floor outline, area and volume from its horizontal surfaces. Spaces whose
 * outline cannot be built are removed. For each remaining space it sorts the surfaces into floor
 * and roof lists and attaches each vertical surface to the outline segments it runs along. For
 * each space, the horizontal surfaces are projected onto XY and merged into one WPF geometry. The
 * outer outline of that geometry is turned into a closed loop at the storey level, and consecutive
 * loop points become the space's perimeter segments. Those segments must exist before the vertical
 * surfaces are matched to them, which is why setPelimeterSegment runs first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using AlriDex.SurfaceModel;
using System.Windows;
using System.Windows.Media;
using ExceptionManager = AlriDex.Common.ExceptionManager;
using AlriDex.Geometory;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class SpacePelimeterSegmentsGenerator : BaseAnalyze
    {
        public SpacePelimeterSegmentsGenerator()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = Model.Wizard.ModelAnalyzeOption.室の輪郭線を生成する;
            IsRequired = true;
        }

        protected override void Correction()
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog());

            // Uids are only collected here and removed after the loop, because removing from
            // Document.Spaces while it is being enumerated is not allowed.
            var removeSpaceUids = new List<Guid>();

            foreach (var space in Document.Spaces)
            {
                ExceptionManager.Try(logger, "Correction", space, () =>
                {
                    if (setPelimeterSegment(Document, space))
                    {
                        resetSpaceSurfaceIdes(Document, space);
                    }
                    else
                    {
                        removeSpaceUids.Add(space.Uid);
                    }
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            foreach (var uid in removeSpaceUids)
            {
                Document.Spaces.Remove(uid);
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog());
        }


        /// <summary>
        /// Returns false, causing the space to be removed, when the arguments are null, no
        /// horizontal surface yields a geometry, the outline has no figures, or no loop can be
        /// built. On success it fills Pelimeter and PelimeterSegments and sets Area and Volume.
        /// </summary>
        private bool setPelimeterSegment(Document document, Space space)
        {
            if (document == null || space == null) { return false; }

            var originGeom = createGeometoryForHorizontalSurface(document, space.SurfaceIds);
            if (originGeom == null) { return false; }

            // Takes the outline of the merged shape with a flattening tolerance of 1 in absolute
            // units.
            var p = originGeom.GetOutlinedPathGeometry(1, ToleranceType.Absolute);
            if (p.Figures.Count < 1) { return false; }
            var path = p.Figures[0];

            var buildingStorey = document.BuildingStoreys.FirstOrDefault(item => item.Id == space.BuildingStoreyIdRef);
            var level = buildingStorey.Level;

            var polyLoops = PathGeometryUtils.CreatePolyLoops(p, level);
            // Only the first loop returned is used, so any further loops in the outline are not
            // part of the perimeter.
            var polyLoop = polyLoops?.FirstOrDefault();
            if (polyLoop == null) { return false; }
            var firstPoint = polyLoop.CartesianPoints.FirstOrDefault();
            var prePoint = firstPoint;
            // The first point is added as it is and then visited again by the loop below at the
            // storey level, where the comparison with prePoint decides whether it is repeated.
            space.Pelimeter.Add(firstPoint);

            // ラインセグメントでなく中間点座標が必要
            foreach (var point in polyLoop.CartesianPoints)
            {
                //↓パスジオメトリ生成時にminZが底面の床スラブと交差する余計なポリゴンが生成される事象を防ぐ為、処理追加
                var p1 = new CartesianPoint(point.X, point.Y, level);
                // Each point is flattened to the storey level, and it is added only when it
                // differs from the previous flattened point by this comparison.
                if (p1 != prePoint)
                {
                    space.Pelimeter.Add(p1);
                }
                prePoint = new CartesianPoint(point.X, point.Y, level);
            }

            // Points that lie between their neighbours are dropped before segments are built, so
            // the segments run from corner to corner.
            space.Pelimeter.RemoveMiddlePoint(true);

            // For a perimeter of n points this makes n-1 segments, each from point i to the point
            // NextCartesianPoint(i) returns.
            for (int i = 0; i < space.Pelimeter.CartesianPoints.Count - 1; i++)
            {
                space.PelimeterSegments.Add(new PelimeterSegment(document, space.Id, space.Pelimeter.CartesianPoints[i], space.Pelimeter.NextCartesianPoint(i), level));
            }

            //area
            space.Area = Math.Round(Math.Abs(space.Pelimeter.Area), 1, MidpointRounding.AwayFromZero);
            // Volume is taken from the area after it is rounded. For example, an area of 12.34
            // rounds to 12.3, and 12.3 × 2.7 = 33.21, which rounds to 33.2.
            space.Volume = Math.Round(space.Area * space.CeilingHeight, 1, MidpointRounding.AwayFromZero);

            return true;
        }

        /// <summary>
        /// 指定された水平面の統合ジオメトリの外部形状を返します。
        /// </summary>
        /// <param name="document"></param>
        /// <param name="surfaceIds"></param>
        /// <returns></returns>
        private Geometry createGeometoryForHorizontalSurface(Document document, IEnumerable<string> surfaceIds)
        {
            // Surfaces that are missing or not horizontal are skipped, and the result stays null
            // until the first horizontal surface is found.
            Geometry geom = null;
            bool isFirst = true;

            foreach (var surfaceId in surfaceIds)
            {
                var surface = document.AllSurfaces.FirstOrDefault(item => item.Id == surfaceId);

                //変形 Avoid 水平面をチェック用のパラメータ追加、計算精度が高すぎて問題おおのでとりあえず誤差1度
                if (surface != null && surface.IsHorizontal(1))
                {
                    List<Point> points = new List<Point>();
                    var cartesianPoints = surface.PolyLoop.CartesianPoints;
                    // Z is dropped: the first vertex is the figure's start point and the remaining
                    // vertices make one closed polyline, so every horizontal surface is merged as
                    // its XY footprint.
                    Point startPoint = new Point(cartesianPoints[0].X, cartesianPoints[0].Y);
                    for (var i = 1; i <= surface.PolyLoop.CartesianPoints.Count - 1; i++)
                    {
                        points.Add(new Point(cartesianPoints[i].X, cartesianPoints[i].Y));
                    }

                    PathFigure pf = new PathFigure(startPoint, new List<PathSegment> { new PolyLineSegment(points, true) }, true);
                    if (isFirst)
                    {
                        geom = new PathGeometry(new List<PathFigure> { pf });
                        isFirst = false;
                    }
                    else
                    {
                        var pathGeom = new PathGeometry(new List<PathFigure>() { pf });
                        // 結合モードは、
                        // 指定したジオメトリを結合形状で
                        // このGeometoryには統合していくだけ
                        geom = new CombinedGeometry(GeometryCombineMode.Union, geom, pathGeom);
                    }
                }
            }
            // Returns null when none of the ids gives a horizontal surface, including an empty id
            // list.
            if (isFirst || geom == null)
            {
                return null;
            }

            return geom;
        }

        private void resetSpaceSurfaceIdes(Document document, Space space)
        {
            if (document == null || space == null) { return; }

            var buildingStorey = document.BuildingStoreys.First(item => item.Id == space.BuildingStoreyIdRef);
            foreach (var surfaceId in space.SurfaceIds)
            {
                var surface = document.AllSurfaces.FirstOrDefault(item => item.Id == surfaceId);
                var surfaceType = surface?.CadSurfaceTypeString;

                if (surface != null)
                {
                    // Vertical surfaces go to the perimeter segments. Horizontal surfaces, except
                    // those typed "SurfaceAir", become floor or roof. Surfaces that match neither
                    // test are left out of every list.
                    if (surface.IsVertical(1))
                    {
                        setVerticalShapeForPelimeterSegment(ref space, surface);
                    }
                    else if (surfaceType != "SurfaceAir")
                    {
                        //床面と天井のSurface再設定
                        if (surface.PolyLoop.MaxZ < buildingStorey.Level + (space.CeilingHeight / 2))
                        {
                            space.LowerSurfaceIds = space.LowerSurfaceIds ?? new List<string>();
                            space.LowerSurfaceIds.Add(surface.Id);
                            surface.HorizontalPosition = Surface.HorizontalPositionTypes.Floor;
                        }
                        else
                        {
                            space.UpperSurfaceIds = space.UpperSurfaceIds ?? new List<string>();
                            space.UpperSurfaceIds.Add(surface.Id);
                            surface.HorizontalPosition = Surface.HorizontalPositionTypes.Roof;
                        }
                    }
                }
            }
        }

        private static void setVerticalShapeForPelimeterSegment(ref Space space, Surface surface)
        {
            if (surface == null || space == null) return;
            CartesianPoint point1 = null;
            CartesianPoint point2 = null;
            // The surface's edge in plan becomes a line on XY that is compared with each segment.
            surface.GetPlannerEdge(ref point1, ref point2);
            var surfaceVerticalLine = GeomUtil3D.CreateLineOnXY(point1, point2);


            foreach (var seg in space.PelimeterSegments)
            {
                var xyLine = GeomUtil3D.CreateLineOnXY(seg.BaseP1, seg.BaseP2);
                // Segments with no direction, such as those of zero length, cannot be matched.
                if (xyLine.UnitDirection == null)
                {
                    continue;
                }
                // A segment must be parallel to the wall line, within 0.0001 in either direction,
                // before overlap is checked.
                if (!surfaceVerticalLine.UnitDirection.IsAlmostEqualToXY(xyLine.UnitDirection, 0.0001) &&
                    !surfaceVerticalLine.UnitDirection.IsAlmostEqualToXY(xyLine.UnitDirection.Negate(), 0.0001))
                {
                    continue;
                }
                var overlappedLine = GeomUtil3D.GetOverlappedLine(xyLine, surfaceVerticalLine);
                // Parallel lines that do not share any length are skipped. For example, a segment
                // from (0,0) to (10,0) and a wall edge from (5,0) to (15,0) share 5 units, so that
                // segment gets the surface.
                if (overlappedLine == null ||
                    CartesianPoint.IsAlmostEqualTo(overlappedLine.Length, 0.0, 0.0001))
                {
                    continue;
                }
                seg.SurfaceIds = seg.SurfaceIds ?? new List<string>();
                // One surface can be attached to several segments when it runs along more than one
                // of them.
                seg.SurfaceIds.Add(surface.Id);
            }
        }
    }
}
