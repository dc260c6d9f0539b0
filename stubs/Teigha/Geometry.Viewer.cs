// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.Geometry 名前空間のうち、3D ビューアと描画部品 (Belnedex.Win.Drawing) が
// 呼び出すメンバー (点・ベクトルの演算、変換行列、平面・直線・矩形、点の集まり)。計算は素朴なマネージド実装。
using System;
using System.Collections;
using System.Collections.Generic;

namespace Teigha.Geometry
{
    public partial struct Point3d
    {
        /// <summary>原点。</summary>
        public static Point3d Origin
        {
            get { return new Point3d(0, 0, 0); }
        }

        /// <summary>原点からこの点へのベクトル。</summary>
        public Vector3d GetAsVector()
        {
            return new Vector3d(X, Y, Z);
        }

        /// <summary>この点から指定の点へのベクトル。</summary>
        public Vector3d GetVectorTo(Point3d point)
        {
            return point - this;
        }

        /// <summary>指定の点までの距離。</summary>
        public double DistanceTo(Point3d point)
        {
            return (point - this).Length;
        }

        /// <summary>変換した点を返す。</summary>
        public Point3d TransformBy(Matrix3d leftSide)
        {
            return leftSide.Transform(this);
        }

        /// <summary>軸回りに回転した点を返す。</summary>
        /// <param name="angle">回転角(ラジアン)。</param>
        /// <param name="vector">回転軸の向き。</param>
        /// <param name="centerPoint">回転軸が通る点。</param>
        public Point3d RotateBy(double angle, Vector3d vector, Point3d centerPoint)
        {
            return centerPoint + (this - centerPoint).RotateBy(angle, vector);
        }

        public static Vector3d operator -(Point3d a, Point3d b)
        {
            return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Point3d operator +(Point3d p, Vector3d v)
        {
            return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }

        public static Point3d operator -(Point3d p, Vector3d v)
        {
            return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        }

        public static Point3d operator /(Point3d p, double value)
        {
            return new Point3d(p.X / value, p.Y / value, p.Z / value);
        }

        public static bool operator ==(Point3d a, Point3d b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Point3d a, Point3d b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Point3d other && this == other;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }
    }

    public partial struct Vector3d
    {
        /// <summary>X 軸方向の単位ベクトル。</summary>
        public static Vector3d XAxis
        {
            get { return new Vector3d(1, 0, 0); }
        }

        /// <summary>Y 軸方向の単位ベクトル。</summary>
        public static Vector3d YAxis
        {
            get { return new Vector3d(0, 1, 0); }
        }

        /// <summary>長さ。</summary>
        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        /// <summary>単位ベクトル。</summary>
        public Vector3d GetNormal()
        {
            return this / Length;
        }

        /// <summary>内積。</summary>
        public double DotProduct(Vector3d v)
        {
            return X * v.X + Y * v.Y + Z * v.Z;
        }

        /// <summary>外積。</summary>
        public Vector3d CrossProduct(Vector3d v)
        {
            return new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        }

        /// <summary>変換したベクトル (平行移動は効かない) を返す。</summary>
        public Vector3d TransformBy(Matrix3d leftSide)
        {
            return leftSide.Transform(this);
        }

        public static Vector3d operator +(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3d operator -(Vector3d v)
        {
            return new Vector3d(-v.X, -v.Y, -v.Z);
        }

        public static Vector3d operator *(Vector3d v, double value)
        {
            return new Vector3d(v.X * value, v.Y * value, v.Z * value);
        }

        public static Vector3d operator *(double value, Vector3d v)
        {
            return v * value;
        }

        public static Vector3d operator /(Vector3d v, double value)
        {
            return new Vector3d(v.X / value, v.Y / value, v.Z / value);
        }
    }

    public partial struct Matrix3d
    {
        /// <summary>要素 (行優先)。既定値の行列は単位行列として扱う。</summary>
        private double[] Elements
        {
            get { return _elements ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; }
        }

        /// <summary>点を通る軸回りの回転の行列を返す。</summary>
        /// <param name="angle">回転角(ラジアン)。</param>
        /// <param name="axis">回転軸の向き。</param>
        /// <param name="center">回転軸が通る点。</param>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d x = Vector3d.XAxis.RotateBy(angle, axis);
            Vector3d y = Vector3d.YAxis.RotateBy(angle, axis);
            Vector3d z = Vector3d.ZAxis.RotateBy(angle, axis);
            Vector3d c = center.GetAsVector();
            Vector3d moved = x * c.X + y * c.Y + z * c.Z;
            return new Matrix3d(new double[]
            {
                x.X, y.X, z.X, c.X - moved.X,
                x.Y, y.Y, z.Y, c.Y - moved.Y,
                x.Z, y.Z, z.Z, c.Z - moved.Z,
                0, 0, 0, 1,
            });
        }

        /// <summary>座標系 (原点と 3 軸) からの変換の行列を返す。</summary>
        internal static Matrix3d FromCoordinateSystem(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis)
        {
            return new Matrix3d(new double[]
            {
                xAxis.X, yAxis.X, zAxis.X, origin.X,
                xAxis.Y, yAxis.Y, zAxis.Y, origin.Y,
                xAxis.Z, yAxis.Z, zAxis.Z, origin.Z,
                0, 0, 0, 1,
            });
        }

