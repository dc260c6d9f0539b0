/*
 * Vector and line operations in 3D: direction vectors, distance, cosine and angle between vectors,
 * the intersection state of two infinite lines, a strict segment crossing test, point-on-segment
 * tests, the overlap of two collinear segments, and polygon orientation. GetIntersectStateLines is
 * the core that IsCrossLines and GetOverlappedLine call first. Cos, which rounds its result, feeds
 * the parallel test and the angle method, so nearly parallel directions can count as parallel.
 * Most methods return null, 0, false or None on null input instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static System.Math;

namespace AlriDex.Geometory
{
    public static class GeomUtil3D
    {
        /// <summary>
        /// 方向ベクトルの算出
        /// </summary>
        /// <param name="startPoint">始点</param>
        /// <param name="endPoint">終点</param>
        /// <returns>方向ベクトル</returns>
        public static CartesianPoint CreatePositionVector(CartesianPoint startPoint, CartesianPoint endPoint)
        {
            if (startPoint == null || endPoint == null) return null;

            // 終点 - 始点
            return endPoint - startPoint;
        }

        /// <summary>
        /// Copies both ends with Z forced to 0, so the Line's length and direction are planar.
        /// </summary>
        public static Line CreateLineOnXY(CartesianPoint startPoint, CartesianPoint endPoint)
        {
            if (startPoint == null || endPoint == null) return null;

            return new Line(new CartesianPoint(startPoint.X, startPoint.Y, 0), new CartesianPoint(endPoint.X, endPoint.Y, 0));
        }

        public enum IntersectState
        {
            /// <summary>
            /// 線同士の交点なし
            /// </summary>
            None,
            /// <summary>
            /// 平行
            /// </summary>
            Parallel,
            /// <summary>
            /// 交差
            /// </summary>
            Cross,
            /// <summary>
            /// ねじれ状態
            /// </summary>
            Skew
        }

        public static Tuple<IntersectState, CartesianPoint> GetIntersectStateLines(CartesianPoint line1Start, CartesianPoint line1End, CartesianPoint line2Start, CartesianPoint line2End)
        {
            if (line1Start == null || line1End == null || line2Start == null || line2End == null)
                return new Tuple<IntersectState, CartesianPoint>(IntersectState.None, null);

            var line1 = new Line(line1Start, line1End);
            var line2 = new Line(line2Start, line2End);

            return GetIntersectStateLines(line1, line2);
        }

        /// <summary>
        /// 線同士の交差状態判定
        /// x = line1.UnitDirection * t + line1.Start
        /// x = line2.UnitDirection * s + line2.Start
        /// </summary>
        /// <param name='line1'><see cref='Line'/>線1</param>
        /// <param name='line2'><see cref='Line'/>線2</param>
        public static Tuple<IntersectState, CartesianPoint> GetIntersectStateLines(Line line1, Line line2)
        {
            //線1か線2がnullか長さが0ならNone
            if (line1 == null || line2 == null)
                return new Tuple<IntersectState, CartesianPoint>(IntersectState.None, null);

            // Lengths below 0.0001 give None. Both lines are then treated as infinite, x = Start +
            // t·u: cos ≈ ±1 gives Parallel. Otherwise t and s are distances along u1 and u2 to the
            // closest pair of points, solving t − c·s = d·u1 and c·t − s = d·u2 with d =
            // line2.Start − line1.Start and c = u1·u2.
            if (CartesianPoint.IsAlmostEqualTo(line1.Length, 0, 0.0001) || CartesianPoint.IsAlmostEqualTo(line2.Length, 0, 0.0001))
                return new Tuple<IntersectState, CartesianPoint>(IntersectState.None, null);

            // 延長線上に交点が存在する可能性があるので方向ベクトルで計算しないと正しい値が出ない。

            // 方向ベクトル同士のcos
            var cos = Cos(line1.UnitDirection, line2.UnitDirection);

            // 分母が0(線の方向と線の方向が平行)
            if (CartesianPoint.IsAlmostEqualTo(cos, 1, 0.0001) ||
                CartesianPoint.IsAlmostEqualTo(cos, -1, 0.0001))
                return new Tuple<IntersectState, CartesianPoint>(IntersectState.Parallel, null);

            // 線の座標の差
            var startpoint = line2.Start - line1.Start;
            // 線1単位方向ベクトル
            var u1 = line1.UnitDirection;
            // 線2単位方向ベクトル
            var u2 = line2.UnitDirection;
            // 線1と線2の単位方向ベクトルの内積
            var u1u2 = CartesianPoint.CalcScalarProduct(u1, u2);
            // 1 - 内積の2乗
            var u1Tu2 = 1 - Pow(u1u2, 2);

            // 線1のスカラー量
            var t = (CartesianPoint.CalcScalarProduct(startpoint, line1.UnitDirection) - u1u2 * CartesianPoint.CalcScalarProduct(startpoint, line2.UnitDirection)) / u1Tu2;
            // 線2のスカラー量
            var s = (u1u2 * CartesianPoint.CalcScalarProduct(startpoint, line1.UnitDirection) - CartesianPoint.CalcScalarProduct(startpoint, line2.UnitDirection)) / u1Tu2;

            // 線1の座標
            var l1p = line1.Start + CartesianPoint.Multiply(t, u1);
            // 線2の座標
            var l2p = line2.Start + CartesianPoint.Multiply(s, u2);

            // 交点の座標が一致する場合
            if (l1p.IsAlmostEqual(l2p, 0.0001))
            {
                // 交点 = 2つの座標の中点
                var point = CartesianPoint.Multiply(0.5, l1p + l2p);
                // Closest points within 0.0001 count as meeting, and their midpoint is returned; t
                // and s are not bounded, so Cross can lie on an extension. Example:
                // (0,0,0)-(2,0,0) and (1,-1,0)-(1,1,0): c = 0, d = (1,-1,0), t = s = 1, both
                // points (1,0,0).
                return new Tuple<IntersectState, CartesianPoint>(IntersectState.Cross, point);
            }

            // 交点の座標が一致しない
            return new Tuple<IntersectState, CartesianPoint>(IntersectState.Skew, null);
        }

        /// <summary>
        /// True only when the segments cross strictly inside both; a crossing at a fraction within
        /// 0.0001 of either end returns false.
        /// </summary>
        public static bool IsCrossLines(Line line1, Line line2)
        {
            // Null or zero-length lines give None, so line1 and line2 are non-null past this
            // check.
            var lineCheck = GetIntersectStateLines(line1, line2);
            if (lineCheck.Item1 != IntersectState.Cross)
                return false;

            
            var linej = new Line(line1.Start, line2.Start);

            // Denominator |(B1 − A1) × (A2 − B2)|; near 0 it would make both fractions divide by
            // zero.
            var distanceVector = CartesianPoint.GetDistanceByZero(CartesianPoint.CalcVectorProduct(line1.End - line1.Start, line2.Start - line2.End));

            //線と線の距離が0に近いとき
            //線と線が重なっていて交点がとれないときを想定
            if (CartesianPoint.IsAlmostEqualTo(distanceVector, 0, 0.0001))
                return false;

            // Cross-product magnitudes over the denominator give the fractions t along line1 and s
            // along line2, never negative. Example: (0,0)-(2,0) and (1,-1)-(1,1): denominator 4,
            // |(1,-1,0) × (0,-2,0)| = 2, |(2,0,0) × (1,-1,0)| = 2, so t = s = 0.5.
            var lineTVector = (CartesianPoint.GetDistanceByZero(CartesianPoint.CalcVectorProduct(linej.End - linej.Start, line2.Start - line2.End))) / distanceVector;
            var lineSVector = (CartesianPoint.GetDistanceByZero(CartesianPoint.CalcVectorProduct(line1.End - line1.Start, linej.End - linej.Start))) / distanceVector;

            //tとsが0前後、もしくは　1前後で交わらない
            if (CartesianPoint.IsAlmostEqualTo(lineTVector, 0, 0.0001) || CartesianPoint.IsAlmostEqualTo(lineTVector, 1, 0.0001)
                || CartesianPoint.IsAlmostEqualTo(lineSVector, 0, 0.0001) || CartesianPoint.IsAlmostEqualTo(lineSVector, 1, 0.0001))
                return false;

            //tとsが0～1の範囲外
            if (lineTVector < 0 || 1 < lineTVector || lineSVector < 0 || 1 < lineSVector)
                return false;

            var l1p = line1.Start + CartesianPoint.Multiply(lineTVector, line1.End - line1.Start);
            var l2p = line2.Start + CartesianPoint.Multiply(lineSVector, line2.End - line2.Start);
            // Both fractions must rebuild the same point in XY; in the example both give (1,0).
            if (!l1p.IsAlmostEqualToXY(l2p, 0.0001))
                return false;
            return true;
        }

        /// <summary>
        /// 対象点のlineP1、lineP2が線分上にあるかを判定する
        /// </summary>
        /// <param name="point"></param>
        /// <param name="lineP1">XYZ成分を持った線分の始点</param>
        /// <param name="lineP2">XYZ成分を持った線分の終点</param>
        /// <returns></returns>
        public static bool IsPointOnLine(CartesianPoint point, CartesianPoint lineP1, CartesianPoint lineP2)
        {
            if (point == null || lineP1 == null || lineP2 == null) return false;

            var edgeA = new CartesianPoint(point.X - lineP1.X, point.Y - lineP1.Y, point.Z - lineP1.Z);
            var edgeB = new CartesianPoint(lineP2.X - lineP1.X, lineP2.Y - lineP1.Y, lineP2.Z - lineP1.Z);
            // t = (AP·AB)/|AB|² locates the projection, and the point at t must match within
            // 0.0001. Example: P1 (0,0,0), P2 (4,0,0), point (1,0,0): t = 4/16 = 0.25, rebuilt
            // (1,0,0), true. When P1 equals P2 the division is 0/0, the NaN fails the range test,
            // and the result is false.
            double t = (edgeA.X * edgeB.X + edgeA.Y * edgeB.Y + edgeA.Z * edgeB.Z) / (edgeB.X * edgeB.X + edgeB.Y * edgeB.Y + edgeB.Z * edgeB.Z);

            if (0 <= t && t <= 1)
            {
                var result = new CartesianPoint(t * lineP2.X + (1 - t) * lineP1.X, t * lineP2.Y + (1 - t) * lineP1.Y, t * lineP2.Z + (1 - t) * lineP1.Z);
                if (result.IsAlmostEqual(point, 0.0001))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 対象点のlineP1、lineP2が線分上にあるかを判定する
        /// </summary>
        /// <param name="point"></param>
        /// <param name="line">始終点を持った線分</param>
        /// <returns></returns>
        public static bool IsPointOnLine(CartesianPoint point, Line line)
        {
            return IsPointOnLine(point, line.Start, line.End);
        }


        public static double Distance(CartesianPoint lineP1, CartesianPoint lineP2)
        {
            if (lineP1 == null || lineP2 == null) return 0;
            var cX = Pow((lineP1.X - lineP2.X), 2);
            var cY = Pow((lineP1.Y - lineP2.Y), 2);
            var cZ = Pow((lineP1.Z - lineP2.Z), 2);

            return Sqrt(cX + cY + cZ);
        }

        /// <summary>
        /// 線同士のいわゆるcos( θ )を算出
        /// 真値が一意にならないので
        /// atanとかを通して角度を算出しないこと
        /// </summary>
        /// <param name="vector1">ベクトル1</param>
        /// <param name="vector2">ベクトル2</param>
        /// <returns></returns>
        public static double Cos(CartesianPoint vector1, CartesianPoint vector2)
        {
            if (vector1 == null || vector2 == null) return 0;

            // スカラー積を算出（内積）
            var innerProduct = CartesianPoint.CalcScalarProduct(vector1, vector2);

            var a = CartesianPoint.GetDistanceByZero(vector1);
            var b = CartesianPoint.GetDistanceByZero(vector2);

            // innerProduct / ( a * b )
            var cos = innerProduct / (a * b);

            // 小数の誤差で判定が変わらないように丸める
            cos = CartesianPoint.RoundAwayFromZero(cos, 5);

            // Callers feed this to Math.Acos and compare it with ±1 within 0.0001.
            return cos;
        }

        /// <summary>
        /// 中心Pから見た点A,B間の角度(度)を算出
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <param name="centerP"></param>
        /// <returns></returns>
        public static double GetLineAngleAsDegree(CartesianPoint pointA, CartesianPoint pointB, CartesianPoint centerP)
        {
            // Both vectors point from the outer points to centerP; reversing both keeps the angle,
            // so the result (0 to 180) is the angle at centerP. Example: A (1,0), B (0,1), center
            // (0,0): (-1,0) and (0,-1), cos 0, 90 degrees.
            var vectorA = CreatePositionVector(pointA, centerP);
            var vectorB = CreatePositionVector(pointB, centerP);

            // A point on the center has no direction, so 0 is returned.
            if (centerP.IsAlmostEqual(pointA, 0.0001) || centerP.IsAlmostEqual(pointB, 0.0001))
                return 0;

            // 回転角acos( コサイン )を計算してdegreeに変換
            return Math.Acos(Cos(vectorA, vectorB)) * 180 / Math.PI;
        }

        public static Line GetOverlappedLine(CartesianPoint line1Start, CartesianPoint line1End, CartesianPoint line2Start, CartesianPoint line2End)
        {
            if (line1Start == null || line1End == null || line2Start == null || line2End == null)
                return null;

            var line1 = new Line(line1Start, line1End);
            var line2 = new Line(line2Start, line2End);

            return GetOverlappedLine(line1, line2);
        }

        /// <summary>
        /// Returns the shared stretch of two collinear segments. It returns null when either is
        /// shorter than 0.0001, the state is not Parallel, or parallel segments share no point.
        /// Segments touching only at an endpoint give a zero-length line.
        /// </summary>
        public static Line GetOverlappedLine(Line line1, Line line2)
        {
            if (line1 == null || line2 == null) return null;

            if (CartesianPoint.IsAlmostEqualTo(line1.Length, 0, 0.0001) || CartesianPoint.IsAlmostEqualTo(line2.Length, 0, 0.0001))
                return null;

            // 非平行ならnull返すー
            var localLine = GetIntersectStateLines(line1, line2);
            if (localLine.Item1 != IntersectState.Parallel)
                return null;


            // line2 is reversed when it runs opposite to line1, so line1 and l1inl2dir share a
            // direction in the tests below.
            var l1inl2dir = line1.UnitDirection.IsAlmostEqual(line2.UnitDirection.Negate(), 0.0001) ? Line.GetReverseDirectionLine(line2) : line2;

            // つなげて線としてかえすー
            // 
            // IsPointOnLineは境界とも接しているとtrueだからね
            //
            // 内側か境界線上かを判定しています
            //
            if (IsPointOnLine(line1.Start, l1inl2dir))
            {
                if (IsPointOnLine(line1.End, l1inl2dir))
                    return new Line(line1.Start, line1.End);

                return new Line(line1.Start, l1inl2dir.End);
            }

            if (IsPointOnLine(l1inl2dir.Start, line1))
            {
                if (IsPointOnLine(l1inl2dir.End, line1))
                    return new Line(l1inl2dir.Start, l1inl2dir.End);

                // Example: line1 (0,0)-(10,0), line2 (15,0)-(5,0) reversed to (5,0)-(15,0); only
                // its start lies on line1, giving (5,0)-(10,0).
                return new Line(l1inl2dir.Start, line1.End);
            }
            return null;
        }



        /// <summary>
        /// 座標列が反時計回りか否か
        /// 時計回りであればfalse
        /// </summary>
        /// <param name="vertexes"></param>
        /// <returns></returns>
        public static bool IsCCW(IReadOnlyList<CartesianPoint> vertexes)
        {

            double sum = 0.0;
            if (vertexes == null || vertexes.Count == 0) return false;
            int i = 0;
            // Shoelace terms for pairs (0,1) through (Count−3, Count−2). For Count ≥ 2 the last
            // vertex is never read, and i ends at Count − 2.
            for (; i < vertexes.Count - 2; i++)
                sum += vertexes[i].X * vertexes[i + 1].Y - vertexes[i + 1].X * vertexes[i].Y;


            // The closing term from vertex i back to vertex 0 is skipped when they match in XY.
            // Example: (0,0),(1,0),(1,1),(0,1),(0,0): the loop adds 0 + 1 + 1, closing (0,1)→(0,0)
            // adds 0, sum 2, so true.
            if (!CartesianPoint.IsAlmostEqualTo(vertexes[i].X, vertexes[0].X, 0.0001) || !CartesianPoint.IsAlmostEqualTo(vertexes[i].Y, vertexes[0].Y, 0.0001))
                sum += vertexes[i].X * vertexes[0].Y - vertexes[0].X * vertexes[i].Y;

            // A positive sum is twice the signed area with Y up; a single point gives 0 and false.
            return sum > 0;
        }
    }
}
