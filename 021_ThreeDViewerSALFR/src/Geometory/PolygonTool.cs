/*
 * Computes set operations on flat polygons given as vertex lists: intersection (PolygonAnd), union
 * (PolygonOr) and subtraction (RegionMinus), comparing only X and Y. The general path works in
 * four steps. Each polygon becomes its closed edge list via LineSegment.GetLineList, and
 * MergeLineList merges the two lists while dropping edges already present in either direction.
 * DivideLine then splits every edge at its crossings, pieces are kept or dropped by
 * point-in-polygon tests, and CreatePolygon or FakeCreatePolygon rebuilds closed loops. Predicates
 * such as IsPolygonInPolygon, ContactFillShape, IsOverwrapShapes and IsAllPointsTrueInPolygon
 * first pick simpler cases of containment, separation or a hole. No state is kept between calls,
 * and PolygonAnd and RegionMinus stamp their results with the Z of the first input's first vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlriDex.Geometory;

namespace Geometory
{
    /// <summary>
    /// 多角形ツール
    /// </summary>
    public class PolygonTool
    {
        // 多角形 確定値
        private struct PolygonPointInfo
        {
            /// <summary>
            /// Position of the segment in the line list handed to CreatePolygon or
            /// FakeCreatePolygon, so a vertex entry can be traced back to its segment and its
            /// used-direction bits.
            /// </summary>
            public int LineIndex;             // 線ｲﾝﾃﾞｯｸｽ
            /// <summary>
            /// 0 when this entry records the segment's P1 at the vertex, 1 when it records P2; only
            /// FakeCreatePolygon reads it, to know which end it leaves from and which direction bit
            /// to set.
            /// </summary>
            public int UsedFlag;              // 使用済みﾌﾗｸﾞ
            public PolygonPointInfo(int lineIndex, int usedFlag)
            {
                LineIndex = lineIndex;
                UsedFlag = usedFlag;
            }
        }

        /// <summary>
        /// 多角形の線クラス
        /// </summary>
        public class LineSegment
        {
            public CartesianPoint P1;
            public CartesianPoint P2;

            public LineSegment(CartesianPoint p1, CartesianPoint p2)
            {
                P1 = p1;
                P2 = p2;
            }

            /// <summary>
            /// A segment counts as empty when its ends coincide in X and Y within 0.0001; Z is not
            /// compared, so a vertical segment in space is also empty here.
            /// </summary>
            public bool IsEmpty()
            {
                return P1.IsAlmostEqualToXY(P2, 0.0001);
            }
            public static bool IsEmpty(CartesianPoint p1, CartesianPoint p2)
            {
                return p1.IsAlmostEqualToXY(p2, 0.0001);
            }
            public static bool IsEmpty(LineSegment line)
            {
                return line.P1.IsAlmostEqualToXY(line.P2, 0.0001);
            }

            /// <summary>
            /// Matches in either direction, so A→B and B→A are identical; each coordinate
            /// comparison uses the same 0.0001 XY tolerance.
            /// </summary>
            public bool Identical(LineSegment line)
            {
                return (P1.IsAlmostEqualToXY(line.P1, 0.0001) && P2.IsAlmostEqualToXY(line.P2, 0.0001)
                    || (P1.IsAlmostEqualToXY(line.P2, 0.0001) && P2.IsAlmostEqualToXY(line.P1, 0.0001)));
            }

            /// <summary>
            /// Builds a text key from both rounded endpoints in P1, P2 order; GetKey2 gives the
            /// reverse order, so a segment and its reversed twin swap keys, which is how the merge
            /// and split steps spot duplicates regardless of direction.
            /// </summary>
            public string GetKey1()
            {
                return CartesianPoint.GetRoundAwayFromZeroPoint(P1).X.ToString() + "," + CartesianPoint.GetRoundAwayFromZeroPoint(P1).Y.ToString() + ", , " + CartesianPoint.GetRoundAwayFromZeroPoint(P2).X.ToString() + ", " + CartesianPoint.GetRoundAwayFromZeroPoint(P2).Y.ToString();
            }
            public string GetKey2()
            {
                return CartesianPoint.GetRoundAwayFromZeroPoint(P2).X.ToString() + "," + CartesianPoint.GetRoundAwayFromZeroPoint(P2).Y.ToString() + ", , " + CartesianPoint.GetRoundAwayFromZeroPoint(P1).X.ToString() + ", " + CartesianPoint.GetRoundAwayFromZeroPoint(P1).Y.ToString();
            }
            /// <summary>
            /// Picks the lexicographically smaller of the two directional keys, giving one key per
            /// undirected segment; for a segment whose keys are "1,0, , 0, 0" and "0,0, , 1, 0" the
            /// latter is returned, and so is it for the reversed segment.
            /// </summary>
            public string GetKey()
            {
                string key1 = this.GetKey1();
                string key2 = this.GetKey2();
                if (key1.CompareTo(key2) >= 0)
                {
                    return key2;
                }
                return key1;
            }

            /// <summary>
            /// 多角形から線分リストに変換する
            /// </summary>
            /// <param name="points"></param>
            /// <returns></returns>
            public static List<LineSegment> GetLineList(List<CartesianPoint> points)
            {
                List<LineSegment> lineList = new List<LineSegment>();
                // Fewer than three vertices cannot enclose an area, so an empty list is returned
                // instead of a degenerate edge list.
                if (points.Count < 3)
                {
                    return lineList;
                }
                // Emits one segment per consecutive vertex pair; a four-vertex square yields three
                // segments here and a fourth, the closing edge, below.
                for (int i = 0; i <= points.Count - 2; i++)
                {
                    lineList.Add(new LineSegment(points[i], points[i + 1]));
                }
                // Closing edge from the last vertex back to the first, so the result always has
                // exactly as many segments as there are vertices.
                lineList.Add(new LineSegment(points[points.Count - 1], points[ 0]));
                return lineList;
            }

            /// <summary>
            /// 線リストを結合
            /// </summary>
            /// <param name="lineList1"></param>
            /// <param name="lineList2"></param>
            /// <returns></returns>
            public static List<LineSegment> MergeLineList(List<LineSegment> lineList1, List<LineSegment> lineList2)
            {
                // Keeps every segment of lineList1 unchanged and appends only those segments of
                // lineList2 whose key, forward or reversed, has not been seen; when either list is
                // empty the other is copied as is.
                List<LineSegment> mergeLineList = new List<LineSegment>();
                if (lineList1.Count == 0)
                {
                    mergeLineList.AddRange(lineList2);
                }
                else if (lineList2.Count == 0)
                {
                    mergeLineList.AddRange(lineList1);
                }
                else
                {
                    mergeLineList.AddRange(lineList1);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    for (int i1 = 0; i1 <= lineList1.Count - 1; i1++)
                    {
                        // Dictionary.Add throws when two segments of lineList1 share the same
                        // forward key; the private PolygonTool.MergeLineList checks for the key
                        // first.
                        dic.Add(lineList1[i1].GetKey1(), null);
                    }
                    for (int i2 = 0; i2 <= lineList2.Count - 1; i2++)
                    {
                        // Testing both directional keys treats B→A in lineList2 as a duplicate of
                        // A→B in lineList1.
                        if (!dic.ContainsKey(lineList2[i2].GetKey1()) && !dic.ContainsKey(lineList2[i2].GetKey2()))
                        {
                            mergeLineList.Add(lineList2[i2]);
                            // Recording the accepted key also drops later duplicates inside
                            // lineList2 itself.
                            dic.Add(lineList2[i2].GetKey1(), null);
                        }
                    }
                }
                return mergeLineList;
            }
        }

        /// <summary>
        /// 多角形積集合
        /// </summary>
        /// <param name="region1"></param>
        /// <param name="region2"></param>
        /// <returns></returns>
        public static List<List<CartesianPoint>> PolygonAnd(List<CartesianPoint> region1, List<CartesianPoint> region2)
        {
            List<List<CartesianPoint>> ansRegion = new List<List<CartesianPoint>>();
            // An empty region1 gives no result; this also guards the region1[0] read that follows.
            if (region1.Count < 1)
            {
                return ansRegion;
            }
            // Every output vertex is rebuilt with this Z, so the result lies in region1's plane
            // whatever Z the crossing points carry.
            Double z = Convert.ToDouble(region1[0].Z);
            // Containment is tested before overlap: if region2 lies in or on region1, region2 is
            // the whole answer. Identical polygons satisfy this and return region2.
            if (IsPolygonInPolygon(region1, region2))
            {
                ansRegion.Add(region2);
            }
            else if (IsPolygonInPolygon(region2, region1))
            {
                ansRegion.Add(region1);
            }
            else if (IsOverwrapShapes(region1, region2))
            {
                // Both boundaries are merged without duplicate edges, then cut at every crossing,
                // so each piece lies wholly on one side of the other polygon's boundary.
                List<LineSegment> mergeLineList = DivideLine(MergeLineList(LineSegment.GetLineList(region1), LineSegment.GetLineList(region2)));
                List<LineSegment> regionLineList = new List<LineSegment>();
                foreach (LineSegment line in mergeLineList)
                {
                    // A piece is kept only when both its ends are in or on both polygons, which
                    // leaves the boundary pieces of the common area.
                    if (IsPointInPolygon(region1, line.P1) && IsPointInPolygon(region1, line.P2) && IsPointInPolygon(region2, line.P1) && IsPointInPolygon(region2, line.P2))
                    {
                        regionLineList.Add(line);
                    }
                }
                // Traces the kept pieces into closed loops, each oriented to a positive area by
                // CreatePolygon.
                ansRegion = CreatePolygon(regionLineList, true);
            }
            
            // Copies each loop into new points carrying the saved Z, leaving the traced point
            // objects untouched.
            List<List<CartesianPoint>> ansRegion2 = new List<List<CartesianPoint>>();
            foreach (List<CartesianPoint> item in ansRegion)
            {
                List<CartesianPoint> points = new List<CartesianPoint>();
                foreach (CartesianPoint p in item)
                {
                    points.Add(new CartesianPoint(p.X, p.Y, z));
                }
                ansRegion2.Add(points);
            }
            return ansRegion2;
        }

        /// <summary>
        /// 多角形和集合
        /// </summary>
        /// <param name="region1"></param>
        /// <param name="region2"></param>
        /// <returns></returns>
        public static List<List<CartesianPoint>> PolygonOr(List<CartesianPoint> region1, List<CartesianPoint> region2)
        {
            List<List<CartesianPoint>> ansRegion = new List<List<CartesianPoint>>();
            // Polygons that neither share a point nor touch by an edge are returned as two
            // separate regions, the same list objects that were passed in.
            if (!ContactFillShape(region1, region2))
            {
                ansRegion.Add(region1);
                ansRegion.Add(region2);
            }
            else
            {
                List<List<CartesianPoint>> createRegion = new List<List<CartesianPoint>>();

                // IsPolygonInPolygon(region1, region2) is true when region2 lies in region1, so
                // region1 alone covers the union; the next branch is the mirror case.
                if (IsPolygonInPolygon(region1, region2))
                {
                    createRegion.Add(region1);
                }
                else if (IsPolygonInPolygon(region2, region1))
                {
                    createRegion.Add(region2);
                }
                else
                {
                    // Traces every face formed by the two split boundaries; FakeCreatePolygon can
                    // walk each segment once in each direction, so faces of the overlap and of
                    // each side all appear.
                    createRegion = FakeCreatePolygon(DivideLine(MergeLineList(LineSegment.GetLineList(region1), LineSegment.GetLineList(region2))),
                        true);
                    // Walks backwards so RemoveAt does not shift faces that are still to be
                    // checked; a face whose sample interior point lies in neither input is not
                    // part of the union.
                    for (int i = (createRegion.Count - 1); i >= 0; i += -1)
                    {
                        CartesianPoint inPoint = GetPolygonInPoint(createRegion[i]);
                        // The non-short-circuit & evaluates both tests, giving the same result as
                        // && here.
                        if (!IsPointInPolygon(region1, inPoint) & !IsPointInPolygon(region2, inPoint))
                        {
                            createRegion.RemoveAt(i);
                        }
                    }
                }

                // The edges of the kept faces are merged into one list, so an edge shared by two
                // faces appears once, then split again and traced again into the result loops.
                List<LineSegment> mergeLineList = new List<LineSegment>();
                for (int i = 0; i <= (createRegion.Count - 1); i++)
                {
                    mergeLineList = MergeLineList(mergeLineList, LineSegment.GetLineList(createRegion[i]));
                }
                mergeLineList = DivideLine(mergeLineList);
                createRegion = FakeCreatePolygon(mergeLineList, true);
                for (int i = 0; i <= (createRegion.Count - 1); i++)
                {
                    ansRegion.Add(createRegion[i]);
                }
                // Only loops with no points are examined here; GetPolygonInPoint returns a new
                // default point for them, and such a loop is dropped when that point is in region1
                // but not in region2.
                for (int i = (ansRegion.Count - 1); i >= 0; i += -1)
                {
                    if (ansRegion[i].Count == 0)
                    {
                        CartesianPoint test = GetPolygonInPoint(ansRegion[i]);
                        if (IsPointInPolygon(region1, test) && !IsPointInPolygon(region2, test))
                        {
                            ansRegion.RemoveAt(i);
                        }
                    }
                }
            }
            return ansRegion;
        }

        /// <summary>
        /// 多角形減算
        /// </summary>
        /// <param name="vertexListSubbee">被減数領域　変えないほうがよい（ポリゴンみたいに、反時計回りになったりしないので）</param>
        /// <param name="vertexListSubber">減算　　　　変えないほうがよい（ポリゴンみたいに、反時計回りになったりしないので）</param>
        /// <returns>減算後の領域</returns>
        public static List<List<CartesianPoint>> RegionMinus(List<CartesianPoint> vertexListSubbee, List<CartesianPoint> vertexListSubber)
        {
            List<List<CartesianPoint>> ansRegion = new List<List<CartesianPoint>>();
            // Fewer than three vertices in the subbee polygon leave nothing to subtract from,
            // giving an empty result.
            if (vertexListSubbee.Count < 3)
            {
                return ansRegion;
            }
            // IsAllPointsTrueInPolygon(subber, subbee) is true when every subbee vertex is
            // strictly inside the subber, so nothing remains.
            if (IsAllPointsTrueInPolygon(vertexListSubber, vertexListSubbee))
            {
                return ansRegion;
            }
            // Also nothing remains when the subbee lies in or on the subber polygon, which covers
            // shared boundaries that the strict test above rejects.
            if (IsPolygonInPolygon(vertexListSubber, vertexListSubbee))
            {
                return ansRegion;
            }
            Double z = Convert.ToDouble(vertexListSubbee[0].Z);

            // If the subber does not sit strictly inside the subbee, the edge-splitting path runs;
            // otherwise the subber is a hole wholly inside, handled by the bridge in the else
            // branch.
            if (!IsAllPointsTrueInPolygon(vertexListSubbee, vertexListSubber))
            {
                List<LineSegment> mergeLineList = DivideLine(MergeLineList(LineSegment.GetLineList(vertexListSubbee), LineSegment.GetLineList(vertexListSubber)));
                List<LineSegment> regionLineList = new List<LineSegment>();
                foreach (LineSegment line in mergeLineList)
                {
                    // A piece must lie in or on the subbee. It is then kept when either end is
                    // outside the subber, or when it runs along a subber edge without running
                    // along a subbee edge, since such a piece bounds the cut.
                    if (IsPointInPolygon(vertexListSubbee, line.P1) && IsPointInPolygon(vertexListSubbee, line.P2))
                    {
                        if (!IsPointInPolygon(vertexListSubber, line.P1) || !IsPointInPolygon(vertexListSubber, line.P2) ||
                            (!IsOnEdge(vertexListSubbee, line))  && IsOnEdge(vertexListSubber, line))   // 通常輪郭ではない線（線が入り組んで作られた線）は消す
                        {
                            regionLineList.Add(line);
                        }
                    }
                }
                List<CartesianPoint> rgn = new List<CartesianPoint>();
                // Chains the kept pieces into regions. Each pass starts from the first remaining
                // piece and repeatedly attaches a piece whose P1 or P2 matches the current tail,
                // adding that piece's other end.
                while (regionLineList.Count > 1)
                {
                    rgn.Add(regionLineList[ 0].P1);
                    rgn.Add(regionLineList[ 0].P2);
                    CartesianPoint lastTestPos = regionLineList[ 0].P2;
                    regionLineList.RemoveAt(0);
                    int i = 0;
                    bool isFind = false;
                    do
                    {
                        isFind = false;
                        for (i = 0; i <= (regionLineList.Count - 1); i++)
                        {
                            // Example: pieces AB, BC, CA give A, B, then BC adds C; only CA is
                            // left, so the loop stops. The region A, B, C closes implicitly, and
                            // CA is never consumed.
                            if (BasicTool.EQ(Convert.ToDouble(regionLineList[ i].P1.X), Convert.ToDouble(lastTestPos.X)) && BasicTool.EQ(Convert.ToDouble(regionLineList[ i].P1.Y), Convert.ToDouble(lastTestPos.Y)))
                            {
                                rgn.Add(regionLineList[i].P2);
                                lastTestPos = regionLineList[ i].P2;
                                regionLineList.RemoveAt(i);
                                isFind = true;
                                break;
                            }
                            else if (BasicTool.EQ(Convert.ToDouble(regionLineList[ i].P2.X), Convert.ToDouble(lastTestPos.X)) && BasicTool.EQ(Convert.ToDouble(regionLineList[ i].P2.Y), Convert.ToDouble(lastTestPos.Y)))
                            {
                                rgn.Add(regionLineList[i].P1);
                                lastTestPos = regionLineList[ i].P1;
                                regionLineList.RemoveAt(i);
                                isFind = true;
                                break;
                            }
                        }
                    } while (regionLineList.Count > 1 && isFind != false);
                    ansRegion.Add(rgn);
                    rgn = new List<CartesianPoint>();
                }
            }
            else
            {
                List<CartesianPoint> rgn = new List<CartesianPoint>();
                int aIndex = -1;
                int bIndex = -1;
                double length = -1;
                // Reverses the caller's subber list in place, so the hole is walked in the
                // opposite order to its input when stitched into the outer boundary.
                vertexListSubber.Reverse();
                // Brute-force search for the closest pair of vertices, one on each polygon; length
                // -1 marks "none found yet" and a tie keeps the earlier pair. This pair becomes
                // the bridge between outer boundary and hole.
                for (int i = 0; i <= (vertexListSubbee.Count - 1); i++)
                {
                    for (int j = 0; j <= (vertexListSubber.Count - 1); j++)
                    {
                        double crLength = Convert.ToDouble(BasicTool.GetPointDistance(vertexListSubbee[i], vertexListSubber[j]));
                        if (crLength < length || length == -1)
                        {
                            length = crLength;
                            aIndex = i;
                            bIndex = j;
                        }
                    }
                }

                // Builds one keyhole loop that walks the subbee vertices, detours around the whole
                // hole at aIndex, and returns over the same bridge.
                for (int i = 0; i <= (vertexListSubbee.Count - 1); i++)
                {
                    rgn.Add(vertexListSubbee[i]);
                    if (i == aIndex)
                    {
                        // Walks all hole vertices starting at bIndex and wrapping around. Example:
                        // three hole vertices with bIndex 2 give r2, r0, r1; with subbee e0..e3
                        // and aIndex 1 the loop is e0, e1, r2, r0, r1, r2, e1, e2, e3.
                        for (int j = 0; j <= (vertexListSubber.Count - 1); j++)
                        {
                            if ((j + bIndex) < vertexListSubber.Count)
                            {
                                rgn.Add(vertexListSubber[ j + bIndex]);
                            }
                            else
                            {
                                rgn.Add(vertexListSubber[ (j + bIndex - vertexListSubber.Count)]);
                            }
                        }
                        // Repeating the bridge ends closes the detour so the loop returns to
                        // subbee[aIndex] along the bridge.
                        rgn.Add(vertexListSubber[bIndex]);
                        rgn.Add(vertexListSubbee[i]);
                    }
                }
                ansRegion.Add(rgn);
            }

            // As in PolygonAnd, every result vertex is recreated with the subbee's Z.
            List<List<CartesianPoint>> ansRegion2 = new List<List<CartesianPoint>>();
            foreach (List<CartesianPoint> item in ansRegion)
            {
                List<CartesianPoint> points = new List<CartesianPoint>();
                foreach (CartesianPoint p in item)
                {
                    points.Add(new CartesianPoint(p.X, p.Y, z));
                }
                ansRegion2.Add(points);
            }
            return ansRegion2;
        }

        /// <summary>
        /// True when both ends of the segment lie on one and the same polygon edge, the closing
        /// edge included; the polygon needs at least one vertex, and each call passes 0 as the last
        /// PointOnLine argument.
        /// </summary>
        private static bool IsOnEdge(List<CartesianPoint> lineList, LineSegment segment)
        {
            for (int i = 0; i <= lineList.Count-2; i++)
            {
                if (BasicTool.PointOnLine(segment.P1, lineList[i], lineList[i + 1],0) && BasicTool.PointOnLine(segment.P2, lineList[i], lineList[i + 1],0))
                {
                    return true;
                }
            }
            if (BasicTool.PointOnLine(segment.P1, lineList[lineList.Count-1], lineList[ 0],0) && BasicTool.PointOnLine(segment.P2, lineList[lineList.Count-1], lineList[ 0],0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same merge as LineSegment.MergeLineList, but each Add is guarded, so repeated segments
        /// inside either list cannot make it throw; the operations in this class call this version.
        /// </summary>
        private static List<LineSegment> MergeLineList(List<LineSegment> lineList1, List<LineSegment> lineList2)
        {
            List<LineSegment> mergeLineList = new List<LineSegment>();
            if (lineList1.Count == 0)
            {
                mergeLineList.AddRange(lineList2);
            }
            else if (lineList2.Count == 0)
            {
                mergeLineList.AddRange(lineList1);
            }
            else
            {
                mergeLineList.AddRange(lineList1);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int i1 = 0; i1 <= lineList1.Count - 1; i1++)
                {
                    if (!dic.ContainsKey(lineList1[ i1].GetKey1()))
                    {
                        dic.Add(lineList1[ i1].GetKey1(), null);
                    }
                }
                for (int i2 = 0; i2 <= lineList2.Count - 1; i2++)
                {
                    if (!dic.ContainsKey(lineList2[ i2].GetKey1()) && !dic.ContainsKey(lineList2[ i2].GetKey2()))
                    {
                        mergeLineList.Add(lineList2[i2]);
                        if (!dic.ContainsKey(lineList2[ i2].GetKey1()))
                        {
                            dic.Add(lineList2[ i2].GetKey1(), null);
                        }
                    }
                }
            }
            return mergeLineList;
        }

        private static List<LineSegment> DivideLine(List<LineSegment> lineList)
        {
            // One list of crossing points per segment, indexed like lineList.
            List<CartesianPoint>[] interSectionList = new List<CartesianPoint>[lineList.Count];
            for (int i = 0; i <= (interSectionList.Length - 1); i++)
            {
                interSectionList[ i] = new List<CartesianPoint>();
            }
            // Tests every unordered pair once, so n segments cost n(n-1)/2 intersection checks.
            for (int i = 0; i <= (lineList.Count - 2); i++)
            {
                CartesianPoint l1p1 = lineList[i].P1;
                CartesianPoint l1p2 = lineList[i].P2;
                for (int j = (i + 1); j <= (lineList.Count - 1); j++)
                {
                    CartesianPoint l2p1 = lineList[j].P1;
                    CartesianPoint l2p2 = lineList[j].P2;
                    // Pairs that only meet tip to tip, or that overlap along a line, are not split
                    // here.
                    if (!BasicTool.LineTipOnLineTip(l1p1, l1p2, l2p1, l2p2) && !BasicTool.LineOverlap(l1p1, l1p2, l2p1, l2p2))
                    {
                        // A new point for each pair is filled by GetLineIntersectPoint; when it is
                        // stored for both segments, the same object goes into both lists.
                        CartesianPoint intersectionPoint = new CartesianPoint();
                        if (BasicTool.GetLineIntersectPoint(l1p1, l1p2, l2p1, l2p2, intersectionPoint))
                        {
                            // A crossing at a segment's own end is not recorded for that segment,
                            // since cutting there would create a zero-length piece; it can still
                            // be recorded for the other segment.
                            if (!intersectionPoint.IsAlmostEqualToXY(l1p1, 0.0001) && !intersectionPoint.IsAlmostEqualToXY(l1p2, 0.0001))
                            {
                                interSectionList[ i].Add(intersectionPoint);
                            }
                            if (!intersectionPoint.IsAlmostEqualToXY(l2p1, 0.0001) && !intersectionPoint.IsAlmostEqualToXY(l2p2, 0.0001))
                            {
                                interSectionList[ j].Add(intersectionPoint);
                            }
                        }
                    }
                }
            }
            // Selection sort of each segment's crossings by distance from its P1, so the pieces
            // below follow the segment from P1 to P2.
            for (int i = 0; i <= (lineList.Count - 1); i++)
            {
                CartesianPoint l1p1 = lineList[i].P1;
                if (interSectionList[ i].Count >= 2)
                {
                    for (int l = 0; l <= (interSectionList[ i].Count - 2); l++)
                    {
                        double dis0 = BasicTool.GetPointDistance(l1p1, interSectionList[ i][ l]);
                        int index = l;
                        for (int m = (l + 1); m <= (interSectionList[ i].Count - 1); m++)
                        {
                            double dis1 = BasicTool.GetPointDistance(l1p1, interSectionList[ i][ m]);
                            if (dis1 < dis0)
                            {
                                dis0 = dis1;
                                index = m;
                            }
                        }
                        if (index != l)
                        {
                            CartesianPoint temp = interSectionList[ i][ l];
                            interSectionList[ i][ l] = interSectionList[ i][ index];
                            interSectionList[ i][ index] = temp;
                        }
                    }
                }
            }
            // Emits P1 to the first crossing, crossing to crossing, and the last crossing to P2.
            // Example: (0,0)-(4,0) crossed at (3,0) and (1,0) sorts to (1,0), (3,0) and gives
            // (0,0)-(1,0), (1,0)-(3,0), (3,0)-(4,0).
            List<LineSegment> partLineList = new List<LineSegment>();
            // Shared by all segments, so a piece produced from two overlapping sources, in either
            // direction, is emitted only once.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            for (int i = 0; i <= (lineList.Count - 1); i++)
            {
                CartesianPoint a0 = lineList[i].P1;
                CartesianPoint a1 = lineList[i].P2;
                // A segment with no crossings passes through unchanged, still subject to the
                // duplicate check.
                if (interSectionList[ i].Count == 0)
                {
                    LineSegment line = new LineSegment(a0, a1);
                    if (!dic.ContainsKey(line.GetKey1()) && !dic.ContainsKey(line.GetKey2()))
                    {
                        dic.Add(line.GetKey1(), null);
                        partLineList.Add(line);
                    }
                }
                else
                {
                    LineSegment line = new LineSegment(a0, interSectionList[ i][ 0]);
                    if (!dic.ContainsKey(line.GetKey1()) && !dic.ContainsKey(line.GetKey2()))
                    {
                        dic.Add(line.GetKey1(), null);
                        partLineList.Add(line);
                    }
                    for (int j = 0; j <= (interSectionList[ i].Count - 2); j++)
                    {
                        line = new LineSegment(interSectionList[ i][ j], interSectionList[ i][ j + 1]);
                        if (!dic.ContainsKey(line.GetKey1()) && !dic.ContainsKey(line.GetKey2()))
                        {
                            dic.Add(line.GetKey1(), null);
                            partLineList.Add(line);
                        }
                    }
                    line = new LineSegment(interSectionList[ i][ interSectionList[ i].Count - 1], a1);
                    if (!dic.ContainsKey(line.GetKey1()) && !dic.ContainsKey(line.GetKey2()))
                    {
                        dic.Add(line.GetKey1(), null);
                        partLineList.Add(line);
                    }
                }
            }
            return partLineList;
        }

        /// <summary>
        /// 分割（CreatePolygon）
        /// </summary>
        /// <param name="lineList"></param>
        /// <param name="positive"></param>
        protected static List<List<CartesianPoint>> CreatePolygon(List<LineSegment> lineList, bool positive)
        {
            // Rebuilds closed loops from a set of segments by walking from vertex to vertex and
            // always taking the smallest turn angle; an empty input gives an empty result.
            List<List<CartesianPoint>> retAreaSet = new List<List<CartesianPoint>>();
            if (lineList.Count == 0)
            {
                return retAreaSet;
            }
            // Maps each rounded vertex, as text, to every segment end that meets there, so the
            // walk can find its next segments in one lookup.
            Dictionary<string, List<PolygonPointInfo>> pointDic = new Dictionary<string, List<PolygonPointInfo>>();
            for (int i = 0; i < lineList.Count; i++)
            {
                CartesianPoint p = lineList[ i].P1;
                PolygonPointInfo info = new PolygonPointInfo(i, 0);
                string key = p.GetRoundPoint().ToString();

                p = lineList[i].P2;
                PolygonPointInfo info2 = new PolygonPointInfo(i, 1);
                string key2 = p.GetRoundPoint().ToString();

                if (!pointDic.ContainsKey(key))
                {
                    List<PolygonPointInfo> infoList = new List<PolygonPointInfo>();
                    infoList.Add(info);
                    pointDic.Add(key, infoList);
                }
                else
                {
                    pointDic[key].Add(info);
                }

                if (!pointDic.ContainsKey(key2))
                {
                    List<PolygonPointInfo> infoList = new List<PolygonPointInfo>();
                    infoList.Add(info2);
                    pointDic.Add(key2, infoList);
                }
                else
                {
                    pointDic[key2].Add(info2);
                }
            }

            // Per-segment bits: 1 means walked P1→P2, 2 means walked P2→P1, and 3 means the
            // segment is finished; the outer loop runs until every segment has reached 3.
            int[] linesUsedFlags = new int[lineList.Count];
            while (true)
            {
                int lineIndex = -1;
                // The next loop starts from the first segment not yet finished.
                for (int i = 0; i <= (lineList.Count - 1); i++)
                {
                    if (linesUsedFlags[i] < 3)
                    {
                        lineIndex = i;
                        break;
                    }
                }
                if (lineIndex < 0)
                {
                    break;
                }
                List<CartesianPoint> area = new List<CartesianPoint>();
                CartesianPoint first = null;
                CartesianPoint second = null;
                Dictionary<int, string> liedLinDic = new Dictionary<int, string>();
                bool liedFlag = false;
                // A start segment goes P1→P2 unless that direction is already used, in which case
                // it is walked backwards.
                if ((linesUsedFlags[lineIndex] & 1) == 0)
                {
                    first = lineList[lineIndex].P1;
                    second = lineList[lineIndex].P2;
                    linesUsedFlags[lineIndex] = (linesUsedFlags[lineIndex] | 1);
                }
                else
                {
                    first = lineList[lineIndex].P2;
                    second = lineList[lineIndex].P1;
                    linesUsedFlags[lineIndex] = (linesUsedFlags[lineIndex] | 2);
                }
                area.Add(first);
                liedLinDic.Add(lineIndex, null);
                while (true)
                {
                    // Direction of the incoming edge as seen from the current vertex; each
                    // candidate's outgoing direction is compared against it.
                    double lineAngle = BasicTool.GetLineAngle(second, first);
                    string key2 = second.GetRoundPoint().ToString();
                    List<PolygonPointInfo> rel = pointDic[key2];
                    double nextAngle = double.MaxValue;
                    int nextIndex = -1;
                    CartesianPoint newSecond = null;
                    for (int j = 0; j <= (rel.Count - 1); j++)
                    {
                        int index = rel[j].LineIndex;
                        // The segment just used is skipped unless it is the only one at this
                        // vertex, so the walk can only turn back at a dead end.
                        if (lineIndex == index && rel.Count != 1)
                        {
                            continue;
                        }
                        // A candidate is usable if untouched, or if walked once forward and its P2
                        // is at this vertex, or walked once backward and its P1 is here; in both
                        // later cases it would be walked the other way.
                        if (!(linesUsedFlags[index] == 0
                            || (linesUsedFlags[index] == 1 && BasicTool.GetPointDistance(lineList[index].P2, second) < 0.0001)
                            || (linesUsedFlags[index] == 2 && BasicTool.GetPointDistance(lineList[index].P1, second) < 0.0001)))
                        {
                            continue;
                        }
                        // The far end of the candidate becomes the next vertex if this candidate
                        // wins.
                        CartesianPoint tempPoint = null;
                        if (linesUsedFlags[index] == 2)
                        {
                            tempPoint = lineList[index].P1;
                        }
                        else if (linesUsedFlags[index] == 1)
                        {
                            tempPoint = lineList[index].P2;
                        }
                        else if (BasicTool.GetPointDistance(lineList[index].P2, second) < 0.0001)
                        {
                            tempPoint = lineList[index].P1;
                        }
                        else
                        {
                            tempPoint = lineList[index].P2;
                        }
                        // Turn angle is the incoming angle minus the outgoing one, lifted into (0,
                        // 2π]. A difference of zero, heading straight back, becomes 2π, so going
                        // back is chosen last.
                        double and2 = lineAngle - BasicTool.GetLineAngle(second, tempPoint);
                        if (and2 <= 0.0)
                        {
                            and2 += 6.2831853071795862;
                        }
                        if (and2 < nextAngle)
                        {
                            nextAngle = and2;
                            nextIndex = index;
                            newSecond = tempPoint;
                        }
                    }
                    // No usable candidate means a dead end; lineIndex becomes -1 and the loop is
                    // discarded below.
                    lineIndex = nextIndex;
                    if (lineIndex < 0)
                    {
                        break;
                    }
                    // An untouched segment is marked forward; any segment already walked once is
                    // marked finished whatever direction it was taken now.
                    if (linesUsedFlags[lineIndex] == 0)
                    {
                        linesUsedFlags[lineIndex] = 1;
                    }
                    else
                    {
                        linesUsedFlags[lineIndex] = 3;
                    }
                    area.Add(second);
                    // Reusing a segment inside the same walk flags the loop as self-crossing, and
                    // such loops are not returned.
                    if (liedLinDic.ContainsKey(lineIndex))
                    {
                        liedFlag = true;
                    }
                    else
                    {
                        liedLinDic.Add(lineIndex, null);
                    }
                    // The walk ends when the next vertex is back at the loop's start within
                    // 0.0001.
                    if (area[0].IsAlmostEqualToXY(newSecond, 0.0001))
                    {
                        break;
                    }
                    first = second;
                    second = newSecond;
                }

                // 連続する同一点を除く
                List<CartesianPoint> polygon = new List<CartesianPoint>();
                // Drops consecutive vertices with equal text form, comparing ToString output
                // rather than rounded keys.
                string lastKey = "";
                foreach (CartesianPoint p in area)
                {
                    if (!lastKey.Equals(p.ToString()))
                    {
                        lastKey = p.ToString();
                        polygon.Add(p);
                    }
                }

                // 直線上の中間点を除く
                List<int> removeIndexList = new List<int>();
                // Marks vertices lying on the line between their neighbours, wrapping at the end;
                // every test runs on the unchanged list and only then are indices removed.
                if (polygon.Count >= 3)
                {
                    for (int i = 0; i <= (polygon.Count - 1); i++)
                    {
                        if (i < polygon.Count - 2)
                        {
                            if (BasicTool.PointOnLine(polygon[i + 1], polygon[i], polygon[i + 2], 0))
                            {
                                removeIndexList.Add(i + 1);
                            }
                        }
                        else if (i == polygon.Count - 2)
                        {
                            if (BasicTool.PointOnLine(polygon[i + 1], polygon[i], polygon[0], 0))
                            {
                                removeIndexList.Add(i + 1);
                            }
                        }
                        else
                        {
                            if (BasicTool.PointOnLine(polygon[0], polygon[i], polygon[1], 0))
                            {
                                removeIndexList.Add(0);
                            }
                        }
                    }
                }
                // Removing from the highest index down keeps the smaller marked indices valid.
                removeIndexList.Sort();
                removeIndexList.Reverse();
                foreach (int removeIndex in removeIndexList)
                {
                    polygon.RemoveAt(removeIndex);
                }

                // Keeps only loops that closed, still have at least three vertices and reused no
                // segment. Loops of the wrong area sign are reversed, and zero-area loops are
                // dropped.
                if (lineIndex >= 0 && polygon.Count >= 3 && !liedFlag)
                {
                    double areaCulc = Convert.ToDouble(PolyLoop.CalcArea(polygon));
                    if ((positive && areaCulc > 0.0) || (!positive && areaCulc < 0.0))
                    {
                        retAreaSet.Add(polygon);
                    }
                    else if (Math.Abs(areaCulc) > 0.0)
                    {
                        polygon.Reverse();
                        retAreaSet.Add(polygon);
                    }
                }
            }
            return retAreaSet;
        }

        /// <summary>
        /// 分割（CreatePolygon）
        /// </summary>
        /// <param name="lineList"></param>
        /// <param name="positive"></param>
        public static List<List<CartesianPoint>> FakeCreatePolygon(List<LineSegment> lineList, bool positive)
        {
            // Same angle walk as CreatePolygon, but each segment can be walked exactly once in
            // each direction, so every face of the segment layout is traced; loops are filtered by
            // orientation and not cleaned.
            List<List<CartesianPoint>> retAreaSet = new List<List<CartesianPoint>>();
            if (lineList.Count == 0)
            {
                return retAreaSet;
            }
            // Same vertex index as in CreatePolygon; each entry's UsedFlag records which end of
            // the segment sits at that vertex.
            Dictionary<string, List<PolygonPointInfo>> pointDic = new Dictionary<string, List<PolygonPointInfo>>();
            for (int i = 0; i < lineList.Count; i++)
            {
                List<PolygonPointInfo> infoList2;

                CartesianPoint point = lineList[i].P1;
                string key = point.GetRoundPoint().ToString();
                PolygonPointInfo info = new PolygonPointInfo(i, 0);
                if (!pointDic.ContainsKey(key))
                {
                    infoList2 = new List<PolygonPointInfo>();
                    infoList2.Add(new PolygonPointInfo(i, 0));
                    pointDic.Add(key, infoList2);
                }
                else
                {
                    pointDic[key].Add(info);
                }
                point = lineList[i].P2;
                PolygonPointInfo info2 = new PolygonPointInfo(i, 1);
                string key2 = point.GetRoundPoint().ToString();
                if (!pointDic.ContainsKey(key2))
                {
                    List<PolygonPointInfo> infoList = new List<PolygonPointInfo>();
                    infoList.Add(info2);
                    pointDic.Add(key2, infoList);
                }
                else
                {
                    pointDic[key2].Add(info2);
                }
            }
            // Bit 1 means the segment was left through P1 (walked P1→P2), bit 2 through P2 (walked
            // P2→P1).
            int[] linesUsedFlags = new int[lineList.Count];
            while (true)
            {
                int lineIndex = -1;
                for (int i = 0; i <= (lineList.Count - 1); i++)
                {
                    if (linesUsedFlags[i] < 3)
                    {
                        lineIndex = i;
                        break;
                    }
                }
                if (lineIndex < 0)
                {
                    break;
                }
                List<CartesianPoint> area = new List<CartesianPoint>();
                CartesianPoint first = null;
                CartesianPoint second = null;
                bool Liedflg = false;
                // The start segment is walked forward unless bit 1 is set, then backward.
                if ((linesUsedFlags[lineIndex] & 1) == 0)
                {
                    first = lineList[lineIndex].P1;
                    second = lineList[lineIndex].P2;
                    linesUsedFlags[lineIndex] = (linesUsedFlags[lineIndex] | 1);
                }
                else
                {
                    first = lineList[lineIndex].P2;
                    second = lineList[lineIndex].P1;
                    linesUsedFlags[lineIndex] = (linesUsedFlags[lineIndex] | 2);
                }
                area.Add(first);
                List<int> liedAllList = new List<int>();
                liedAllList.Add(lineIndex);
                while (true)
                {
                    double lineAngle = BasicTool.GetLineAngle(second, first);
                    string key2 = second.GetRoundPoint().ToString();
                    List<PolygonPointInfo> rel = pointDic[key2];
                    double nextAngle = double.MaxValue;
                    int nextIndex = -1;
                    int nextPosition = 0;
                    CartesianPoint newSecond = null;
                    for (int j = 0; j <= (rel.Count - 1); j++)
                    {
                        int index = rel[j].LineIndex;
                        if (lineIndex == index && rel.Count != 1)
                        {
                            continue;
                        }
                        int position = rel[j].UsedFlag;
                        // Since + binds tighter than &, this tests flags & (position + 1): the
                        // candidate is skipped if it was already left through this end.
                        if ((linesUsedFlags[index] & position + 1) != 0)
                        {
                            continue;
                        }
                        CartesianPoint tempPoint = null;
                        // Leaving through P1 leads to P2 and leaving through P2 leads to P1.
                        if (position == 0)
                        {
                            tempPoint = lineList[index].P2;
                        }
                        else
                        {
                            tempPoint = lineList[index].P1;
                        }
                        // Same turn-angle rule as in CreatePolygon: wrapped into (0, 2π], smallest
                        // wins, heading straight back last.
                        double next = lineAngle - BasicTool.GetLineAngle(second, tempPoint);
                        if (next <= 0.0)
                        {
                            next += 6.2831853071795862;
                        }
                        if (next < nextAngle)
                        {
                            nextAngle = next;
                            nextIndex = index;
                            nextPosition = position;
                            newSecond = tempPoint;
                        }
                    }
                    if (nextIndex < 0)
                    {
                        break;
                    }
                    lineIndex = nextIndex;
                    // Sets only the bit for the direction just taken, so the opposite direction
                    // stays available for the neighbouring face.
                    linesUsedFlags[lineIndex] = (linesUsedFlags[lineIndex] | (nextPosition + 1));
                    area.Add(second);
                    // A segment met twice in one walk marks the loop as self-crossing, and it is
                    // not returned.
                    if (liedAllList.Contains(lineIndex))
                    {
                        Liedflg = true;
                    }
                    else
                    {
                        liedAllList.Add(lineIndex);
                    }
                    if (area[ 0].IsAlmostEqualToXY(newSecond, 0.0001))
                    {
                        break;
                    }
                    first = second;
                    second = newSecond;
                }
                // Closed loops with at least three points and no repeated segment are kept only if
                // IsCW is false when positive is set, or true when it is not. Loops of the other
                // orientation are dropped rather than reversed, and repeated and collinear points
                // are not removed.
                if (lineIndex >= 0 && area.Count >= 3 && !Liedflg)
                {
                    if (positive && !IsCW(area) || !positive && IsCW(area))
                    {
                        retAreaSet.Add(area);
                    }
                }
            }
            return retAreaSet;
        }

        /// <summary>
        /// 接触しているかどうか
        /// </summary>
        /// <param name="polygon1"></param>
        /// <param name="polygon2"></param>
        /// <returns></returns>
        public static bool ContactFillShape(List<CartesianPoint> polygon1, List<CartesianPoint> polygon2)
        {
            // True when the polygons share any point: a vertex of either in or on the other, or
            // any pair of edges that BasicTool.LineContactLine reports as touching. Either polygon
            // with fewer than three vertices gives false.
            bool ContactFlg = false;
            if (polygon1.Count >= 3 && polygon2.Count >= 3)
            {
                for (int p1flg = 0; p1flg <= (polygon1.Count - 1); p1flg++)
                {
                    if (IsPointInPolygon(polygon2, Convert.ToDouble(polygon1[p1flg].X), Convert.ToDouble(polygon1[p1flg].Y)))
                    {
                        ContactFlg = true;
                        break;
                    }
                }
                if (!ContactFlg)
                {
                    for (int p2flg = 0; p2flg <= (polygon2.Count - 1); p2flg++)
                    {
                        if (IsPointInPolygon(polygon1, Convert.ToDouble(polygon2[p2flg].X), Convert.ToDouble(polygon2[p2flg].Y)))
                        {
                            ContactFlg = true;
                            break;
                        }
                    }
                }
                if (!ContactFlg)
                {
                    // t1 starts at the last vertex, so the first edge tested is the closing edge
                    // and every edge of polygon1 is covered; polygon2's edges are walked the same
                    // way with w1.
                    CartesianPoint t1 = polygon1[polygon1.Count - 1];
                    for (int i = 0; i <= (polygon1.Count - 1); i++)
                    {
                        CartesianPoint t2 = polygon1[ i];
                        CartesianPoint w1 = polygon2[polygon2.Count - 1];
                        for (int j = 0; j <= (polygon2.Count - 1); j++)
                        {
                            CartesianPoint w2 = polygon2[ j];
                            if (BasicTool.LineContactLine(t1, t2, w1, w2))
                            {
                                ContactFlg = true;
                                // Setting i to the last index makes the outer loop end after this
                                // break, since the i++ that follows takes i past the end.
                                i = polygon1.Count - 1;
                                break;
                            }
                            w1 = w2;
                        }
                        t1 = t2;
                    }
                }
            }
            return ContactFlg;
        }

        /// <summary>
        /// 他の辺に触っている辺が存在しているかしていないか
        /// </summary>
        /// <param name="polygon1"></param>
        /// <param name="polygon2"></param>
        /// <returns></returns>
        public static bool IsOverwrapShapes(List<CartesianPoint> polygon1, List<CartesianPoint> polygon2)
        {
            // True only when some edge of polygon1, in its own order and including the closing
            // edge, runs from a vertex strictly inside polygon2 to one that is not. Vertices on
            // polygon2's boundary count as not inside, and if no vertex of polygon1 is strictly
            // inside, the result is false.
            bool IsSharesFlg = false;
            if (polygon1.Count >= 3 && polygon2.Count >= 3)
            {
                for (int p1flg = 0; p1flg <= (polygon1.Count - 2); p1flg++)
                {
                    if (TruePointInPolygon(polygon2, Convert.ToDouble(polygon1[p1flg].X), Convert.ToDouble(polygon1[p1flg].Y)) &&
                        !TruePointInPolygon(polygon2, Convert.ToDouble(polygon1[p1flg + 1].X), Convert.ToDouble(polygon1[p1flg + 1].Y)))
                    {
                        return true;
                    }
                }
                if (TruePointInPolygon(polygon2, Convert.ToDouble(polygon1[polygon1.Count - 1].X), Convert.ToDouble(polygon1[polygon1.Count - 1].Y)) &&
                    !TruePointInPolygon(polygon2, Convert.ToDouble(polygon1[0].X), Convert.ToDouble(polygon1[0].Y)))
                {
                    return true;
                }
            }
            return IsSharesFlg;
        }

        /// <summary>
        /// 四角にして取得する
        /// </summary>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public static List<CartesianPoint> getRectPolylineList(List<CartesianPoint> pointList)
        {
            // Returns the XY bounding box as four corners: min-min, max-min, max-max, min-max, all
            // with Z 0. At least one point is required, since pointList[0] is read first.
            double x = Convert.ToDouble(pointList[0].X);
            double y = Convert.ToDouble(pointList[0].Y);
            double maxX = Convert.ToDouble(pointList[0].X);
            double maxY = Convert.ToDouble(pointList[0].Y);
            for (int i = 1; i <= (pointList.Count - 1); i++)
            {
                if (pointList[i].X < x)
                {
                    x = Convert.ToDouble(pointList[i].X);
                }
                if (pointList[i].Y < y)
                {
                    y = Convert.ToDouble(pointList[i].Y);
                }
                if (pointList[i].X > maxX)
                {
                    maxX = Convert.ToDouble(pointList[i].X);
                }
                if (pointList[i].Y > maxY)
                {
                    maxY = Convert.ToDouble(pointList[i].Y);
                }
            }
            return new List<CartesianPoint>
            {
               new CartesianPoint(x, y, 0),
               new CartesianPoint(maxX, y, 0),
               new CartesianPoint(maxX, maxY, 0),
               new CartesianPoint(x, maxY, 0)
            };
        }
 
        /// <summary>
        /// ポリゴンの内外判定
        /// </summary>
        /// <param name="polygon1"></param>
        /// <param name="polygon2"></param>
        /// <returns></returns>
        public static bool IsPolygonInPolygon(List<CartesianPoint> polygon1, List<CartesianPoint> polygon2)
        {
            // Tests whether polygon2 lies in or on polygon1. An interior sample of polygon2 must
            // pass first, then every vertex of polygon2 must be in or on polygon1; edges are not
            // tested for crossing.
            bool IsInPolygonFlg = false;
            if (IsPointInPolygon(polygon1, GetPolygonInPoint(polygon2)))
            {
                IsInPolygonFlg = true;
                for (int i = 0; i <= (polygon2.Count - 1); i++)
                {
                    if (!IsPointInPolygon(polygon1, polygon2[ i]))
                    {
                        return false;
                    }
                }
            }
            return IsInPolygonFlg;
        }

        /// <summary>
        /// 領域を減算した時に領域が接触する場合
        /// </summary>
        /// <param name="vertexListSubbee"></param>
        /// <param name="vertexListSubber"></param>
        /// <returns></returns>
        public static bool IsOverwrapPolygonAndPolygon(List<CartesianPoint> vertexListSubbee, List<CartesianPoint> vertexListSubber)
        {
            // A null or empty list on either side gives false before any geometry is tested.
            if ((vertexListSubbee == null) || (vertexListSubbee.Count == 0))
            {
                return false;
            }
            if ((vertexListSubber == null) || (vertexListSubber.Count == 0))
            {
                return false;
            }
            // Full strict containment either way counts as overlap.
            if (IsAllPointsTrueInPolygon(vertexListSubbee, vertexListSubber))
            {
                return true;
            }
            if (IsAllPointsTrueInPolygon(vertexListSubber, vertexListSubbee))
            {
                return true;
            }
            // Scratch point reused by every IsLineInterSection call; only the true or false result
            // is used here.
            CartesianPoint interSection = new CartesianPoint();
            // Pairs every open subbee edge with every open subber edge and with the subber's
            // closing edge, with Z flattened to 0. Parallel pairs never count as intersecting.
            for (int i = 0; i <= (vertexListSubbee.Count - 2); i++)
            {
                for (int j = 0; j <= (vertexListSubber.Count - 2); j++)
                {
                    if (!BasicTool.IsParallel(vertexListSubbee[ i], vertexListSubbee[ i + 1], vertexListSubber[ j], vertexListSubber[ j + 1]) && BasicTool.IsLineInterSection(new CartesianPoint(vertexListSubbee[ i].X, vertexListSubbee[ i].Y, 0.0), new CartesianPoint(vertexListSubbee[ i + 1].X, vertexListSubbee[ i + 1].Y, 0.0), new CartesianPoint(vertexListSubber[ j].X, vertexListSubber[ j].Y, 0.0), new CartesianPoint(vertexListSubber[ j + 1].X, vertexListSubber[ j + 1].Y, 0.0), interSection))
                    {
                        return true;
                    }
                }
                if (!BasicTool.IsParallel(vertexListSubbee[ i], vertexListSubbee[ i + 1], vertexListSubber[ vertexListSubber.Count - 1], vertexListSubber[ 0]) && BasicTool.IsLineInterSection(new CartesianPoint(vertexListSubbee[ i].X, vertexListSubbee[ i].Y, 0.0), new CartesianPoint(vertexListSubbee[ i + 1].X, vertexListSubbee[ i + 1].Y, 0.0), new CartesianPoint(vertexListSubber[ vertexListSubber.Count - 1].X, vertexListSubber[ vertexListSubber.Count - 1].Y, 0.0), new CartesianPoint(vertexListSubber[ 0].X, vertexListSubber[ 0].Y, 0.0), interSection))
                {
                    return true;
                }
            }
            // Subbee's closing edge against each open subber edge.
            for (int i = 0; i <= (vertexListSubber.Count - 2); i++)
            {
                if (!BasicTool.IsParallel(vertexListSubbee[ vertexListSubbee.Count - 1], vertexListSubbee[ 0], vertexListSubber[ i], vertexListSubber[ i + 1]) && BasicTool.IsLineInterSection(new CartesianPoint(vertexListSubbee[ vertexListSubbee.Count - 1].X, vertexListSubbee[ vertexListSubbee.Count - 1].Y, 0.0), new CartesianPoint(vertexListSubbee[ 0].X, vertexListSubbee[ 0].Y, 0.0), new CartesianPoint(vertexListSubber[ i].X, vertexListSubber[ i].Y, 0.0), new CartesianPoint(vertexListSubber[ i + 1].X, vertexListSubber[ i + 1].Y, 0.0), interSection))
                {
                    return true;
                }
            }
            // Last pair, closing edge against closing edge; a parallel pair ends the search with
            // false.
            if (BasicTool.IsParallel(vertexListSubbee[ vertexListSubbee.Count - 1], vertexListSubbee[ 0], vertexListSubber[ vertexListSubber.Count - 1], vertexListSubber[ 0]))
            {
                return false;
            }
            if (BasicTool.IsLineInterSection(new CartesianPoint(vertexListSubbee[ vertexListSubbee.Count - 1].X, vertexListSubbee[ vertexListSubbee.Count - 1].Y, 0.0), new CartesianPoint(vertexListSubbee[ 0].X, vertexListSubbee[ 0].Y, 0.0), new CartesianPoint(vertexListSubber[ vertexListSubber.Count - 1].X, vertexListSubber[ vertexListSubber.Count - 1].Y, 0.0), new CartesianPoint(vertexListSubber[ 0].X, vertexListSubber[ 0].Y, 0.0), interSection))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 点がポリゴン上もしくは内部にあるかどうか
        /// </summary>
        /// <param name="polygonPoints"></param>
        /// <param name="p">Point</param>
        /// <returns></returns>
        public static bool IsPointInPolygon(List<CartesianPoint> polygonPoints, CartesianPoint p)
        {
            // Uses only X and Y of p; the boundary counts as inside.
            return IsPointInPolygon(polygonPoints, Convert.ToDouble(p.X), Convert.ToDouble(p.Y));
        }

        /// <summary>
        /// 点がポリゴン内部にあるかどうか
        /// </summary>
        /// <param name="points"></param>
        /// <param name="x">tarX</param>
        /// <param name="y">tarY</param>
        /// <returns></returns>
        public static bool TruePointInPolygon(List<CartesianPoint> points, double x, double y)
        {
            // Strict interior test: a point on any edge, the closing edge included, is rejected
            // before the general test, which would count it as inside. Fewer than three vertices
            // gives false.
            if (points.Count >= 3)
            {
                CartesianPoint p = new CartesianPoint(x, y, 0.0);
                for (int i = 0; i <= (points.Count - 2); i++)
                {
                    if (BasicTool.PointOnLine(p, points[ i], points[ i + 1],0))
                    {
                        return false;
                    }
                }
                if (BasicTool.PointOnLine(p, points[ points.Count - 1], points[ 0],0))
                {
                    return false;
                }
                return IsPointInPolygon(points, p);
            }
            return false;
        }

        /// <summary>
        /// 点がポリゴン上もしくは内部にあるかどうか
        /// </summary>
        /// <param name="polygonPoints">Points</param>
        /// <param name="x">tarX</param>
        /// <param name="y">tarY</param>
        /// <returns></returns>
        public static bool IsPointInPolygon(List<CartesianPoint> polygonPoints, double x, double y)
        {
            // Two or fewer vertices enclose nothing, so the result is false.
            if (polygonPoints.Count <= 2)
            {
                return false;
            }
            CartesianPoint p = new CartesianPoint(x, y, 0.0);
            int intersections = 0;
            // Any point lying on an edge sets the count to -1, which is nonzero, so boundary
            // points count as inside.
            for (int i = 0; i <= (polygonPoints.Count - 2); i++)
            {
                if (BasicTool.PointOnLine(p, polygonPoints[ i], polygonPoints[ i + 1],0))
                {
                    intersections = -1;
                    break;
                }
            }
            if (BasicTool.PointOnLine(p, polygonPoints[ polygonPoints.Count - 1], polygonPoints[ 0],0))
            {
                intersections = -1;
            }
            // Signed crossing count along the horizontal line through the point. Each edge
            // crossing that line at or right of the point adds +1 or -1 by its vertical direction,
            // giving a winding number; any nonzero total means inside.
            if (intersections == 0)
            {
                CartesianPoint lastPoint = polygonPoints[ polygonPoints.Count - 1];
                // Flags say whether the point is at or left of the vertex (X) and at or below it
                // (Y), each with a 0.0001 tolerance, so equal coordinates fall on one side
                // consistently.
                bool lastX = ((x <= lastPoint.X) || CartesianPoint.IsAlmostEqualTo(x, lastPoint.X, 0.0001));
                bool lastY = ((y <= lastPoint.Y) || CartesianPoint.IsAlmostEqualTo(y, lastPoint.Y, 0.0001));
                for (int i = 0; i <= (polygonPoints.Count - 1); i++)
                {
                    CartesianPoint currentPoint = polygonPoints[ i];
                    if (BasicTool.PointOnLine(p, lastPoint, currentPoint,0))
                    {
                        intersections = 1;
                        break;
                    }
                    bool currentX = ((x <= currentPoint.X) || CartesianPoint.IsAlmostEqualTo(x, currentPoint.X, 0.0001));
                    bool currentY = ((y <= currentPoint.Y) || CartesianPoint.IsAlmostEqualTo(y, currentPoint.Y, 0.0001));
                    // Only edges whose ends lie on opposite sides of the point's height can cross
                    // the horizontal line.
                    if (lastY != currentY)
                    {
                        // Both ends to the right means a sure crossing; both to the left means
                        // none; mixed sides need the crossing X computed below.
                        if (lastX == currentX)
                        {
                            if (lastX)
                            {
                                // Worked example: square (0,0),(1,0),(1,1),(0,1) and point
                                // (0.5,0.5). Only the edge (1,0)→(1,1) has differing Y flags and
                                // both X flags true; its lastY is false, so it adds +1, the total
                                // is 1, and the point is inside.
                                intersections += lastY ? -1 : 1;
                            }
                        }
                        else
                        {
                            // X where the edge meets height y, by linear interpolation between its
                            // ends.
                            double intersectionX = lastPoint.X + (((currentPoint.X - lastPoint.X) * (y - lastPoint.Y)) / (currentPoint.Y - lastPoint.Y));
                            if (x <= intersectionX || CartesianPoint.IsAlmostEqualTo(x, intersectionX, 0.0001))
                            {
                                intersections += lastY ? -1 : 1;
                            }
                        }
                    }
                    lastPoint = currentPoint;
                    lastX = currentX;
                    lastY = currentY;
                }
            }
            return (intersections != 0);
        }

        /// <summary>
        /// 頂点がVertexListSubberにあるかどうか
        /// </summary>
        /// <param name="vertexListSubbee"></param>
        /// <param name="vertexListSubber"></param>
        /// <returns></returns>
        public static bool IsAllPointsTrueInPolygon(List<CartesianPoint> vertexListSubbee, List<CartesianPoint> vertexListSubber)
        {
            // True only when at least one point is given and every point of the second list,
            // rounded to four places, is strictly inside the polygon of the first list. An empty
            // second list, or any single point on the boundary or outside, gives false.
            bool IsPointInOrNotIn = false;
            bool IsPointInflg = false;
            // Iterates a copy of the list, so the caller's list is only read.
            foreach (CartesianPoint p in new List<CartesianPoint>(vertexListSubber))
            {
                // Math.Round defaults to rounding half to even, so a coordinate such as 0.00005
                // becomes 0.
                if (TruePointInPolygon(vertexListSubbee, Convert.ToDouble(Math.Round(p.X, 4)), Convert.ToDouble(Math.Round(p.Y, 4))))
                {
                    IsPointInOrNotIn = true;
                }
                else
                {
                    IsPointInflg = true;
                }
            }
            if (IsPointInOrNotIn & !IsPointInflg)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 点リストの内位置座標を特定する
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static CartesianPoint GetPolygonInPoint(List<CartesianPoint> points)
        {
            // An empty list yields a new default point; otherwise the first vertex is the fallback
            // answer.
            CartesianPoint rePoint = new CartesianPoint();
            if (points.Count == 0)
            {
                return rePoint;
            }
            rePoint = points[ 0];
            if (points.Count >= 3)
            {
                // Tries the center from BasicTool.GetTriangleCenter for triples of consecutive
                // vertices. The triples run (n-2, n-1, 0), then (n-1, 0, 1), then (0, 1, 2), up to
                // i = n-3, and the first center that is no triple vertex and lies in or on the
                // polygon wins.
                CartesianPoint p1 = points[ points.Count - 2];
                CartesianPoint p2 = points[ points.Count - 1];
                CartesianPoint p3 = null;
                for (int i = 0; i <= (points.Count - 3); i++)
                {
                    p3 = points[ i];
                    CartesianPoint center = BasicTool.GetTriangleCenter(p1, p2, p3);
                    if (!center.IsAlmostEqualToXY(p1, 0.0001) 
                        && !center.IsAlmostEqualToXY(p2, 0.0001) 
                        && !center.IsAlmostEqualToXY(p3, 0.0001)
                        && IsPointInPolygon(points, center))
                    {
                        rePoint = center;
                        break;
                    }
                    // Slides the triple window one vertex forward.
                    p1 = p2;
                    p2 = p3;
                }
            }
            return rePoint;
        }

        /// <summary>
        /// cwかどうか
        /// </summary>
        /// <param name="vertexes"></param>
        /// <returns></returns>
        public static bool IsCW(List<CartesianPoint> vertexes)
        {
            // Shoelace sum of x_i*y_{i+1} - x_{i+1}*y_i over all edges, the closing edge included;
            // true only when the sum is strictly positive, so an empty list or a zero-area loop
            // gives false.
            double num = 0.0;
            int i = 0;
            List<CartesianPoint> values = vertexes;
            if (values.Count > 0)
            {
                // When the loop ends, i equals Count - 1, so the next line adds the closing term
                // from the last vertex to the first.
                for (i = 0; i <= (values.Count - 2); i++)
                {
                    num = Convert.ToDouble(((num + (values[ i].X * values[ i + 1].Y)) - (values[ i + 1].X * values[ i].Y)));
                }
                // Example: (0,0),(1,0),(1,1),(0,1) gives terms 0, 1 and 1 in the loop and 0 here,
                // a sum of 2, so the method returns true.
                num = Convert.ToDouble(((num + (values[ i].X * values[ 0].Y)) - (values[ 0].X * values[ i].Y)));
            }
            return (num > 0.0);
        }
    }

}
