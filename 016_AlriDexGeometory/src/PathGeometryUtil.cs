/*
 * Converts PolyLoop polygons to WPF geometry, combines them with CombinedGeometry under a
 * GeometryCombineMode, and turns the outlined result back into PolyLoops at a given Z. Loops enter
 * through convertToPathGeometry, are combined in CreateCombindPathGeometry, and leave through
 * CreatePolyLoops. CreatePolyLoops keeps only closed figures, picks a subset of them by
 * containment and overlap in getMaxAreaGeometorys, and drops loops under 0.1 in area. Two static
 * properties shared by every call steer the result: Tolerance for flattening the outline and
 * IsRemoveTail for an extra check on each loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace AlriDex.Geometory
{
    /// <summary>
    /// 判定精度
    /// このライブラリに関わらずWPFでまじめに判定させると
    /// 0.0001以下の単位で判定が行われます
    /// </summary>
    public class PathGeometryUtils
    {
        /// <summary>
        /// Read on every CreatePolyLoops call; being static, one setting applies to all callers.
        /// </summary>
        public static bool IsRemoveTail { get; set; }
        /// <summary>
        /// Flattening tolerance for every GetOutlinedPathGeometry call; a change applies to all
        /// later combines.
        /// </summary>
        public static double Tolerance { get; set; } = 0.0001;

        #region PathGeometryとPolyLoopの相互変換
        /// <summary>
        /// pathgeometryへ変換
        /// </summary>
        /// <param name="loop"></param>
        /// <returns></returns>
        static PathGeometry convertToPathGeometry(PolyLoop loop)
        {
            // Drops Z and rounds X and Y to 5 decimals, so values differing only past the fifth
            // decimal coincide before WPF combines them. The first point is the figure start and
            // the rest form one stroked PolyLineSegment in a closed figure, so the edge back to
            // the start is implicit.
            var points = new List<System.Windows.Point>();
            var start = new System.Windows.Point(Math.Round(loop.CartesianPoints[0].X, 5), Math.Round(loop.CartesianPoints[0].Y, 5));

            for (int i = 1; i <= loop.CartesianPoints.Count - 1; i++)
            {
                points.Add(new System.Windows.Point(Math.Round(loop.CartesianPoints[i].X, 5), Math.Round(loop.CartesianPoints[i].Y, 5)));
            }

            var pf = new PathFigure(start, new List<PathSegment>() { new PolyLineSegment(points, true) }, true);
            return new PathGeometry(new List<PathFigure> { pf });
        }


        /// <summary>
        /// パスジオメトリの図とその閉じたフラグを
        /// それぞれ閉じたパスジオメトリへ変換
        /// </summary>
        /// <param name="pathGeom"></param>
        /// <returns></returns>
        static List<PathGeometry> getClosePathGeometrys(PathGeometry pathGeom)
        {
            var result = new List<PathGeometry>();

            foreach (var fig in pathGeom.Figures)
            {
                // Open figures are discarded; each closed figure gets its own geometry so later
                // steps can test containment between figures pairwise.
                if (fig.IsClosed)
                {
                    var pg = new PathGeometry();
                    pg.FillRule = FillRule.Nonzero;
                    pg.Figures.Add(fig);
                    result.Add(pg);
                }
            }

            return result;
        }

        /// <summary>
        /// 閉じたパスジオメトリの図を座標点のポリゴン列へ変換
        /// </summary>
        /// <param name="pathGeom"></param>
        /// <param name="pointZ"></param>
        /// <returns></returns>
        public static List<PolyLoop> CreatePolyLoops(PathGeometry pathGeom, double pointZ)
        {
            var polys = new List<PolyLoop>();

            // Null input gives an empty list, so the PolyLoop wrappers below return empty when a
            // combine returned null.
            if (pathGeom == null) return polys;

            // 図が重なって閉じた線を引いているとき
            foreach (var geomArea in getMaxAreaGeometorys(getClosePathGeometrys(pathGeom)))
            {
                foreach (PathFigure pathFigure in geomArea.Figures)
                {
                    // start holds the previous point, the figure start at first and carried across
                    // segments, so each point is compared with the one just before it.
                    CartesianPoint start = new CartesianPoint(pathFigure.StartPoint.X, pathFigure.StartPoint.Y, pointZ);
                    foreach (PathSegment pathSegment in pathFigure.Segments)
                    {
                        // Each PolyLineSegment becomes its own loop beginning at start; other
                        // segment types add nothing.
                        if (pathSegment is PolyLineSegment polySegment)
                        {

                            var poly = new PolyLoop();
                            poly.Add(start);
                            foreach (Point point in polySegment.Points)
                            {
                                CartesianPoint cp = new CartesianPoint(point.X, point.Y, pointZ);
                                if (cp != start)
                                {
                                    poly.Add(cp);
                                }
                                start = new CartesianPoint(point.X, point.Y, pointZ);
                            }


                            // true:可能ならしっぽを取る
                            if (!IsRemoveTail || poly.RemoveLoopTail())
                            {
                                //Areaを確認してから
                                if (poly.Area >= 0.1)
                                {
                                    // Loops under 0.1 in area are dropped, as are loops for which
                                    // RemoveLoopTail returns false while IsRemoveTail is set.
                                    polys.Add(poly);
                                }
                            }
                        }
                    }
                }
            }

            return polys;
        }

        /// <summary>
        /// 再帰的に最大のポリゴン列を求める
        /// </summary>
        /// <param name="testItems"></param>
        /// <returns></returns>
        static List<PathGeometry> getMaxAreaGeometorys(List<PathGeometry> testItems)
        {
            var geometorys = new List<PathGeometry>();

            List<PathGeometry> otherGeometorys = new List<PathGeometry>();
            // Each round takes one survivor from getMaxAreaGeometory and recurses on the items it
            // set aside. Those never include testItems[0], so each recursion gets a shorter list
            // and ends; items absorbed by a survivor are not returned.
            var maxGeometory = getMaxAreaGeometory(testItems, ref otherGeometorys);

            if (maxGeometory != null)
                geometorys.Add(maxGeometory);

            if (!otherGeometorys.Any())
                return geometorys;

            // 再帰処理を行う
            var otherMaxGeomorys = getMaxAreaGeometorys(otherGeometorys);
            if (otherMaxGeomorys != null)
                geometorys.AddRange(otherMaxGeomorys);

            return geometorys;
        }


        /// <summary>
        /// 包含が問題なので
        /// ローカル検索である
        /// 他項目とのみ比較する
        /// 
        /// ListからFirstで値を返して
        /// OutValueのListの値を更新する
        /// </summary>
        /// <param name="testItems"></param>
        /// <param name="otherItems"></param>
        private static PathGeometry getMaxAreaGeometory(List<PathGeometry> testItems, ref List<PathGeometry> otherItems)
        {
            // Starts from testItems[0] as result and compares it with each later item via
            // FillContainsWithDetail, which describes result relative to the target.
            List<PathGeometry> otherWork = new List<PathGeometry>();

            if (testItems == null || !testItems.Any())
                return null;

            //初項を基準にする
            var result = testItems.First();

            for (int i = 1; i < testItems.Count; i++)
            {
                var target = testItems[i];

                var detail = result.FillContainsWithDetail(target);
                // Empty (no overlap): target is set aside. Intersects: target replaces result only
                // when result has the larger area, so the smaller stays. FullyInside (result
                // within target): target replaces result. FullyContains or anything else: target
                // is dropped.
                switch (detail)
                {
                    case IntersectionDetail.Empty:
                        otherWork.Add(target);
                        continue;
                    case IntersectionDetail.Intersects:
                        if (!(result.GetArea() > target.GetArea()))
                            continue;
                        break;
                    case IntersectionDetail.FullyInside:
                        break;
                    default:
                        continue;
                }

                result = target;
            }

            // Nothing set aside: otherItems keeps the caller's empty list, which ends the
            // recursion.
            if (!otherWork.Any())
                return result;

            // testItemsのFirstはresult比較用に必須
            if (result == testItems.First())
            {
                // testItems[0] still won, so every set-aside item was compared with it and passes
                // on unchanged.
                otherItems = otherWork;
                return result;
            }

            // Otherwise items were set aside against an earlier result and are rechecked against
            // the final one. Contained items are dropped, a partial overlap keeps the smaller of
            // the two as result and drops the other, and the rest are passed on.
            foreach (var otherItem in otherWork)
            {
                var detail = result.FillContainsWithDetail(otherItem);

                if (detail == IntersectionDetail.FullyContains)
                    continue;

                if (detail == IntersectionDetail.Intersects)
                {
                    if (result.GetArea() > otherItem.GetArea())
                        result = otherItem;
                    continue;
                }
                otherItems.Add(otherItem);
            }


            return result;

        }


        #endregion


        #region ポリゴン列の結合処理

        /// <summary>
        /// PolyLoopに対して、別のポリゴンループで結合を行う
        /// </summary>
        /// <param name="polyLoops"></param>
        /// <param name="pointZ"></param>
        /// <returns></returns>
        public static List<PolyLoop> CreateCombindPathGeometry(IEnumerable<PolyLoop> polyLoops, double pointZ, GeometryCombineMode mode, ToleranceType toleranceType = ToleranceType.Absolute)
        {
            // Null gives an empty list, and a single loop comes back as given, with no rounding or
            // area filter. Otherwise loops are folded left, ((L1 op L2) op L3) …, so with Exclude
            // each later loop is cut from the first.
            if (polyLoops == null)
                return new List<PolyLoop>();

            if (polyLoops.Count() <= 1)
                return polyLoops.ToList();

            var localGeometry = convertToPathGeometry(polyLoops.First());
            foreach (var polyLoop in polyLoops.Skip(1))
            {
                var geometry = convertToPathGeometry(polyLoop);
                localGeometry = CreateCombindPathGeometry(localGeometry, geometry, pointZ, mode, toleranceType);
            }

            // Only the final geometry is turned back into loops, all at pointZ.
            return CreatePolyLoops(localGeometry, pointZ);
        }

        /// <summary>
        /// 絵作り用の改造ＰＧ
        /// </summary>
        /// <param name="geometry1"></param>
        /// <param name="geometry2"></param>
        /// <param name="mode"></param>
        /// <param name="toleranceType"></param>
        /// <returns></returns>
        public static PathGeometry CreateCombindPathGeometry(PathGeometry geometry1, PathGeometry geometry2, double pointZ, GeometryCombineMode mode, ToleranceType toleranceType = ToleranceType.Absolute)
        {
            if (geometry1 == null || geometry2 == null) return null;

            var cg = new CombinedGeometry(mode, geometry1, geometry2);

            // Outlines the combined area with the shared Tolerance; freezing makes the result
            // read-only and usable from other threads.
            PathGeometry pg = cg.GetOutlinedPathGeometry(Tolerance, toleranceType);
            if (pg.CanFreeze)
                pg.Freeze();
            return pg;
        }


        /// <summary>
        /// 別のポリゴンループとの結合処理
        /// </summary>
        /// <param name="polyLoop1"></param>
        /// <param name="polyLoop2"></param>
        /// <returns></returns>
        public static PathGeometry GetUnionPathGeometry(PolyLoop polyLoop1, PolyLoop polyLoop2, double pointZ = 0)
        {
            // Null loops give null, which the PolyLoop-returning wrappers turn into an empty list.
            if (polyLoop1 == null || polyLoop2 == null)
                return null;

            var geometry1 = convertToPathGeometry(polyLoop1);
            var geometry2 = convertToPathGeometry(polyLoop2);

            return CreateCombindPathGeometry(geometry1, geometry2, pointZ, GeometryCombineMode.Union);
        }

        /// <summary>
        /// 別のポリゴンループとの除外処理
        /// 1に対して2を除外する
        /// 共通部が存在しない場合や、重なり方によっては元データが返る
        /// </summary>
        /// <param name="polyLoop1"></param>
        /// <param name="polyLoop2"></param>
        /// <returns></returns>
        public static PathGeometry GetExcludePathGeometry(PolyLoop polyLoop1, PolyLoop polyLoop2, double pointZ = 0)
        {
            if (polyLoop1 == null || polyLoop2 == null)
                return null;

            var geometry1 = convertToPathGeometry(polyLoop1);
            var geometry2 = convertToPathGeometry(polyLoop2);

            // Exclude keeps the part of polyLoop1 lying outside polyLoop2.
            return CreateCombindPathGeometry(geometry1, geometry2, pointZ, GeometryCombineMode.Exclude);
        }

        /// <summary>
        /// 別のポリゴンループとの交差部処理
        /// 重なった部分を抽出する
        /// 内包しない場合は交差しないため
        /// 何も出力されない
        /// </summary>
        /// <param name="polyLoop1"></param>
        /// <param name="polyLoop2"></param>
        /// <returns></returns>
        public static PathGeometry GetIntersectPathGeometry(PolyLoop polyLoop1, PolyLoop polyLoop2, double pointZ = 0)
        {
            if (polyLoop1 == null || polyLoop2 == null)
                return null;

            var geometry1 = convertToPathGeometry(polyLoop1);
            var geometry2 = convertToPathGeometry(polyLoop2);

            // Intersect keeps only the area covered by both loops.
            return CreateCombindPathGeometry(geometry1, geometry2, pointZ, GeometryCombineMode.Intersect);
        }

        /// <summary>
        /// PolyLoopに対して、別のポリゴンループ図とで結合を行う
        /// </summary>
        /// <param name="polyLoop1"></param>
        /// <param name="polyLoop2"></param>
        /// <returns></returns>
        public static List<PolyLoop> GetUnionPolyLoops(PolyLoop polyLoop1, PolyLoop polyLoop2, double pointZ = 0)
        {
            // Disjoint loops come back as two loops, while a loop lying fully inside another
            // figure of the result is dropped by getMaxAreaGeometorys.
            return CreatePolyLoops(GetUnionPathGeometry(polyLoop1, polyLoop2, pointZ), pointZ);
        }

        /// <summary>
        /// 別の図形との除外処理を行った上でポリゴンループ化
        /// 1に対して2を除外する
        /// </summary>
        /// <param name="polyLoop1"></param>
        /// <param name="polyLoop2"></param>
        /// <returns></returns>
        public static List<PolyLoop> GetExcludePolyLoops(PolyLoop polyLoop1, PolyLoop polyLoop2, double pointZ = 0)
        {
            return CreatePolyLoops(GetExcludePathGeometry(polyLoop1, polyLoop2, pointZ), pointZ);
        }

        /// <summary>
        /// 別のポリゴンループとの交差部処理を行った上でポリゴンループ化
        /// </summary>
        /// <param name="polyLoop1"></param>
        /// <param name="polyLoop2"></param>
        /// <returns></returns>
        public static List<PolyLoop> GetIntersectPolyLoops(PolyLoop polyLoop1, PolyLoop polyLoop2, double pointZ = 0)
        {
            return CreatePolyLoops(GetIntersectPathGeometry(polyLoop1, polyLoop2, pointZ), pointZ);
        }

        #endregion
    }
}
