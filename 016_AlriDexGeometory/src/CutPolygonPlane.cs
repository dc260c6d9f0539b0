/*
 * Cuts a polygon by the plane of another loop. Execute computes each vertex's signed offset from
 * the plane and inserts a crossing point on every edge whose ends lie on opposite sides. It
 * records vertices lying on the plane as cut points, keeping everything in ring order in
 * PointList. It then lets the list infer sides for the cut points and hands over to SplitShapes
 * for the over and inner pieces.
 */
using System;
using System.Linq;

namespace AlriDex.Geometory
{
    /// <summary>
    /// １枚の平面にて、多角形をカットする処理クラス
    /// 
    /// ●使用方法●
    ///  1. 切る平面（ラインまたはポリゴン）をセットする
    ///  2. Execute() を実行する。
    /// </summary>
    public class CutPolygonPlane : CutPolygonBase
    {
        private PolyLoop plane;

        #region [P] プロパティ

        /// <summary>
        /// 図形をカットする平面
        /// </summary>
        public PolyLoop Plane
        {
            get => this.plane;
            private set
            {
                // No null check here; Execute assigns it only after canExecute has rejected a null
                // plane.
                value.PreparePlaneInfo();
                this.plane = value;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// カット処理の実行可否判定
        /// </summary>
        /// <param name="loop">カット対象の図形</param>
        /// <param name="cutPlane">カットする平面図形</param>
        private static bool canExecute(PolyLoop loop, PolyLoop cutPlane)
        {
            if (loop == null || cutPlane == null || cutPlane.Count < 3)
            {
                return false;
            }
            // The target's plane info must be preparable, or no cut is tried.
            if (!loop.PreparePlaneInfo()) { return false; }
            return true;
        }


        /// <summary>
        /// カット処理の実行
        /// </summary>
        /// <param name="loop">カット対象の図形</param>
        /// <param name="cutPlane">カットする平面図形</param>
        public bool Execute(PolyLoop loop, PolyLoop cutPlane)
        {
            // Results are cleared first, so a rejected call leaves OverShapes and InnerShapes
            // null.
            ResetResult();
            if (!canExecute(loop, cutPlane))
            {
                return false;
            }
            this.Polygon = loop;
            this.Plane = cutPlane;

            //* ---- 図形を走査して交線を求める -----
            //   ・点が平面の交線上にあるか判定する
            //   ・交線点リストを作成する

            CartesianPoint prePoint = null;
            double firstInner = 0;
            double preInner = 0;
            foreach (CartesianPoint currentPoint in this.Polygon.CartesianPoints)
            {
                double currentInner = 0;
                // currentInner receives the signed offset, zero on the plane; the returned flag is
                // null on the plane and true on the positive side.
                bool? isOverPoint = isInnerPointForPlane(ref currentInner, currentPoint, this.Plane);
                bool isOnArea = currentInner == 0;

                if (prePoint == null)
                {
                    firstInner = currentInner;
                }
                else
                {
                    // 前の頂点と線分を作り、　切断面を横切っているか判定する
                    if (preInner != 0 && currentInner != 0)
                    {
                        CutPointInfoList.CutPointInfo crossPoint = createCutPointInfo(prePoint, preInner, currentPoint, currentInner);
                        if (crossPoint != null)
                        {
                            // The crossing point goes in before the current vertex, so the edge's
                            // ring order is kept.
                            PointList.PointList.Add(crossPoint);
                        }
                    }
                }
                // On-plane vertices get IsOverPoint false and IsCutPoint true, leaving their side
                // undecided.
                CutPointInfoList.CutPointInfo currentCutPoint = new CutPointInfoList.CutPointInfo(currentPoint)
                {
                    IsOverPoint = isOverPoint == true,
                    IsCutPoint = isOnArea
                };
                PointList.PointList.Add(currentCutPoint);

                prePoint = currentPoint;
                preInner = currentInner;   // 今の点を次周の「前」に設定する
            }

            // ループ線として結ばれているかどうか
            if (preInner != 0 && firstInner != 0)
            {
                // 最後の点と最初の点で線分を作り、カット位置を通っているか判定する
                CutPointInfoList.CutPointInfo crossPoint = createCutPointInfo(prePoint, preInner, this.Polygon.CartesianPoints[0], firstInner);
                if (crossPoint != null)
                {
                    // The closing edge from the last vertex back to the first is checked too; its
                    // crossing goes at the end of the list, which in ring order lies between the
                    // last and first vertices.
                    PointList.PointList.Add(crossPoint);
                }
            }
            // Sides of crossing points and on-plane vertices are decided before splitting.
            PointList.ResetListIsSetInnerPoint();
            return this.SplitShapes();
        }

        /// <summary>
        /// 交線点情報を作る
        /// </summary>
        private static CutPointInfoList.CutPointInfo createCutPointInfo(CartesianPoint pA, double pA_Pl, CartesianPoint pB, double pB_Pl)
        {
            if (pA == null || pB == null)
            {
                return null;
            }
            CartesianPoint ipoint = getIntersectionLineSegmentAndPlane(pA, pA_Pl, pB, pB_Pl);
            if (ipoint != null)
            {
                // Crossing points are cut points with no side yet.
                return new CutPointInfoList.CutPointInfo(ipoint) { IsCutPoint = true };
            }
            return null;
        }

        /// <summary>
        /// 平面から見て表側にあるかどうか判定
        /// </summary>
        /// <param name="inner">平面からの片寄り距離を格納する値（0:平面イコール）</param>
        /// <param name="point">対象の点</param>
        /// <param name="plane">平面図形</param>
        private static bool? isInnerPointForPlane(ref double inner, CartesianPoint point, PolyLoop plane)
        {
            if (plane == null || point == null)
            {
                // With no plane or point, the offset is left unchanged and the point counts as not
                // over.
                return false;
            }

            // 平面の法線ベクトルを作る
            CartesianPoint plnVec1 = GeomUtil3D.CreatePositionVector(plane.CartesianPoints[0], plane.CartesianPoints[1]);
            CartesianPoint plnVec2 = GeomUtil3D.CreatePositionVector(plane.CartesianPoints[2], plane.CartesianPoints[1]);
            // The normal is the cross product of two edge vectors from the first three plane
            // vertices; it isn't normalised, so d below is the offset scaled by its length.
            CartesianPoint plvVec2 = CartesianPoint.CalcVectorProduct(plnVec1, plnVec2);

            // 平面から点までの片寄り距離を求める
            CartesianPoint psVec = GeomUtil3D.CreatePositionVector(plane.CartesianPoints[0], point);
            // The dot product of the vector from the first plane vertex to the point with that
            // normal gives the signed offset.
            double d = CartesianPoint.CalcScalarProduct(psVec, plvVec2);

            // 自前の誤差修正
            if (Math.Abs(d) < 0.0001)
            {
                // Offsets within 0.0001 of zero, in those scaled units, count as on the plane.
                d = 0;
            }
            inner = d;
            return d == 0 ? (bool?)null :  d > 0;
        }

        /// <summary>
        /// 線分と平面図形の交点を求める
        /// </summary>
        /// <param name="startPoint">線分の始点</param>
        /// <param name="innerP1">始点の平面からの片寄り距離</param>
        /// <param name="endPoint">線分の終点</param>
        /// <param name="innerP2">終点の平面からの片寄り距離</param>
        /// <returns>交点。交わらない場合はnull</returns>
        private static CartesianPoint getIntersectionLineSegmentAndPlane(CartesianPoint startPoint, double innerP1, CartesianPoint endPoint, double innerP2)
        {
            if (startPoint == null || endPoint == null)
            {
                return null;
            }
            if (innerP1 == 0 && innerP2 == 0)
            {
                return null;
            }
            if (innerP1 * innerP2 > 0)
            {
                // Same-sign offsets put both ends on one side, so there is no crossing.
                return null;
            }
            CartesianPoint d = endPoint - startPoint;
            // The split ratio comes from the offsets: offsets 2 and -6 give t = 2 / 8 = 0.25, a
            // quarter of the way from start to end.
            double t = Math.Abs(innerP1) / (Math.Abs(innerP1) + Math.Abs(innerP2));   // 内寸からカット位置からの比を求める
            return (startPoint + CartesianPoint.Multiply(t, d));
        }

        #endregion
    }
}
