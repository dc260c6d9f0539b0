// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.Geometry 名前空間 (座標・ベクトル・行列)。
// 呼び出されているメンバーのみ。
using System;

namespace Teigha.Geometry
{
    /// <summary>2次元の点。</summary>
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    /// <summary>3次元の点。</summary>
    public partial struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>3次元のベクトル。</summary>
    public partial struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>Z 軸方向の単位ベクトル。</summary>
        public static Vector3d ZAxis
        {
            get { return new Vector3d(0, 0, 1); }
        }

        /// <summary>軸回りに回転したベクトルを返す。</summary>
        /// <param name="angle">回転角(ラジアン)。</param>
        /// <param name="axis">回転軸。</param>
        public Vector3d RotateBy(double angle, Vector3d axis)
        {
            double len = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double kx = axis.X / len, ky = axis.Y / len, kz = axis.Z / len;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double dot = kx * X + ky * Y + kz * Z;
            // ロドリゲスの回転公式
            return new Vector3d(
                X * cos + (ky * Z - kz * Y) * sin + kx * dot * (1 - cos),
                Y * cos + (kz * X - kx * Z) * sin + ky * dot * (1 - cos),
                Z * cos + (kx * Y - ky * X) * sin + kz * dot * (1 - cos));
        }
    }

    /// <summary>3次元の変換行列 (4x4、行優先)。</summary>
    public partial struct Matrix3d
    {
        private readonly double[] _elements;

        private Matrix3d(double[] elements)
        {
            _elements = elements;
        }

        /// <summary>平行移動の行列を返す。</summary>
        public static Matrix3d Displacement(Vector3d vector)
        {
            return new Matrix3d(new double[]
            {
                1, 0, 0, vector.X,
                0, 1, 0, vector.Y,
                0, 0, 1, vector.Z,
                0, 0, 0, 1,
            });
        }
    }

    /// <summary>座標系 (原点と軸)。</summary>
    public struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis)
        {
            Origin = origin;
            Xaxis = xAxis;
            Yaxis = yAxis;
        }

        public Point3d Origin { get; }
        public Vector3d Xaxis { get; }
        public Vector3d Yaxis { get; }
    }
}
