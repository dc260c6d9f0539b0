/*
 * Holds the ordered vertices and crossing points of a polygon that is being cut, each tagged as
 * lying on the cut or on its over or inner side, and turns them into closed PolyLoop pieces.
 * ResetListIsSetInnerPoint must run first: it gives each cut point that has no side yet a side
 * taken from its nearest decided neighbours, treating the list as a ring. CutShapes then rotates
 * the ring so it begins at a cut point and walks it. It closes a piece each time a cut point
 * completes a non-degenerate loop, and reopens an earlier piece when later points fall inside it.
 * All state lives in PointList, which the caller fills in vertex order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriDex.Geometory
{
    /// <summary>
    /// カット処理に使用する点情報のリスト
    /// </summary>
    public class CutPointInfoList
    {
        /// <summary>
        /// Starts with an empty list; points should be added in polygon vertex order, since later
        /// steps treat the list as a closed ring.
        /// </summary>
        public CutPointInfoList()
        {
            PointList = new List<CutPointInfo>();
        }

        /// <summary>
        /// Copies the given points into a new list, so later additions here don't change the source
        /// sequence; the CutPointInfo objects themselves are shared references.
        /// </summary>
        public CutPointInfoList(IEnumerable<CutPointInfo> cutPointList)
        {
            PointList = new List<CutPointInfo>(cutPointList);
        }

        /// <summary>
        /// 点情報のリスト
        /// </summary>
        public IList<CutPointInfo> PointList { get; set; }

        /// <summary>
        /// 内外判定が未設定の点に、前後の点の情報から内外判定を設定する
        /// </summary>
        public void ResetListIsSetInnerPoint()
        {
            // Lazy query: each First or FirstOrDefault below re-evaluates it against the current
            // flags. Only cut points without an IsInnerPoint value count as unset, because
            // IsSetInnerPoint is always true for non-cut points.
            var unsetPoints = PointList
                .Select((pt, idx) => new { Index = idx, pt.IsSetInnerPoint })
                .Where(item => !item.IsSetInnerPoint);
            if (unsetPoints.FirstOrDefault() == null)
            {
                // Nothing left to fill; this is also where the recursion at the end stops.
                return;
            }

            // 前方向に設定済みの点を探す
            int beforeIndex = unsetPoints.Select(item => item.Index).First();
            // Walks backwards round the ring from the first unset point; on return beforeIndex
            // holds the index of the decided point found.
            CutPointInfo beforePoint = findIsValidPoint(beforeIndex, ref beforeIndex, -1);

            // 後方向に設定済みの点を探す
            int afterIndex = unsetPoints.Select(item => item.Index).First();
            CutPointInfo afterPoint = findIsValidPoint(afterIndex, ref afterIndex, 1);

            // Both searches scan the whole ring, so they either both find a decided point or both
            // fail; failing means every point is an undecided cut point and nothing can be
            // inferred.
            if (beforePoint == null && afterPoint == null)
            {
                return;
            }

            // The range to fill is the run of undecided points strictly between the two decided
            // neighbours, wrapped at the ends: with 6 points, beforeIndex 5 gives start 0 and
            // afterIndex 0 gives end 5.
            int startIndex = beforeIndex < PointList.Count - 1 ? beforeIndex + 1 : 0;
            int endIndex = afterIndex > 0 ? afterIndex - 1 : PointList.Count - 1;
            // A start greater than end means the run wraps past the last index; setCutPointInfo
            // handles that with modulo arithmetic, so both cases make the same call.
            if (startIndex <= endIndex)
            {
                setCutPointInfo(startIndex, beforePoint, endIndex, afterPoint);
            }
            else
            {
                setCutPointInfo(startIndex, beforePoint, endIndex, afterPoint);
            }
            // Filling the run decides the first unset point and its whole run, so each recursive
            // call handles the next undecided run until none remain.
            ResetListIsSetInnerPoint();
        }

        /// <summary>
        /// 内外判定が設定済みの点を、指定方向に循環しながら探す
        /// </summary>
        private CutPointInfo findIsValidPoint(int breakIndex, ref int index, int increment = 1)
        {
            // The current index is checked before moving, so the start index itself is a
            // candidate.
            if (PointList[index].IsSetInnerPoint)
            {
                return PointList[index];
            }
            // Steps one place in the given direction and wraps: -1 goes to the last index, Count
            // goes to 0.
            index = index + increment;
            if (index < 0)
            {
                index = PointList.Count - 1;
            }
            else if (index == PointList.Count)
            {
                index = 0;
            }
            // Arriving back at breakIndex means a full circuit found nothing decided.
            if (breakIndex == index)
            {
                return null;
            }
            return findIsValidPoint(breakIndex, ref index, increment);
        }

        /// <summary>
        /// 指定範囲の点に、前後の点の情報から内外判定を設定する
        /// </summary>
        private void setCutPointInfo(int beforeIndex, CutPointInfo beforePoint, int afterIndex, CutPointInfo afterPoint)
        {
            // Number of points in the circular range, both ends included: with 6 points, start 4
            // and end 1 give (1 - 4 + 6) % 6 + 1 = 4, covering indexes 4, 5, 0 and 1.
            int rangeCount = (afterIndex - beforeIndex + PointList.Count) % PointList.Count + 1;
            for (int count = 0; count < rangeCount; count++)
            {
                int index = (beforeIndex + count) % PointList.Count;
                // Both neighbours on the same side: the whole run takes that side.
                if (beforePoint.IsOverPoint == afterPoint.IsOverPoint)
                {
                    PointList[index].IsOverPoint = beforePoint.IsOverPoint;
                    PointList[index].IsInnerPoint = !beforePoint.IsOverPoint;
                }
                else
                {
                    // Neighbours differ: only the end of the run touching an over neighbour is
                    // marked over. For a one-point run between an over and an inner neighbour,
                    // that point becomes over here and inner below, so it lands in both the over
                    // and inner lists and joins the pieces on both sides.
                    PointList[index].IsOverPoint = (beforePoint.IsOverPoint && index == beforeIndex)
                        || (afterPoint.IsOverPoint && index == afterIndex);

                    if ((beforePoint.IsInnerPoint == true && index == beforeIndex)
                        || (afterPoint.IsInnerPoint == true && index == afterIndex))
                    {
                        PointList[index].IsInnerPoint = true;
                    }
                    else
                    {
                        // Points not touching a differing neighbour got IsOverPoint false above,
                        // so this makes them inner.
                        PointList[index].IsInnerPoint = !PointList[index].IsOverPoint;
                    }
                }
            }
        }

        /// <summary>
        /// カット点で図形を分割する
        /// </summary>
        public List<PolyLoop> CutShapes()
        {
            List<PolyLoop> shapes = new List<PolyLoop>();
            // Fewer than three points cannot form a polygon, so no pieces are returned.
            if (PointList.Count < 3)
            {
                return shapes;
            }
            IList<CutPointInfo> sortedList = getIsCutPointIndexList();
            // Zero or one cut point: nothing to split, so all points become a single loop.
            if (sortedList == null)
            {
                shapes.Add(new PolyLoop() { CartesianPoints = PointList.Select(pt => pt.Point).ToList() });
                return shapes;
            }
            return splitCutPoint(sortedList);
        }

        /// <summary>
        /// カット点を基準に並べ替えた点情報リストを返す
        /// </summary>
        private IList<CutPointInfo> getIsCutPointIndexList()
        {
            if (PointList == null || PointList.Count() == 0)
            {
                return null;
            }

            var cutPoints = PointList
                .Select((pt, idx) => new { Index = idx, CutPoint = pt })
                .Where(item => item.CutPoint.IsCutPoint);
            // At least two cut points are needed to define a cut.
            if (cutPoints.Count() <= 1)
            {
                return null;
            }

            // 最初のカット点から最も遠いカット点を探す
            List<int> cutIndexes = new List<int>();
            CutPointInfo firstCutPoint = null;
            double maxDistance = 0;
            int farthestIndex = 0;
            // Collects the cut indexes and finds the cut point farthest from the first; if every
            // distance is zero, the first cut point stays as the farthest.
            foreach (var item in cutPoints)
            {
                cutIndexes.Add(item.Index);
                if (firstCutPoint == null)
                {
                    firstCutPoint = item.CutPoint;
                    farthestIndex = item.Index;
                }
                else
                {
                    double distance = CartesianPoint.GetDistanceByZero(item.CutPoint.Point - firstCutPoint.Point);
                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                        farthestIndex = item.Index;
                    }
                }
            }

            // その点から各カット点までの距離を求める
            Dictionary<int, double> indexLengthDic = new Dictionary<int, double>();
            // Measuring again from that far point puts the maximum on the extreme cut point at the
            // other end and the minimum on the base point itself, at distance zero.
            CutPointInfo basePoint = PointList[farthestIndex];
            foreach (int index in cutIndexes)
            {
                double length = CartesianPoint.GetDistanceByZero(PointList[index].Point - basePoint.Point);
                indexLengthDic.Add(index, length);
            }

            int maxIndex = indexLengthDic.FirstOrDefault(keyValue => keyValue.Value == indexLengthDic.Max(value => value.Value)).Key;
            int minIndex = indexLengthDic.FirstOrDefault(keyValue => keyValue.Value == indexLengthDic.Min(value => value.Value)).Key;
            // The list is rotated to start at one of the two extreme cut points: for cut indexes 2
            // and 5 it starts at 2; when they are neighbours, such as 3 and 4, it starts at 4, so
            // 3 becomes the last element and the pair sits at the two ends of the rotated list.
            int startIndex = Math.Abs(maxIndex - minIndex) == 1 ? Math.Max(maxIndex, minIndex) : Math.Min(maxIndex, minIndex);

            List<CutPointInfo> sortedList;
            if (startIndex == 0)
            {
                sortedList = PointList.ToList();
            }
            else
            {
                // Points before startIndex move to the end, keeping ring order.
                IEnumerable<CutPointInfo> headPoints = PointList.Take(startIndex);
                sortedList = PointList.Skip(startIndex).ToList();
                sortedList.AddRange(headPoints);
            }
            return sortedList;
        }

        /// <summary>
        /// カット点で区切って図形群を作る
        /// </summary>
        private static List<PolyLoop> splitCutPoint(IList<CutPointInfo> cutPointList)
        {
            // isAfterCut marks that a piece was just closed and the next step must decide where
            // the following points belong.
            bool isAfterCut = false;
            List<PolyLoop> loops = new List<PolyLoop>();
            List<CartesianPoint> points = new List<CartesianPoint>();
            // lastIndex remembers the most recently added point, used to open a new piece from the
            // last cut point.
            int lastIndex = 0;
            for (int i = 0; i < cutPointList.Count; i++)
            {
                if (isAfterCut)
                {
                    // カット点以外の次の点を探す
                    CartesianPoint nextPoint = null;
                    int cutCount = 0;
                    // Finds the next non-cut point from i on, counting the cut points before it.
                    foreach (CutPointInfo info in cutPointList.Skip(i))
                    {
                        if (!info.IsCutPoint)
                        {
                            nextPoint = info.Point;
                            break;
                        }
                        cutCount++;
                    }
                    if (nextPoint == null)
                    {
                        // Only cut points remain; i is skipped and the after-cut state is kept.
                        continue;
                    }

                    // 既に作った図形の内側にあれば、その図形に続けて点を追加する
                    int foundIndex = -1;
                    for (int j = 0; j < loops.Count; j++)
                    {
                        // Both the loop and the point are mapped through that loop's own
                        // transformation before the inside test.
                        PolyLoop transformedLoop = new PolyLoop();
                        transformedLoop.CartesianPoints = loops[j].TransformPolyLoop().ToList();
                        CartesianPoint transformedPoint = loops[j].TransformCoordinates(nextPoint);
                        if (GeomUtil2D.IsInsidePoint(transformedLoop, transformedPoint))
                        {
                            // Reuses the loop's own point list, so the points added next extend
                            // that piece; it is removed below and added back when it closes again
                            // or at the end.
                            points = loops[j].CartesianPoints;
                            foundIndex = j;
                            break;
                        }
                    }
                    if (foundIndex >= 0)
                    {
                        loops.RemoveAt(foundIndex);
                    }
                    else if (cutCount == 0)
                    {
                        // A fresh piece starting at a non-cut point is opened by the cut point
                        // just passed, so the piece runs along the cut.
                        points.Add(cutPointList[lastIndex].Point);
                    }
                    // Execution falls through to add point i below.
                    isAfterCut = false;
                }
                else if (points.Count > 0 && cutPointList[i].IsCutPoint)
                {
                    // A cut point ends the current piece; it is added unless an equal point is
                    // already present.
                    if (!points.Any(pt => pt.Equals(cutPointList[i].Point)))
                    {
                        lastIndex = i;
                        points.Add(cutPointList[i].Point);
                    }
                    // Fewer than three points, or a middle point on the line through the first and
                    // last, can't close yet, so the cut point stays and collection goes on.
                    if (!isValidLoop(points))
                    {
                        continue;
                    }
                    if (points.Count >= 3)
                    {
                        PolyLoop loop = new PolyLoop() { CartesianPoints = points };
                        // If the closed piece's plane can't be prepared, the split is abandoned
                        // and the whole input is returned as one loop; points is nulled so nothing
                        // more is added after the loop.
                        if (!loop.PreparePlaneInfo())
                        {
                            points = null;
                            loops.Add(new PolyLoop() { CartesianPoints = cutPointList.Select(cutPt => cutPt.Point).ToList() });
                            break;
                        }
                        loops.Add(loop);
                    }
                    // A fresh list is started, and the next iteration decides which piece it
                    // belongs to.
                    points = new List<CartesianPoint>();
                    isAfterCut = true;
                    continue;
                }
                lastIndex = i;
                points.Add(cutPointList[i].Point);
            }
            // Whatever is still being collected becomes the last piece if it has at least three
            // points.
            if (points != null && points.Count > 2)
            {
                loops.Add(new PolyLoop() { CartesianPoints = points });
            }
            return loops;
        }

        /// <summary>
        /// 始点と終点を結ぶ線上に中間点が無いか判定する
        /// </summary>
        private static bool isValidLoop(IEnumerable<CartesianPoint> points)
        {
            // Returns true only with at least three points and no interior point on the line
            // between the first and last points.
            if (points.Count() < 3)
            {
                return false;
            }
            List<CartesianPoint> pointList = points.ToList();
            CartesianPoint firstPoint = pointList[0];
            CartesianPoint lastPoint = pointList[points.Count() - 1];
            bool isOnLine = false;
            for (int i = 1; i < points.Count() - 1; i++)
            {
                isOnLine = GeomUtil3D.IsPointOnLine(pointList[i], firstPoint, lastPoint);
                if (isOnLine)
                {
                    break;
                }
            }
            return !isOnLine;
        }

        /// <summary>
        /// カット処理に使用する点情報
        /// </summary>
        public class CutPointInfo
        {
            /// <summary>
            /// Null means no side is set; for cut points this makes IsSetInnerPoint false.
            /// </summary>
            private bool? isInnerPoint;

            public CutPointInfo(CartesianPoint point)
            {
                // The object cast makes this a reference null test whatever == CartesianPoint
                // defines; a null point yields a default CartesianPoint, otherwise the coordinates
                // go into a new one.
                if ((object)point == null)
                {
                    Point = new CartesianPoint();
                    return;
                }
                Point = new CartesianPoint(point.X, point.Y, point.Z);
            }

            public CartesianPoint Point { get; set; }

            /// <summary>
            /// カット面上の点かどうか
            /// </summary>
            public bool IsCutPoint { get; set; }

            /// <summary>
            /// カット面の表側の点かどうか
            /// </summary>
            public bool IsOverPoint { get; set; }

            /// <summary>
            /// カット面の裏側の点かどうか
            /// </summary>
            public bool? IsInnerPoint
            {
                get
                {
                    // Undecided cut points return null. A decided point with no stored value,
                    // which can only be a non-cut point, reports the opposite of IsOverPoint.
                    if (!IsSetInnerPoint)
                    {
                        return isInnerPoint;
                    }
                    if (!isInnerPoint.HasValue)
                    {
                        return !IsOverPoint;
                    }
                    return isInnerPoint;
                }
                set => isInnerPoint = value;
            }

            /// <summary>
            /// 内外判定が設定済みかどうか
            /// </summary>
            public bool IsSetInnerPoint => (IsCutPoint && isInnerPoint.HasValue) || !IsCutPoint;
        }
    }
}
