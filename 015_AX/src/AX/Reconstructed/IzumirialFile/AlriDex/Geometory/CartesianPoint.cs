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
            this.X = (double) x;
            this.Y = (double) y;
            this.Z = (double) z;
        }

        public CartesianPoint(CartesianPoint point)
        {
            this.X = point.X;
            this.Y = point.Y;
            this.Z = point.Z;
        }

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

        public static bool operator ==(CartesianPoint p1, CartesianPoint p2)
        {
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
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

        public static bool operator !=(CartesianPoint p1, CartesianPoint p2)
        {
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return true;
            }
            if (EQ(p1.X, p2.X) && (EQ(p1.Y, p2.Y) && EQ(p1.Z, p2.Z)))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return (((this.X.ToString() + "@") + this.Y.ToString()) + "@" + this.Z.ToString()).GetHashCode();
        }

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
            return string.Format("{0:0.0000}", X) + "-" + string.Format("{0:0.0000}", Y) + "-" + string.Format("{0:0.0000}", Z);
        }

        public static double GetRoundPointValue(double value)
        {
            return Math.Round(value, EQUAL_POINT_PERMIT_DECIMALS, MidpointRounding.AwayFromZero);
        }

        public static CartesianPoint GetRoundPoint(CartesianPoint point)
        {
            return new CartesianPoint(GetRoundPointValue(point.X), GetRoundPointValue(point.Y));
        }

        public CartesianPoint GetRoundPoint()
        {
            return new CartesianPoint(GetRoundPointValue(this.X), GetRoundPointValue(this.Y));
        }

        public static bool EQ(double value1, double value2)
        {
            return (double)Math.Abs(value1 - value2) < EQUAL_POINT_PERMIT_RANGE;
        }

        public static bool IdenticalPointValue(double pv1, double pv2)
        {
            return Math.Abs(pv1 - pv2) < EQUAL_POINT_PERMIT_RANGE;
        }

        public static bool EQ(double pv1, double pv2, double limit)
        {
            return (double)Math.Abs(pv1 - pv2) < limit;
        }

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
            return Identical((double)p.X, (double)p.Y);
        }

        public bool Identical(double x, double y)
        {
            if (EQ((double)this.X, x) && EQ((double)this.Y, y))
            {
                return true;
            }
            return false;
        }

        public bool Identical3D(CartesianPoint p)
        {
            return Identical3D((double)p.X, (double)p.Y, (double)p.Z);
        }

        public bool Identical3D(double x, double y, double z)
        {
            if (EQ((double)this.X, x) && (EQ((double)this.Y, y) && EQ((double)this.Z, z)))
            {
                return true;
            }
            return false;
        }
    }
}
