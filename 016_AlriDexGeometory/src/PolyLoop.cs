/*
 * Holds an ordered list of 3D points that form a closed polygon and derives geometry from it:
 * signed and absolute area, extents, a local plane frame, shape tests and vertex clean-up.
 * PreparePlaneInfo builds Origin and the X, Y and Z axes from the points. TransformCoordinates,
 * InverseTransformCoordinates and IsHorizontal read those axes, so it must have succeeded before
 * they are used; IsProperShape and TransformPolyLoop call it themselves. Only CartesianPoints is a
 * DataMember, so after deserialization the frame is unset until PreparePlaneInfo runs again. The
 * edge after the last point wraps to the first through NextCartesianPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlriDex.Geometory
{
    /// <summary>
    /// 閉領域クラス
    /// </summary>
    [DataContract]
    public class PolyLoop
    {
        #region "プロパティ"

        #region "構成点群関係"

        /// <summary>
        /// 構成点群
        /// </summary>
        [DataMember]
        public List<CartesianPoint> CartesianPoints { get; set; } = new List<CartesianPoint>();

        #endregion 構成点群関係

        #region "平面情報関係"

        /// <summary>
        /// 原点
        /// </summary>
        public CartesianPoint Origin { get; private set; }

        /// <summary>
        /// X軸 単位ベクトル
        /// </summary>
        public CartesianPoint XAxis { get; private set; }

        /// <summary>
        /// Y軸 単位ベクトル
        /// </summary>
        public CartesianPoint YAxis { get; private set; }

        /// <summary>
        /// Z軸 単位ベクトル
        /// </summary>
        public CartesianPoint ZAxis { get; private set; }

        #endregion 平面情報関係

        #region "計算プロパティ"
        /// <summary>
        /// 面積
        /// </summary>
        public double Area
        {
            // CalcArea returns a value whose sign follows the winding direction, so taking the
            // absolute value gives the area whatever the point order; fewer than three points or
            // all-collinear points give 0.
            get
            {
                return Math.Abs(CalcArea(this.CartesianPoints));
            }
        }

        /// <summary>
        /// カウント数
        /// </summary>
        public int Count
        {
            get
            {
                return this.CartesianPoints.Count;
            }
        }

        /// <summary>
        /// X軸 最小値
        /// </summary>
        public double MinX
        {
            // Enumerable.Min and Max throw InvalidOperationException on an empty sequence, so this
            // and the other extent properties need at least one point.
            get
            {
                return this.CartesianPoints.Min(pt => pt.X);
            }
        }

        /// <summary>
        /// X軸 最大値
        /// </summary>
        public double MaxX
        {
            get
            {
                return this.CartesianPoints.Max(pt => pt.X);
            }
        }

        /// <summary>
        /// Y軸 最小値
        /// </summary>
        public double MinY
        {
            get
            {
                return this.CartesianPoints.Min(pt => pt.Y);
            }
        }

        /// <summary>
        /// Y軸 最大値
        /// </summary>
        public double MaxY
        {
            get
            {
                return this.CartesianPoints.Max(pt => pt.Y);
            }
        }

        /// <summary>
        /// Z軸 最小値
        /// </summary>
        public double MinZ
        {
            get
            {
                return this.CartesianPoints.Min(pt => pt.Z);
            }
        }

        /// <summary>
        /// Z軸 最大値
        /// </summary>
        public double MaxZ
        {
            get
            {
                // MargeVerticalRegularRect uses MinZ and MaxZ to pick out the bottom and top edges
                // of vertical rectangles.
                return this.CartesianPoints.Max(pt => pt.Z);
            }
        }
        #endregion 計算プロパティ

        #endregion プロパティ

        #region "メソッド"

        #region "座標系構築処理"
        /// <summary>
        /// 座標系を構築する。
        /// </summary>
        /// <remarks>
        /// 外側：右回り 内側：左回り
        /// </remarks>
        public bool PreparePlaneInfo()
        {
            // データなしは事前条件としてのエラー
            if (!CartesianPoints.Any())
            {
                // Returning here leaves Origin and the axes from any earlier successful call
                // untouched, because the reset below has not run yet.
                return false;
            }

            // X軸
            int index = 0;
            // The axes are cleared before the searches so that a failed call leaves them null and
            // the null checks below can tell which step failed; Origin is still reassigned on
            // those failure paths.
            XAxis =
            YAxis =
            ZAxis = null;
            Origin = CartesianPoints[0];

            // X axis: the first point whose distance from Origin is not treated as zero under the
            // 0.0001 tolerance, scaled to unit length; its index is kept so the Z search starts
            // after it.
            for (int i = 1; i < Count; i++)
            {
                var sub = CartesianPoints[i] - Origin;
                var len = CartesianPoint.GetDistanceByZero(sub);

                if (!CartesianPoint.IsAlmostEqualTo(len, 0, 0.0001))
                {
                    XAxis = CartesianPoint.Multiply(1 / len, sub);
                    index = i;
                    break;
                }
            }

            // X軸なし
            if (null == this.XAxis)
            {
                return false;
            }

            // Z軸
            for (int i = index + 1; i < Count; i++)
            {
                // Each later point gives the vector product of XAxis and its offset from Origin;
                // the first one of non-negligible length, normalized, becomes the plane normal, so
                // points that all lie on the X line give no Z axis.
                var sub = CartesianPoints[i] - Origin;

                var dest = CartesianPoint.CalcVectorProduct(XAxis, sub);

                var len = CartesianPoint.GetDistanceByZero(dest);

                if (!CartesianPoint.IsAlmostEqualTo(len, 0, 0.0001))
                {
                    ZAxis = CartesianPoint.Multiply(1 / len, dest);
                    break;
                }
            }

            // Z軸なし
            if (null == this.ZAxis)
            {
                // Every remaining point lies on the X line or on Origin, so no plane can be fixed.
                return false;
            }

            // Y軸
            var temp = CartesianPoint.CalcVectorProduct(ZAxis, XAxis);
            // The vector product of ZAxis and XAxis points toward the part of the Z-search point's
            // offset that is perpendicular to X, so Y lies in the loop's plane on that point's
            // side.
            var val = CartesianPoint.GetDistanceByZero(temp);
            YAxis = CartesianPoint.Multiply(1 / val, temp);

            return true;
        }
        #endregion 座標系構築処理

        #region "辺構成処理"
        /// <summary>
        /// 構成点群に構成点を追加する
        /// </summary>
        /// <param name="point">構成点</param>
        public void Add(CartesianPoint point)
        {
            // Unlike AddEdge, no duplicate check is made here.
            this.CartesianPoints.Add(point);
        }

        /// <summary>
        /// 構成点群を追加する
        /// </summary>
        /// <param name="edge">構成点</param>
        public void AddEdge(IList<CartesianPoint> edge)
        {
            // 無効値チェック
            if (null == edge || !edge.Any())
            {
                // A null or empty edge is ignored without error.
                return;
            }

            if (2 > edge.Count)
            {
                // A single-point edge is appended even when that point is already in the list.
                this.Add(edge[0]);
            }
            else
            {
                // 辺の先頭2点
                List<CartesianPoint> list = new List<CartesianPoint>()
                {
                    edge[0], edge[1]
                };

                // そもそも存在しない場合
                if (!this.CartesianPoints.Any())
                {
                    // On an empty loop both leading points are added without any duplicate check;
                    // points after the second in edge are never used, e.g. edge [A, B, C] on an
                    // empty loop stores only A and B.
                    this.CartesianPoints.AddRange(list);
                }
                else
                {
                    // Otherwise each of the two points is skipped when List.Contains finds an
                    // equal one, so edges sharing endpoints chain up: loop [A, B] plus edge [B, C]
                    // gives [A, B, C].
                    foreach (var pt in list)
                    {
                        // 点が含まれていないこと
                        if (this.CartesianPoints.Contains(pt))
                        {
                            continue;
                        }
                        this.Add(pt);
                    }
                }
            }
        }
        #endregion 辺構成処理

        #region "静的メソッド"
        /// <summary>
        /// 面積計算
        /// </summary>
        /// <param name="pointList">対象点群</param>
        /// <returns>面積値</returns>
        public static double CalcArea(IList<CartesianPoint> pointList)
        {
            // Running signed sum of the fan triangle areas.
            double ar = 0.0;
            double xx1 = 0.0;
            double yy1 = 0.0;
            double zz1 = 0.0;
            double xx2 = 0.0;
            double yy2 = 0.0;
            double zz2 = 0.0;
            double xn1;
            double yn1;
            double zn1;
            double xn;
            double yn;
            double zn;
            double norm;
            int i;
            double d;
            double xx;
            double yy;
            double zz;
            double dx;
            double dy;
            double dz;
            double len1;
            double len2;
            double len;
            double csa;
            double p1p2;
            double s;

            if (((null == pointList) || (3 > pointList.Count)))
            {
                return 0.0;
            }

            // 法線単位ベクトル
            i = 1;
            // Finds the first point whose offset from pointList[0] is exactly non-zero; that
            // offset is the reference direction, and i ends one past it. Running out of points
            // returns 0.
            do
            {
                if (i == pointList.Count())
                {
                    return 0.0;
                }
                xx1 = (pointList[i].X - pointList[0].X);
                yy1 = (pointList[i].Y - pointList[0].Y);
                zz1 = (pointList[i].Z - pointList[0].Z);
                i += 1;

            }
            while (((((xx1 * xx1)
                            + ((yy1 * yy1)
                                + (zz1 * zz1)))
                        == 0.0)));
            // Continues from that i to the first point whose offset has a non-zero cross product
            // with the reference offset; the normalized product is the plane normal n. If every
            // point is collinear, the loop reaches the end and returns 0.
            do
            {
                if (i == pointList.Count())
                {
                    return 0.0;
                }
                xx2 = (pointList[i].X - pointList[0].X);
                yy2 = (pointList[i].Y - pointList[0].Y);
                zz2 = (pointList[i].Z - pointList[0].Z);
                xn1 = ((yy1 * zz2) - (zz1 * yy2));
                yn1 = ((zz1 * xx2) - (xx1 * zz2));
                zn1 = ((xx1 * yy2) - (yy1 * xx2));
                norm = Math.Sqrt((((xn1 * xn1) + ((yn1 * yn1) + (zn1 * zn1)))));
                i += 1;
            } while (norm == 0.0);
            xn1 = (xn1 / norm);
            yn1 = (yn1 / norm);
            zn1 = (zn1 / norm);
            d = Math.Sqrt(((xx1 * xx1) + ((yy1 * yy1)
                                + (zz1 * zz1))));
            // u is the reference offset scaled to unit length, and the next block computes w = u ×
            // n, a unit vector in the plane perpendicular to u; (u, w) is the 2D basis into which
            // each triangle is projected.
            xx = (xx1 / d);
            yy = (yy1 / d);
            zz = (zz1 / d);

            // 法線ベクトル(2)
            xn = ((yy * zn1) - (zz * yn1));
            yn = ((zz * xn1) - (xx * zn1));
            zn = ((xx * yn1) - (yy * xn1));

            // 各三角形の面積を加算
            for (i = 1; i <= (pointList.Count() - 2); i++)
            {
                // 1本目
                dx = (pointList[i].X - pointList[0].X);
                // Fan triangulation from pointList[0]: triangle i uses points 0, i and i+1, each
                // offset projected onto (u, w) as a 2D vector, so zz1 and zz2 stay 0.
                dy = (pointList[i].Y - pointList[0].Y);
                dz = (pointList[i].Z - pointList[0].Z);

                xx1 = ((dx * xx) + ((dy * yy) + (dz * zz)));
                yy1 = ((dx * xn) + ((dy * yn) + (dz * zn)));
                zz1 = 0.0;

                len1 = ((xx1 * xx1) + ((yy1 * yy1) + (zz1 * zz1)));

                // 2本目
                dx = (pointList[(i + 1)].X - pointList[0].X);
                dy = (pointList[(i + 1)].Y - pointList[0].Y);
                dz = (pointList[(i + 1)].Z - pointList[0].Z);

                xx2 = ((dx * xx) + ((dy * yy) + (dz * zz)));
                yy2 = ((dx * xn) + ((dy * yn) + (dz * zn)));
                zz2 = 0.0;

                len2 = ((xx2 * xx2) + ((yy2 * yy2) + (zz2 * zz2)));

                // 回転方向
                csa = ((xx1 * (yy2 - yy1)) - ((xx2 - xx1) * yy1));

                // csa above reduces to x1·y2 − x2·y1, the signed 2D cross product, whose sign
                // gives the turn direction of the triangle.
                p1p2 = ((xx1 * xx2) + ((yy1 * yy2) + (zz1 * zz2)));

                // len is |a|²|b|² − (a·b)², which equals the squared 2D cross product, i.e. (twice
                // the triangle area)².
                len = ((len1 * len2) - (p1p2 * p1p2));

                // 退化した三角形は除く
                if ((0.0001 < Math.Abs(len)))
                {
                    // Triangles with (2·area)² ≤ 0.0001, i.e. area ≤ 0.005, are skipped. Example:
                    // the square (0,0,0),(1,0,0),(1,1,0),(0,1,0) gives u = (1,0,0), n = (0,0,1), w
                    // = (0,−1,0); both triangles have len = 1, s = 0.5 and csa = −1, so both are
                    // added and the result is 1.0.
                    s = (Math.Sqrt(((len1 * len2) - Math.Pow(p1p2, 2.0))) / 2.0);

                    if ((0.0 < csa))
                    {
                        // Positive-csa triangles are subtracted and the rest added, so the total's
                        // sign flips with the loop's winding relative to (u, w), and triangles
                        // that fold back on a concave loop cancel their excess.
                        ar = (ar - s);
                    }
                    else
                    {
                        ar = (ar + s);
                    }
                }
            }
            return ar;

        }
        #endregion 静的メソッド

        #region "判定処理"

        /// <summary>
        /// XY平面上に存在しているか
        /// </summary>
        public bool IsHorizontal()
        {
            // ZAxis is null until PreparePlaneInfo succeeds; this method does not call it, so an
            // unprepared loop reports false.
            if (null == this.ZAxis)
            {
                return false;
            }

            // 座標系の情報で座標系方向をチェックしているため、Z軸座標系を用いて判断する
            var p1 = new CartesianPoint(0, 0, 1);

            // 水平面とZ軸情報のcos値(ベクトルなし)算出
            var cos = GeomUtil3D.Cos(this.ZAxis, p1);

            // Both +1 and −1 are accepted, so a horizontal loop counts whichever way its normal
            // points.
            if (CartesianPoint.IsAlmostEqualTo(cos, 1, 0.0001)
            || CartesianPoint.IsAlmostEqualTo(cos, -1, 0.0001))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 平行線の長方形かどうかチェックする
        /// </summary>
        /// <remarks>
        /// 前提条件：呼び出し元でXY平面上にあることを判定しているので、ここではZ座標についてはチェックしない
        /// </remarks>
        public bool IsRegularRectangle()
        {
            // 4点のPolyLoopでなければ、長方形にできない
            if (this.Count != 4)
            {
                return false;
            }

            var p1 = this.CartesianPoints[0];
            var p2 = this.CartesianPoints[1];
            var p3 = this.CartesianPoints[2];
            var p4 = this.CartesianPoints[3];

            // L1..L4 are the sides in order, with L4 closing from the last point back to the
            // first; e.g. (0,0),(2,0),(2,1),(0,1) gives lengths 2, 1, 2, 1 and both dot products
            // 0, so it passes.
            var L1 = p2 - p1;
            var L1_len = CartesianPoint.GetDistanceByZero(L1);
            var L2 = p3 - p2;
            var L2_len = CartesianPoint.GetDistanceByZero(L2);
            var L3 = p4 - p3;
            var L3_len = CartesianPoint.GetDistanceByZero(L3);
            var L4 = p1 - p4;
            var L4_len = CartesianPoint.GetDistanceByZero(L4);

            // 「長方形の面になるための必要条件」長さチェック
            if ((!CartesianPoint.IsAlmostEqualTo(L1_len, L3_len, 0.0001))
            || (!CartesianPoint.IsAlmostEqualTo(L2_len, L4_len, 0.0001)))
            {
                return false;
            }

            // 「面積が0の四角形にならないため」の必要条件：2つの辺が内積して0になることでかチェック (L1＊L2 = 0  L1＊L4 = 0)
            var L1_L2 = CartesianPoint.CalcScalarProduct(L1, L2);
            var L1_L4 = CartesianPoint.CalcScalarProduct(L1, L4);

            // Equal opposite sides alone admit any parallelogram, e.g. (0,0),(2,0),(3,1),(1,1);
            // the perpendicular test rejects it because L1·L2 = 2. The 0.0001 tolerance applies to
            // the raw dot product and is not scaled by side length.
            if ((!CartesianPoint.IsAlmostEqualTo(L1_L2, 0, 0.0001))
            || (!CartesianPoint.IsAlmostEqualTo(L1_L4, 0, 0.0001)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// X軸もしくはY軸方向を持った正長方形かどうかチェックする
        /// </summary>
        public bool IsVerticalRegularRectangle()
        {
            if (!this.IsRegularRectangle())
            {
                return false;
            }

            // １辺目・２辺目のベクトル
            var v1 = this.CartesianPoints[1] - this.CartesianPoints[0];
            var v2 = this.CartesianPoints[2] - this.CartesianPoints[1];

            // A side whose X and Y offsets are both near zero runs along Z, so the rectangle
            // stands upright; testing the first two sides is enough because the other two are
            // parallel to them.
            if (CartesianPoint.IsAlmostEqualTo(v1.X, 0, 0.0001)
            && CartesianPoint.IsAlmostEqualTo(v1.Y, 0, 0.0001))
            {
                return true;
            }

            if (CartesianPoint.IsAlmostEqualTo(v2.X, 0, 0.0001)
            && CartesianPoint.IsAlmostEqualTo(v2.Y, 0, 0.0001))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 図形の構造が線が交差しない状態であるかどうか
        /// </summary>
        public bool IsProperShape()
        {
            // 座標系構築成否
            if (!this.PreparePlaneInfo())
            {
                // PreparePlaneInfo rejects loops with no plane and refreshes the frame as a side
                // effect.
                return false;
            }

            // 平行線の長方形ならば、true
            if (this.IsRegularRectangle())
            {
                // A loop passing IsRegularRectangle skips the pairwise edge tests.
                return true;
            }

            var lineArray = new List<Line>();
            // Edge i runs from point i to point i+1, with the last edge wrapping back to point 0
            // through NextCartesianPoint.
            for (int i = 0; i < this.Count; ++i)
            {
                var edge0 = this.CartesianPoints[i];
                var edge1 = this.NextCartesianPoint(i);

                var line = new Line(edge0, edge1);
                lineArray.Add(line);
            }

            // すべての辺について比較
            for (int i = 0; i < lineArray.Count; ++i)
            {
                // Every unordered pair of edges is tested once, adjacent pairs sharing an endpoint
                // included; the first pair GeomUtil3D.IsCrossLines reports makes the shape
                // improper. n edges cost n(n−1)/2 tests.
                for (int j = i + 1; j < lineArray.Count; ++j)
                {
                    var line1 = lineArray[i];
                    var line2 = lineArray[j];

                    if (GeomUtil3D.IsCrossLines(line1, line2))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion 判定処理

        #region "次の点"
        /// <summary>
        /// 点群の次の番目を返す
        /// </summary>
        public CartesianPoint NextCartesianPoint(int index)
        {
            // For the last index the modulo wraps to 0, e.g. index 3 of 4 points gives point 0;
            // with no points Count is 0 and the integer modulo throws DivideByZeroException.
            int nextIndex = ((index + 1) % this.Count);
            return this.CartesianPoints[nextIndex];
        }
        #endregion 次の点

        #region "幅取得"

        /// <summary>
        /// 幅の取得
        /// </summary>
        /// <remarks>長方形限定</remarks>
        public double GetWidth()
        {
            // The extremes start from the first point, so an empty list throws on the index.
            var x1 = this.CartesianPoints[0].X;
            var y1 = this.CartesianPoints[0].Y;
            var x2 = this.CartesianPoints[0].X;
            var y2 = this.CartesianPoints[0].Y;

            foreach (var v in this.CartesianPoints)
            {
                if (v.X < x1)
                {
                    x1 = v.X;
                }
                if (v.Y < y1)
                {
                    y1 = v.Y;
                }
                if (x2 < v.X)
                {
                    x2 = v.X;
                }
                if (y2 < v.Y)
                {
                    y2 = v.Y;
                }
            }

            // Returns the diagonal of the XY bounding box and ignores Z; an axis-aligned 3 × 4
            // rectangle gives 5.
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }
        #endregion 幅取得

        #region "変換・逆変換"

        /// <summary>
        /// 座標系構築後、変換を行う
        /// </summary>
        /// <param name="point">対象点</param>
        public CartesianPoint TransformCoordinates(CartesianPoint point)
        {
            // Local coordinates are the dot products of the offset from Origin with each axis, so
            // points in the loop's plane map to z near 0.
            var sub = point - this.Origin;
            var x = CartesianPoint.CalcScalarProduct(sub, this.XAxis);
            var y = CartesianPoint.CalcScalarProduct(sub, this.YAxis);
            var z = CartesianPoint.CalcScalarProduct(sub, this.ZAxis);

            return new CartesianPoint(x, y, z);
        }

        /// <summary>
        /// 座標系構築後、変換を行う(逆変換)
        /// </summary>
        /// <param name="point">対象点</param>
        /// <returns>逆変換後の点</returns>
        /// <remarks>
        /// 行列計算
        /// <pre>
        /// | XAxis.X, YAxis.X, ZAxis.X |   | point.X |
        /// | XAxis.Y, YAxix.Y, ZAxix.Y | * | point.Y |
        /// | XAxis.Z, YAxis.Z, ZAxis.Z |   | point.Z |
        /// </pre>
        /// </remarks>
        public CartesianPoint InverseTransformCoordinates(CartesianPoint point)
        {
            // Sums the axes weighted by the local coordinates and adds Origin back, undoing
            // TransformCoordinates when the axes are mutually perpendicular unit vectors, as
            // PreparePlaneInfo builds them.
            var x = point.X * this.XAxis.X + point.Y * this.YAxis.X + point.Z * this.ZAxis.X;
            var y = point.X * this.XAxis.Y + point.Y * this.YAxis.Y + point.Z * this.ZAxis.Y;
            var z = point.X * this.XAxis.Z + point.Y * this.YAxis.Z + point.Z * this.ZAxis.Z;

            return new CartesianPoint(x, y, z) + this.Origin;
        }

        /// <summary>
        /// ポリゴンの座標系変換
        /// </summary>
        public IList<CartesianPoint> TransformPolyLoop()
        {
            // 座標系構築成否
            if (!this.PreparePlaneInfo())
            {
                // Returns null, not an empty list, when no plane can be built.
                return null;
            }

            var list = new List<CartesianPoint>();
            foreach (var point in this.CartesianPoints)
            {
                // The frame is rebuilt from the current points on every call; Origin (the first
                // point) maps to (0,0,0) and the first distinct point lands on the positive local
                // X axis.
                var val = this.TransformCoordinates(point);

                list.Add(val);
            }

            return list;
        }

        #endregion 変換・逆変換

        #region "頂点処理"
        /// <summary>
        /// 多角形の終端座標が始端座標と重複している場合、重複終端点を削除する。
        /// </summary>
        public bool RemoveLoopTail()
        {
            // 最低三角形座標数
            if (3 > this.Count)
            {
                return false;
            }

            // Only one trailing copy is removed, and the match uses CartesianPoint's == operator,
            // not the 0.0001 tolerance that RemoveMiddlePoint uses.
            var endPos = this.Count - 1;

            // 始端と終端が重なっている場合
            if (this.CartesianPoints[endPos] == this.CartesianPoints[0])
            {
                // 終端を削除する
                this.CartesianPoints.RemoveAt(endPos);

                return true;
            }
            return false;
        }

        /// <summary>
        /// ３角形以上の図形の中間点を削除して、変則頂点を有さない長方形もしくは多角形に変更する
        /// </summary>
        /// <param name="isClosed">閉多角形の場合にのみ中間点の探索を行い削除する</param>
        public void RemoveMiddlePoint(bool isClosed = false)
        {
            if (this.CartesianPoints == null || this.Count < 3)
            {
                return;
            }

            // fp is kept because the list is cleared later and the result is checked against it to
            // choose the starting point.
            var fp = this.CartesianPoints[0];

            // 始点-終点-次点が直線であった場合は始点を最後尾に追加する
            // 閉多角形はその必要はない
            var firstVetexIndex = 0;
            // For an open list, if the first point sits between the last and second points,
            // collection starts at the vertex getFirstVertexIndex finds; -1 means every point lies
            // on one line, and the list is left unchanged.
            if (!isClosed)
            {
                firstVetexIndex = this.getFirstVertexIndex();
                if (firstVetexIndex < 0)
                {
                    return;
                }
            }

            var tmpPointList = new List<CartesianPoint>();
            tmpPointList.Add(this.CartesianPoints[firstVetexIndex]);

            // prevIndex is the last index taken; indices up to it are skipped, so the next search
            // starts past the collinear run getVertexIndex has just jumped over.
            var prevIndex = -1;
            var idxs = new List<int>();
            // When starting from a later vertex, the scan stops before that vertex, which is
            // already the first entry.
            var roopCount = firstVetexIndex == 0 ? this.Count : firstVetexIndex;
            for (int i = 0; i < roopCount; i++)
            {
                if (i != firstVetexIndex && i > prevIndex)
                {
                    // For a closed list whose last point repeats the first within 0.0001, that
                    // closing point is taken directly instead of going through getVertexIndex.
                    if (isClosed && i == this.Count - 1 && this.CartesianPoints[i].IsAlmostEqual(fp, 0.0001))
                    {
                        prevIndex = i;
                    }
                    else
                    {
                        prevIndex = this.getVertexIndex(i);
                    }

                    if (prevIndex >= 0 && prevIndex != roopCount)
                    {
                        tmpPointList.Add(this.CartesianPoints[prevIndex]);
                        idxs.Add(prevIndex);
                    }
                }
            }

            // Fewer than three corners cannot form a polygon, so the list stays as it was.
            if (tmpPointList.Count < 3)
            {
                return;
            }

            this.CartesianPoints.Clear();

            // 始点から構成頂点を取得する
            if (fp.IsAlmostEqual(tmpPointList.First(), 0.0001))
            {
                // If the first kept point is still the original first point, the corners are
                // stored in collection order.
                this.CartesianPoints.AddRange(tmpPointList);
                return;
            }

            // Otherwise the list is rotated to start at the first corner within 0.0001 of
            // CartesianPoint.Zero, e.g. [A, Z0, B] becomes [Z0, B, A]; when none is near it, index
            // ends at the count, Skip adds nothing and Take restores the collection order.
            var index = 0;
            foreach (var pt in tmpPointList)
            {
                if (pt.IsAlmostEqual(CartesianPoint.Zero, 0.0001))
                {
                    break;
                }
                index++;
            }
            this.CartesianPoints.AddRange(tmpPointList.Skip(index));
            // If the zero point was already first, Skip has added everything and no wrapped-around
            // part remains.
            if (this.Count == tmpPointList.Count)
            {
                return;
            }
            this.CartesianPoints.AddRange(tmpPointList.Take(index));
        }

        /// <summary>
        /// 始点ー終点ー次点が同一直線上にあるかどうかを判定する
        /// 同一直線上にない場合は 0 を、直線上にある場合は直線上にない頂点のIndexを、
        /// そのような頂点が存在しない場合は -1 を 返す
        /// </summary>
        private int getFirstVertexIndex()
        {
            // The backward scan always passes the second point as the third argument, pairing each
            // point with its predecessor, and returns the highest index where that test fails.
            var eIndex = this.Count - 1;
            if (!GeomUtil3D.IsPointOnLine(this.CartesianPoints[0], this.CartesianPoints[eIndex], this.CartesianPoints[1]))
            {
                return 0;
            }

            // 終点ー次点 が 始点-終点-次点を含む直線上に存在しないか
            for (int i = eIndex; i > 0; i--)
            {
                if (!GeomUtil3D.IsPointOnLine(this.CartesianPoints[i], this.CartesianPoints[i - 1], this.CartesianPoints[1]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Searches forward from index for the first point that forms a real corner: the absolute
        /// angle at point i between the fixed prev point (index − 1, or the last point when index
        /// is 0) and i's successor must be neither exactly 0 nor 180 degrees, and IsPointOnLine
        /// must be false. Because prev stays fixed while i advances, later points are measured from
        /// the start of the skipped run. Returns -1 when the list ends first.
        /// </summary>
        private int getVertexIndex(int index)
        {
            // index=0の場合：最終構成頂点をprevとする
            var prev = (index == 0) ? this.Count - 1 : index - 1;

            for (int i = index; i < this.Count; i++)
            {
                var v = Math.Abs(GeomUtil3D.GetLineAngleAsDegree(this.CartesianPoints[prev], this.NextCartesianPoint(i), this.CartesianPoints[i]));
                // 三角形として成り立つかつ直線上にない場合
                if (v != 0 && v != 180 && !GeomUtil3D.IsPointOnLine(this.CartesianPoints[i], this.CartesianPoints[prev], this.NextCartesianPoint(i)))
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion 頂点処理

        #region "そのた未分類"
        /// <summary>
        /// 上下に並んだ垂直の長方形をまとめた１つのPolyLoopオブジェクトを返す
        /// </summary>
        /// <param name="lowerPolyLoop">下側にある垂直の長方形</param>
        /// <param name="upperPolyLoop">上側にある垂直の長方形</param>
        public static PolyLoop MargeVerticalRegularRect(PolyLoop lowerPolyLoop, PolyLoop upperPolyLoop)
        {
            // Both inputs must pass IsVerticalRegularRectangle, so each has four points with one
            // side along Z.
            if (!lowerPolyLoop.IsVerticalRegularRectangle() || !upperPolyLoop.IsVerticalRegularRectangle())
            {
                return null;
            }

            // Only a gap is rejected: the lower rectangle's top must reach the upper one's bottom
            // within 0.0001, while an overlap, where lower MaxZ exceeds upper MinZ, passes.
            if (lowerPolyLoop.MaxZ < upperPolyLoop.MinZ
            && !CartesianPoint.IsAlmostEqualTo(lowerPolyLoop.MaxZ, upperPolyLoop.MinZ, 0.0001))
            {
                return null;
            }

            // 下側長方形の最小値点、上側長方形の最大値の点の取得
            var lowerPoints = lowerPolyLoop.CartesianPoints.Where(polyLoop => CartesianPoint.IsAlmostEqualTo(polyLoop.Z, lowerPolyLoop.MinZ, 0.0001)).ToList();
            // The bottom edge of the lower rectangle and the top edge of the upper one are the
            // points at its minimum and maximum Z; exactly two of each are required.
            var upperPoints = upperPolyLoop.CartesianPoints.Where(polyLoop => CartesianPoint.IsAlmostEqualTo(polyLoop.Z, upperPolyLoop.MaxZ, 0.0001)).ToList();

            if (lowerPoints.Count != 2 || upperPoints.Count != 2)
            {
                return null;
            }

            var val0LowerPoint0 = lowerPoints[0];
            // Upper points are matched to lower points by XY position within 0.0001, so both
            // rectangles must stand over the same two XY positions.
            var val0UpperPoint0 = upperPoints.FirstOrDefault(point => point.IsAlmostEqualToXY(val0LowerPoint0, 0.0001));

            var val0LowerPoint1 = lowerPoints[1];
            var val0UpperPoint1 = upperPoints.FirstOrDefault(point => point.IsAlmostEqualToXY(val0LowerPoint1, 0.0001));

            if (val0UpperPoint0 == null || val0UpperPoint1 == null)
            {
                return null;
            }

            // The order lower0, lower1, upper1, upper0 walks the outline without crossing; e.g. a
            // lower rectangle spanning z 0–3 and an upper one spanning z 3–6 over the same XY give
            // one rectangle from z 0 to 6.
            var polyLoop = new PolyLoop();
            polyLoop.Add(val0LowerPoint0);
            polyLoop.Add(val0LowerPoint1);
            polyLoop.Add(val0UpperPoint1);
            polyLoop.Add(val0UpperPoint0);

            return polyLoop;
        }

        /// <summary>
        /// 基本座標を取得する
        /// </summary>
        /// <param name="baseP1">基本座標1</param>
        /// <param name="baseP2">基本座標2</param>
        /// <remarks>
        /// z座標や地下としてかぶっている可能性がある点座標を無視できる、水平の長方形限定版
        /// </remarks>
        public bool GetBasePoints(out CartesianPoint baseP1, out CartesianPoint baseP2)
        {
            // Z values are compared exactly, without tolerance.
            baseP1 = null;
            baseP2 = null;
            if (this.Count < 4) { return false; }
            // Case one: sides 0–1 and 2–3 are level, and the lower pair is returned, e.g.
            // (0,0,0),(5,0,0),(5,0,3),(0,0,3) gives points 0 and 1. When all four Z values are
            // equal, this branch returns points 2 and 3.
            if (this.CartesianPoints[0].Z == this.CartesianPoints[1].Z && this.CartesianPoints[2].Z == this.CartesianPoints[3].Z)
            {
                if (this.CartesianPoints[0].Z < this.CartesianPoints[2].Z)
                {
                    baseP1 = this.CartesianPoints[0];
                    baseP2 = this.CartesianPoints[1];
                }
                else
                {
                    baseP1 = this.CartesianPoints[2];
                    baseP2 = this.CartesianPoints[3];
                }
            }
            else if (this.CartesianPoints[0].Z == this.CartesianPoints[3].Z && this.CartesianPoints[1].Z == this.CartesianPoints[2].Z)
            {
                // Case two: sides 3–0 and 1–2 are level, with points 0 and 3 returned when they
                // are the lower pair.
                if (this.CartesianPoints[0].Z < this.CartesianPoints[1].Z)
                {
                    baseP1 = this.CartesianPoints[0];
                    baseP2 = this.CartesianPoints[3];
                }
                else
                {
                    baseP1 = this.CartesianPoints[1];
                    baseP2 = this.CartesianPoints[2];
                }
            }
            else
            {
                // Neither pair of opposite sides is level, so both outputs stay null.
                return false;
            }

            return true;
        }
        #endregion そのた未分類
        #endregion メソッド
    }
}
