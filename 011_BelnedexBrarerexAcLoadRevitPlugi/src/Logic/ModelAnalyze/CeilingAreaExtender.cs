/*
 * Widens ceiling outlines so that each edge reaches the matching edge of its space's perimeter.
 * For every upper surface of every space, each ceiling edge looks for a parallel perimeter edge
 * between 0.01 m and 0.5 m away and is replaced by points on that edge at the ceiling height.
 * Edges with no such match keep their original points. The new outline replaces the old one only
 * if it forms a proper shape.
 */
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class CeilingAreaExtender : BaseAnalyze
    {
        /// <summary>差し替え面移動量 最小有効長 m</summary>
        private static readonly double minSlideLength = 0.01;

        /// <summary>差し替え面移動量 最大有効長 m</summary>
        private static readonly double maxSlideLength = 0.5;

        public CeilingAreaExtender()
        {
            logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = Model.Wizard.ModelAnalyzeOption.天井面積を壁芯にする;
            Description = "天井面積を壁芯にする";
            BitmapName = "Wizard_2_4.png";
            DefaultSelected = true;
            ToolTipTitle = Description;
            ToolTipText = "内部面積で入力されている天井の、" + Environment.NewLine +
                          "壁芯面積となるように面積を計算します。";
            ToolTipImagePath = SfRUtils.GetImageFullPath(BitmapName);
            IsRequired = true;

        }

        /// <summary>
        /// Each space runs inside its own ExceptionManager.Try, so a failure on one space does not
        /// stop the others.
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            foreach (var space in Document.Spaces)
            {
                ExceptionManager.Try(logger, nameof(Correction), space, () =>
                {
                    // Upper surface ids are resolved against AllSurfaces by Id. The first surface
                    // with that id is taken.
                    foreach (var itemSurface in space.UpperSurfaceIds.Select(
                        id => Document.AllSurfaces.FirstOrDefault(item => item.Id == id)))
                    {
                        extendCeiling(space, itemSurface);
                    }
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            logger.Info(LogUtility.GetEndLog());
        }



        /// <summary>
        /// 指定された天井の拡張
        /// </summary>
        /// <param name="space"></param>
        /// <param name="ceilingSurface"></param>
        private void extendCeiling(Space space, Surface ceilingSurface)
        {
            var additionalPoints = new PolyLoop();
            // The lowest Z of the ceiling loop becomes the height for every moved point, so the
            // widened outline stays flat at that level.
            var orgZ = ceilingSurface.PolyLoop.MinZ;
            for (var i = 0; i < ceilingSurface.PolyLoop.CartesianPoints.Count; i++)
            {
                var p1 = ceilingSurface.PolyLoop.CartesianPoints[i];
                // Each edge runs from point i to the point NextCartesianPoint returns for i.
                var p2 = ceilingSurface.PolyLoop.NextCartesianPoint(i);
                var v1 = new Line(p1, p2);

                List<CartesianPoint> edp = null;
                edp = fitEdgeToPerimeter(space.Pelimeter.CartesianPoints, v1, orgZ);

                // A non-null result holds the edge's new points, which are added with AddEdge.
                if (edp != null)
                {
                    additionalPoints.AddEdge(edp);
                }
                else
                {
                    // データが存在しない場合は元データの使用
                    additionalPoints.Add(p1);
                    // This fallback keeps the original edge whenever no perimeter edge could be
                    // fitted.
                    additionalPoints.Add(p2);
                }
            }

            // If the rebuilt loop fails IsProperShape, the method returns before anything changes,
            // and the surface keeps its original outline and name.
            if (!additionalPoints.IsProperShape())
            {
                return;
            }

            if (additionalPoints.CartesianPoints.Any())
            {
                // The points are replaced in place and the name gets a suffix.
                ceilingSurface.PolyLoop.CartesianPoints.Clear();
                ceilingSurface.PolyLoop.CartesianPoints.AddRange(additionalPoints.CartesianPoints);
                ceilingSurface.Name = ceilingSurface.Name + "天井拡大";
            }
        }

        private List<CartesianPoint> fitEdgeToPerimeter(IReadOnlyList<CartesianPoint> spacePerimeter, Line vectorP1P2, double z)
        {
            var retVal = new List<CartesianPoint>();
            var lineP1P2 = GeomUtil3D.CreateLineOnXY(vectorP1P2.Start, vectorP1P2.End);

            // A null UnitDirection is treated as an edge with no usable direction in XY. The
            // method returns null, so the caller keeps the original points.
            if (lineP1P2.UnitDirection == null)
            {
                return null;
            }

            // 元データのPerimeter単位で処理する
            for (var i = 0; i < spacePerimeter.Count; i++)
            {
                var p1 = spacePerimeter[i];
                // The modulo makes the last perimeter point connect back to the first.
                var j = (i + 1) % spacePerimeter.Count;
                var p2 = spacePerimeter[j];
                var lineOriginalData = GeomUtil3D.CreateLineOnXY(p1, p2);
                var check = false;
                // Perimeter edges of near-zero length (within 0.0001) are skipped, since they have
                // no direction to compare.
                if (!CartesianPoint.IsAlmostEqualTo(lineOriginalData.Length, 0, 0.0001))
                {
                    if (lineOriginalData.UnitDirection.IsAlmostEqual(lineP1P2.UnitDirection, 0.0001) ||
                        lineOriginalData.UnitDirection.IsAlmostEqual(lineP1P2.UnitDirection.Negate(), 0.0001))
                    {
                        // 向きを揃える。両方向チェックする
                        if (lineOriginalData.UnitDirection.IsAlmostEqual(lineP1P2.UnitDirection.Negate(), 0.0001))
                        {
                            // 向きを反対にする
                            lineOriginalData = Line.GetReverseDirectionLine(lineOriginalData);
                        }
                        // Only perimeter edges parallel or antiparallel to the ceiling edge
                        // qualify. Antiparallel ones are reversed first, so both lines point the
                        // same way before the overlap is taken.
                        check = true;
                    }
                }

                if (check)
                {
                    // The projection vector from the ceiling edge's start onto the perimeter line
                    // gives how far the edge would have to slide.
                    var vectorP1P2Original = GeomUtil2D.GetProjectionVectorToLine(lineP1P2.Start, lineOriginalData);
                    // For example, a slide of 0.005 m keeps the original two points, and 0.12 m
                    // moves the edge. A slide of 0.8 m is ignored, and the search moves on to the
                    // next perimeter edge.
                    if (vectorP1P2Original.Length < minSlideLength)
                    {
                        // ほとんど動かない場合は処理しない
                        retVal.Add(vectorP1P2.Start);
                        retVal.Add(vectorP1P2.End);
                        return retVal;
                    }
                    if (vectorP1P2Original.Length <= maxSlideLength)
                    {
                        var vectorP1P2Target = Line.GetTranslationLineToTargetPoint(vectorP1P2Original, vectorP1P2.End);

                        var overlappedLine = GeomUtil3D.GetOverlappedLine(vectorP1P2Target, lineOriginalData);

                        // A parallel edge in range that has no overlap yields null, which makes
                        // the caller keep the original points.
                        if (overlappedLine == null)
                        {
                            return null;
                        }
                        // An original endpoint is kept only when the overlap does not reach it.
                        // This keeps the outline connected to the neighbouring edges.
                        if (!lineP1P2.Start.IsAlmostEqualToXY(overlappedLine.Start, 0.0001))
                        {
                            retVal.Add(vectorP1P2.Start);
                        }
                        retVal.Add(withZ(overlappedLine.Start, z));
                        retVal.Add(withZ(overlappedLine.End, z));
                        if (!vectorP1P2.End.IsAlmostEqualToXY(overlappedLine.End, 0.0001))
                        {
                            retVal.Add(vectorP1P2.End);
                        }

                        return retVal;

                    }
                }
            }
            // Reached when no parallel perimeter edge lies within the slide range.
            return null;
        }

        /// <summary>
        /// Returns a new point with the given X and Y and the supplied Z.
        /// </summary>
        private static CartesianPoint withZ(CartesianPoint point, double z)
        {
            return new CartesianPoint(point.X, point.Y, z);
        }
    }
}