        /// <summary>逆行列を返す。</summary>
        public Matrix3d Inverse()
        {
            // ガウス・ジョルダン法
            double[] a = (double[])Elements.Clone();
            double[] inv = new Matrix3d().Elements;
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                {
                    if (Math.Abs(a[row * 4 + col]) > Math.Abs(a[pivot * 4 + col]))
                    {
                        pivot = row;
                    }
                }
                if (a[pivot * 4 + col] == 0)
                {
                    throw new InvalidOperationException("逆行列の無い行列。");
                }
                for (int k = 0; k < 4; k++)
                {
                    double t = a[col * 4 + k]; a[col * 4 + k] = a[pivot * 4 + k]; a[pivot * 4 + k] = t;
                    t = inv[col * 4 + k]; inv[col * 4 + k] = inv[pivot * 4 + k]; inv[pivot * 4 + k] = t;
                }
                double d = a[col * 4 + col];
                for (int k = 0; k < 4; k++)
                {
                    a[col * 4 + k] /= d;
                    inv[col * 4 + k] /= d;
                }
                for (int row = 0; row < 4; row++)
                {
                    double f = a[row * 4 + col];
                    if (row == col || f == 0)
                    {
                        continue;
                    }
                    for (int k = 0; k < 4; k++)
                    {
                        a[row * 4 + k] -= f * a[col * 4 + k];
                        inv[row * 4 + k] -= f * inv[col * 4 + k];
                    }
                }
            }
            return new Matrix3d(inv);
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] x = a.Elements, y = b.Elements, r = new double[16];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[row * 4 + col] += x[row * 4 + k] * y[k * 4 + col];
                    }
                }
            }
            return new Matrix3d(r);
        }

        /// <summary>点を変換する (射影の w で割る)。</summary>
        internal Point3d Transform(Point3d p)
        {
            double[] m = Elements;
            double w = m[12] * p.X + m[13] * p.Y + m[14] * p.Z + m[15];
            return new Point3d(
                (m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3]) / w,
                (m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7]) / w,
                (m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11]) / w);
        }

        /// <summary>ベクトルを変換する。</summary>
        internal Vector3d Transform(Vector3d v)
        {
            double[] m = Elements;
            return new Vector3d(
                m[0] * v.X + m[1] * v.Y + m[2] * v.Z,
                m[4] * v.X + m[5] * v.Y + m[6] * v.Z,
                m[8] * v.X + m[9] * v.Y + m[10] * v.Z);
        }
    }

    /// <summary>拡大率。</summary>
    public struct Scale3d
    {
        public Scale3d(double factor)
        {
            X = factor;
            Y = factor;
            Z = factor;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>2次元の範囲。</summary>
    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    /// <summary>3次元の点の集まり。</summary>
    public class Point3dCollection : IEnumerable<Point3d>, IDisposable
    {
        private readonly List<Point3d> _items = new List<Point3d>();

        public int Count
        {
            get { return _items.Count; }
        }

        public Point3d this[int index]
        {
            get { return _items[index]; }
        }

        public int Add(Point3d value)
        {
            _items.Add(value);
            return _items.Count - 1;
        }

        public IEnumerator<Point3d> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }
    }

    /// <summary>平面。</summary>
    public class Plane : IDisposable
    {
        /// <summary>点と法線で平面を作成する。</summary>
        public Plane(Point3d origin, Vector3d normal)
        {
            PointOnPlane = origin;
            Normal = normal.GetNormal();
        }

        /// <summary>3 点を通る平面を作成する。</summary>
        public Plane(Point3d point1, Point3d point2, Point3d point3)
            : this(point1, (point2 - point1).CrossProduct(point3 - point1))
        {
        }

        /// <summary>平面上の点。</summary>
        public Point3d PointOnPlane { get; }

        /// <summary>単位法線。</summary>
        public Vector3d Normal { get; }

        /// <summary>直線との交点。平行で交わらなければ null。</summary>
        public Point3d[] IntersectWith(Line3d line)
        {
            return line.IntersectWith(this);
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }
    }

    /// <summary>(無限の) 直線。</summary>
    public class Line3d : IDisposable
    {
        /// <summary>2 点を通る直線を作成する。</summary>
        public Line3d(Point3d point1, Point3d point2)
        {
            PointOnLine = point1;
            Direction = point2 - point1;
        }

        /// <summary>直線上の点。</summary>
        public Point3d PointOnLine { get; }

        /// <summary>向き。</summary>
        public Vector3d Direction { get; }

        /// <summary>平面との交点。平行で交わらなければ null。</summary>
        public Point3d[] IntersectWith(Plane plane)
        {
            double denominator = plane.Normal.DotProduct(Direction);
            if (denominator == 0)
            {
                return null;
            }
            double t = plane.Normal.DotProduct(plane.PointOnPlane - PointOnLine) / denominator;
            return new[] { PointOnLine + Direction * t };
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }
    }

    /// <summary>3次元の矩形 (4 隅)。</summary>
    public struct Rectangle3d
    {
        public Rectangle3d(Point3d upperLeft, Point3d upperRight, Point3d lowerLeft, Point3d lowerRight)
        {
            UpperLeft = upperLeft;
            UpperRight = upperRight;
            LowerLeft = lowerLeft;
            LowerRight = lowerRight;
        }

        public Point3d UpperLeft { get; }
        public Point3d UpperRight { get; }
        public Point3d LowerLeft { get; }
        public Point3d LowerRight { get; }
    }
}
