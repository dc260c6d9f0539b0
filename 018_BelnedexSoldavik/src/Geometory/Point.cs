using System;

namespace AlriDex.Geometory
{
    /// <summary>
    /// 10進数の座標を持つ点 (<see cref="IPoint"/> の実装)
    /// </summary>
    public class Point : IPoint
    {
        /// <summary>
        /// 原点を初期化します。
        /// </summary>
        public Point()
            : this(decimal.Zero, decimal.Zero, decimal.Zero)
        {
        }

        /// <summary>
        /// 平面上の点 (Z = 0) を初期化します。
        /// </summary>
        public Point(decimal x, decimal y)
            : this(x, y, decimal.Zero)
        {
        }

        /// <summary>
        /// 空間上の点を初期化します。
        /// </summary>
        public Point(decimal x, decimal y, decimal z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>X 座標</summary>
        public decimal X { get; }

        /// <summary>Y 座標</summary>
        public decimal Y { get; }

        /// <summary>Z 座標</summary>
        public decimal Z { get; }

        public bool Equals(IPoint other)
        {
            return other != null && X == other.X && Y == other.Y && Z == other.Z;
        }

        public override bool Equals(object obj) => Equals(obj as IPoint);

        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();

        public override string ToString() => string.Format("({0}, {1}, {2})", X, Y, Z);
    }
}
