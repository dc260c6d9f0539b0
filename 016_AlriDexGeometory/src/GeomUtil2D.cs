/*
 * Planar helpers working on the XY parts of points: the foot of a perpendicular from a point to a
 * line, the angle from +X of the line between two points, whether a point lies on a segment within
 * tolerance, and an even-odd test for a point inside a polygon. IsPointOnLine builds on
 * GetProjectionVectorToLine, and both rely on GeomUtil3D to flatten lines to Z = 0 and to compute
 * cosines.
 */
using System;
using static System.Math;

namespace AlriDex.Geometory
{
    public static class GeomUtil2D
    {
        #region　射影ベクトル

        /// <summary>
        /// Returns the line from A (vectorAB's start, Z set to 0) to the foot of the perpendicular
        /// from point onto the infinite line AB. Null inputs, or AB shorter than 0.0001, give null.
        /// Example: A (0,0), B (10,0), point (3,4): AP = (3,4), AP·u = 3, result (0,0) to (3,0).
        /// </summary>
        public static Line GetProjectionVectorToLine(CartesianPoint point, Line vectorAB)
        {
            if (point == null || vectorAB == null) return null;

            if (CartesianPoint.IsAlmostEqualTo(vectorAB.Length, 0, 0.0001))
                return null;

            var vectorAP = GeomUtil3D.CreateLineOnXY(vectorAB.Start, point);

            // 長さが0近いときはゼロベクトルのままにする
            var tmpVectorAP = CartesianPoint.Zero;
            if (!CartesianPoint.IsAlmostEqualTo(vectorAP.Length, 0, 0.0001))
                tmpVectorAP = CartesianPoint.Multiply(vectorAP.Length, vectorAP.UnitDirection);


            var leg = CartesianPoint.Multiply(CartesianPoint.CalcScalarProduct(tmpVectorAP, vectorAB.UnitDirection), vectorAB.UnitDirection);

            var footPoint = new CartesianPoint(vectorAP.Start.X + leg.X, vectorAP.Start.Y + leg.Y, vectorAP.Start.Z + leg.Z);

            return GeomUtil3D.CreateLineOnXY(vectorAP.Start, footPoint);
        }

        #endregion

        #region ベクトルの信号角度取得

        /// <summary>
        /// 中心座標からX軸を基準に線の座標までの角度を求める
        /// </summary>
        /// <param name="centerPoint">中心座標</param>
        /// <param name="anglePoint">線の座標</param>
        /// <returns></returns>
        public static double GetLineAngle(CartesianPoint centerPoint, CartesianPoint anglePoint)
        {
            // Null inputs or coincident points give 0, the same value as a direction along +X.
            if (centerPoint == null || anglePoint == null) return 0;

            var line = new Line(centerPoint, anglePoint);

            if (CartesianPoint.IsAlmostEqualTo(line.Length, 0, 0.0001))
                return 0;

            // X軸のベクトル
            var xAxisLine = new CartesianPoint(1, 0, 0);
            // X軸のベクトルと線のベクトルのcosから角度を求める
            var rad = Math.Acos(GeomUtil3D.Cos(line.UnitDirection, xAxisLine));

            // X軸から線のベクトルまでの角度を求める
            if (line.UnitDirection.Y > 0)
            {
                rad = rad % (2 * System.Math.PI);
                return rad;
            }
            else
            {
                // 360度-求めた角度
                rad = 2 * System.Math.PI - rad;
                // 360度になったら0度にする
                rad = rad % (2 * System.Math.PI);

                // Result lies in [0, 2π): for Y ≤ 0 the acos value is mirrored. Direction (0,-1)
                // gives 2π − π/2 = 3π/2, and (1,0) gives 2π − 0, which the modulo folds to 0.
                return rad;

            }
        }
        #endregion

        #region 座標が線上にあるか(線の始終点も含む)
        /// <summary>
        /// In XY the point must lie within limit of its perpendicular foot. The foot must also sit
        /// from A toward B at a fraction 0 to 1 of AB's length, each end widened by 0.0001.
        /// Example: AB (0,0)-(10,0): (5, 0.00005) has fraction 0.5, true; (12,0) has 1.2, false.
        /// </summary>
        public static bool IsPointOnLine(CartesianPoint point, Line vectorAB, double limit = 0.0001)
        {
            // 境界もしくはコーナーと重なっているとき
            // 線上とする

            if (point == null || vectorAB == null) return false;
            if (vectorAB.Start == null || vectorAB.End == null) return false;

            // 線の長さが0か
            // 線と点が重なるとき
            if (CartesianPoint.IsAlmostEqualTo(vectorAB.Length, 0, 0.0001)
                || point.IsAlmostEqualToXY(vectorAB.Start, 0.0001)
                || point.IsAlmostEqualToXY(vectorAB.End, 0.0001))
            {
                return true;
            }

            var legline = GetProjectionVectorToLine(point, vectorAB);

            // 点が線から離れているとき
            if (!point.IsAlmostEqualToXY(legline.End, limit))
            {
                return false;
            }

            var limitLine = GeomUtil3D.CreateLineOnXY(vectorAB.Start, legline.End);

            // A negative cosine means the foot lies behind A.
            var isDirection = GeomUtil3D.Cos(vectorAB.UnitDirection, limitLine.UnitDirection);

            // 射影ベクトルの方向が線の方向と同じにないとき
            if (isDirection < 0)
            {
                return false;
            }
            // 直線上となる最大割合
            var limitLenParcent = limitLine.Length / vectorAB.Length;

            // 直線上と割合が決まるとき
            if (CartesianPoint.IsAlmostEqualTo(limitLenParcent, 1, 0.0001)
                || (0 < limitLenParcent && limitLenParcent < 1)
                || CartesianPoint.IsAlmostEqualTo(limitLenParcent, 0, 0.0001))
            {
                return true;
            }
            return false;
        }
        #endregion




        /// <summary>
        /// Even-odd ray test toward +X: an edge counts when its ends straddle point.Y with one end
        /// ≤ and the other &gt;, so horizontal edges are skipped and the divisor is never zero.
        /// Example: square (0,0),(10,0),(10,10),(0,10), point (5,5): only the edge at x = 10 lies
        /// to the right, count 1, inside.
        /// </summary>
        public static bool IsInsidePoint(PolyLoop poly, CartesianPoint point)
        {
            if (poly == null || point == null) return false;

            var hitCount = 0;

            for (var i = 0; i < poly.CartesianPoints.Count; i++)
            {
                if ((poly.CartesianPoints[i].Y <= point.Y && poly.NextCartesianPoint(i).Y > point.Y)
                    || (poly.CartesianPoints[i].Y > point.Y && poly.NextCartesianPoint(i).Y <= point.Y))
                {
                    var vt = (point.Y - poly.CartesianPoints[i].Y) / (poly.NextCartesianPoint(i).Y - poly.CartesianPoints[i].Y);
                    if (point.X < (poly.CartesianPoints[i].X + (vt * (poly.NextCartesianPoint(i).X - poly.CartesianPoints[i].X))))
                    {
                        hitCount += 1;
                    }
                }

            }
            return hitCount % 2 == 1;
        }
    }
}
