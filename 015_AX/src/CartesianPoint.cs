/*
 * Holds a point or vector of three double coordinates and provides tolerance-based equality, exact
 * lexicographic ordering, rounding and basic vector arithmetic. The equality checks (==, !=,
 * Equals, Identical, Identical3D) all go through EQ and its shared static tolerance, so changing
 * EQUAL_POINT_PERMIT_RANGE changes every one of those comparisons at once, including those
 * GeomUtil2D makes. The vector methods build new instances and leave their operands alone, while
 * the public setters let callers change a point in place.
 */
namespace AlriDex.Geometory
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class CartesianPoint : IComparable
    {
        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Z { get; set; }

        /// <summary>
        /// Both fields are shared by every instance and by other classes. EQUAL_POINT_PERMIT_RANGE
        /// is the strict bound used by EQ and the equality operators, and
        /// EQUAL_POINT_PERMIT_DECIMALS is the digit count used for rounding. Both are writable, so
        /// a change affects all later comparisons and roundings in the process.
        /// </summary>
        public static double EQUAL_POINT_PERMIT_RANGE = 0.001;
        public static int EQUAL_POINT_PERMIT_DECIMALS = 3;

        public CartesianPoint()
        {
        }

        public CartesianPoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
            this.Z = 0.0;
        }

        public CartesianPoint(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public CartesianPoint(CartesianPoint point)
        {
            this.X = point.X;
            this.Y = point.Y;
            this.Z = point.Z;
        }

        /// <summary>
        /// Reads X, Y and Z one at a time through runtime binding. A missing member or a failed
        /// cast is swallowed, so coordinates assigned before the failure keep their values and the
        /// rest stay 0. For example, an object with only X and Y yields (X, Y, 0).
        /// </summary>
        public CartesianPoint(dynamic XYZ)
        {
            try
            {
                this.X = (double) XYZ.X;
                this.Y = (double) XYZ.Y;
                this.Z = (double) XYZ.Z;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Two nulls are equal, and null never equals a point. Otherwise each axis must differ by
        /// less than EQUAL_POINT_PERMIT_RANGE. With 0.001, (1, 2, 3) equals (1.0005, 2, 3) but not
        /// (1.002, 2, 3).
        /// </summary>
        public static bool operator ==(CartesianPoint p1, CartesianPoint p2)
        {
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return ReferenceEquals(p1, p2);
            }
            if (EQ(p1.X, p2.X) && (EQ(p1.Y, p2.Y) && EQ(p1.Z, p2.Z)))
            {
                return true;
            }
            return false;
        }

        public override bool Equals(object point)
        {
            if (point == null || !(point is CartesianPoint))
            {
                return false;
            }

            if (point is CartesianPoint &&
                EQ(X, ((CartesianPoint)point).X) &&
                EQ(Y, ((CartesianPoint)point).Y) &&
                EQ(Z, ((CartesianPoint)point).Z))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the negation of == in every case, nulls included.
        /// </summary>
        public static bool operator !=(CartesianPoint p1, CartesianPoint p2)
        {
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return !ReferenceEquals(p1, p2);
            }
            if (EQ(p1.X, p2.X) && (EQ(p1.Y, p2.Y) && EQ(p1.Z, p2.Z)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Equals tolerates small differences, so no hash built from the coordinates could match
        /// for every pair it calls equal. A constant keeps that rule but puts all points in one
        /// bucket of a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Orders by X, then Y, then Z using exact double comparison, not the tolerance, so two
        /// points that == calls equal can still compare as nonzero here. A null argument sorts
        /// first, and a different runtime type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (GetType() != obj.GetType())
            {
                throw new ArgumentException("別の型とは比較できません。", "obj");
            }
            if (X.CompareTo(((CartesianPoint)obj).X) != 0)
            {
                return X.CompareTo(((CartesianPoint)obj).X);
            }

            if (Y.CompareTo(((CartesianPoint)obj).Y) != 0)
            {
                return Y.CompareTo(((CartesianPoint)obj).Y);
            }

            return Z.CompareTo(((CartesianPoint)obj).Z); 
        }

        public override string ToString()
        {
            // Each coordinate gets four decimals with the current culture's separator, joined by
            // hyphens, so (1, -2, 0) prints as 1.0000--2.0000-0.0000.
            return string.Format("{0:0.0000}", X) + "-" + string.Format("{0:0.0000}", Y) + "-" + string.Format("{0:0.0000}", Z);
        }

        public static double GetRoundPointValue(double value)
        {
            return Math.Round(value, EQUAL_POINT_PERMIT_DECIMALS, MidpointRounding.AwayFromZero);
        }

        public static CartesianPoint GetRoundPoint(CartesianPoint point)
        {
            // Rounds X and Y only; the two-argument constructor sets Z to 0, whereas
            // GetRoundAwayFromZeroPoint keeps a rounded Z. For example, (1.23456, 2, 5) becomes
            // (1.235, 2, 0).
            return new CartesianPoint(GetRoundPointValue(point.X), GetRoundPointValue(point.Y));
        }

        public CartesianPoint GetRoundPoint()
        {
            return new CartesianPoint(GetRoundPointValue(this.X), GetRoundPointValue(this.Y));
        }

        /// <summary>
        /// The comparison is strictly less-than, so a difference exactly equal to the tolerance is
        /// not equal. IsAlmostEqualTo below uses less-or-equal with a default of 0.0001 instead.
        /// </summary>
        public static bool EQ(double value1, double value2)
        {
            return Math.Abs(value1 - value2) < EQUAL_POINT_PERMIT_RANGE;
        }

        public static bool IdenticalPointValue(double pv1, double pv2)
        {
            return Math.Abs(pv1 - pv2) < EQUAL_POINT_PERMIT_RANGE;
        }

        public static bool EQ(double pv1, double pv2, double limit)
        {
            return Math.Abs(pv1 - pv2) < limit;
        }

        /// <summary>
        /// A call with two arguments binds to the overload above, so this one runs only when a
        /// limit is passed. A limit of 0 falls back to the shared tolerance, and a negative limit
        /// makes every pair unequal.
        /// </summary>
        public static bool IdenticalPointValue(double pv1, double pv2, double limit = 0.0)
        {
            if (limit == 0)
            {
                limit = EQUAL_POINT_PERMIT_RANGE;
            }
            return Math.Abs(pv1 - pv2) < limit;
        }

        public bool Identical(CartesianPoint p)
        {
            return Identical(p.X, p.Y);
        }

        /// <summary>
        /// Compares X and Y only, so points that differ only in Z count as identical. Identical3D
        /// applies the same test to all three axes, as == does.
        /// </summary>
        public bool Identical(double x, double y)
        {
            if (EQ(this.X, x) && EQ(this.Y, y))
            {
                return true;
            }
            return false;
        }

        public bool Identical3D(CartesianPoint p)
        {
            return Identical3D(p.X, p.Y, p.Z);
        }

        public bool Identical3D(double x, double y, double z)
        {
            if (EQ(this.X, x) && (EQ(this.Y, y) && EQ(this.Z, z)))
            {
                return true;
            }
            return false;
        }

        #region ベクトル演算

        /// <summary>
        /// 原点(ゼロベクトル)
        /// </summary>
        public static CartesianPoint Zero
        {
            get
            {
                // Each call returns a new instance, so a caller that mutates the result cannot
                // alter later Zero values.
                return new CartesianPoint(0.0, 0.0, 0.0);
            }
        }

        /// <summary>
        /// 加算演算子のオーバーロード
        /// </summary>
        public static CartesianPoint operator +(CartesianPoint p1, CartesianPoint p2)
        {
            // There are no null checks, so a null operand throws NullReferenceException when its
            // coordinates are read.
            return new CartesianPoint(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
        }

        /// <summary>
        /// 減算演算子のオーバーロード
        /// </summary>
        public static CartesianPoint operator -(CartesianPoint p1, CartesianPoint p2)
        {
            return new CartesianPoint(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        /// <summary>
        /// 逆向きのベクトルを返す
        /// </summary>
        public CartesianPoint Negate()
        {
            return new CartesianPoint(-this.X, -this.Y, -this.Z);
        }

        /// <summary>
        /// スカラー倍したベクトルを返す
        /// </summary>
        /// <param name="a">倍率</param>
        /// <param name="vector">ベクトル</param>
        public static CartesianPoint Multiply(double a, CartesianPoint vector)
        {
            return new CartesianPoint(a * vector.X, a * vector.Y, a * vector.Z);
        }

        /// <summary>
        /// スカラー積(内積)を算出
        /// </summary>
        public static double CalcScalarProduct(CartesianPoint vector1, CartesianPoint vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
        }

        /// <summary>
        /// ベクトル積(外積)を算出
        /// </summary>
        public static CartesianPoint CalcVectorProduct(CartesianPoint vector1, CartesianPoint vector2)
        {
            // Right-handed cross product; for example, (1, 0, 0) × (0, 1, 0) gives (0, 0, 1).
            return new CartesianPoint(
                vector1.Y * vector2.Z - vector1.Z * vector2.Y,
                vector1.Z * vector2.X - vector1.X * vector2.Z,
                vector1.X * vector2.Y - vector1.Y * vector2.X);
        }

        /// <summary>
        /// 原点からの距離(ベクトルの長さ)を算出
        /// </summary>
        public static double GetDistanceByZero(CartesianPoint vector)
        {
            return Math.Sqrt(CalcScalarProduct(vector, vector));
        }

        /// <summary>
        /// 単位ベクトルを返す
        /// 長さが0のときはゼロベクトルを返す
        /// </summary>
        public static CartesianPoint GetUnitVector(CartesianPoint vector)
        {
            var length = GetDistanceByZero(vector);
            // Only an exact zero length takes the zero-vector path. Otherwise each component is
            // scaled by 1/length, so (3, 4, 0) with length 5 becomes (0.6, 0.8, 0).
            if (length == 0.0)
            {
                return Zero;
            }
            return Multiply(1 / length, vector);
        }

        #endregion

        #region 誤差判定・丸め

        /// <summary>
        /// 2つの値が許容誤差内で等しいか
        /// </summary>
        /// <param name="value1">値1</param>
        /// <param name="value2">値2</param>
        /// <param name="tolerance">許容誤差</param>
        public static bool IsAlmostEqualTo(double value1, double value2, double tolerance = 0.0001)
        {
            return Math.Abs(value1 - value2) <= tolerance;
        }

        /// <summary>
        /// 許容誤差内で同じ座標か(XYZ)
        /// </summary>
        public bool IsAlmostEqual(CartesianPoint point, double tolerance = 0.0001)
        {
            return IsAlmostEqualTo(this.X, point.X, tolerance)
                && IsAlmostEqualTo(this.Y, point.Y, tolerance)
                && IsAlmostEqualTo(this.Z, point.Z, tolerance);
        }

        /// <summary>
        /// 許容誤差内で同じ座標か(XYのみ)
        /// </summary>
        public bool IsAlmostEqualToXY(CartesianPoint point, double tolerance)
        {
            return IsAlmostEqualTo(this.X, point.X, tolerance)
                && IsAlmostEqualTo(this.Y, point.Y, tolerance);
        }

        /// <summary>
        /// 四捨五入(0から遠い方へ丸める)
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="decimals">小数点以下の桁数</param>
        public static double RoundAwayFromZero(double value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 座標の許容桁数で四捨五入した点を返す(XYZ)
        /// </summary>
        public static CartesianPoint GetRoundAwayFromZeroPoint(CartesianPoint point)
        {
            return new CartesianPoint(
                RoundAwayFromZero(point.X, EQUAL_POINT_PERMIT_DECIMALS),
                RoundAwayFromZero(point.Y, EQUAL_POINT_PERMIT_DECIMALS),
                RoundAwayFromZero(point.Z, EQUAL_POINT_PERMIT_DECIMALS));
        }

        #endregion
    }
}
