/*
 * Plane geometry helpers over CartesianPoint that read only X and Y. They cover dot and cross
 * products, projection, direction angles, rotation, segment containment and overlap tests, line
 * intersection, and point-in-polygon and winding tests on a PolyLoop's CartesianPoints list.
 * PointOnLine is the core test: it rotates a segment onto the X axis using GetLineAngle and
 * GetRotationPoint, and LineFillinAfter, LineOverlap, IsSameDirection and LineSegmentOnLineSegment
 * are all built from it. Tolerance checks use CartesianPoint's shared static fields unless a limit
 * is passed.
 */
namespace AlriDex.Geometory
{
    using System;

    public static class GeomUtil2D
    {
        public enum IntersectResults
        {
            Parallel,
            Cross
        }

        public static double InteriroProduct(CartesianPoint v1, CartesianPoint v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y;
        }

        /// <summary>
        /// This is the Z component of the 3D cross product: positive when v2 turns counterclockwise
        /// from v1 in a Y-up frame, negative when clockwise, and 0 when the vectors are parallel.
        /// </summary>
        public static double ExteriorProduct(CartesianPoint v1, CartesianPoint v2)
        {
            return v1.X * v2.Y - v1.Y * v2.X;
        }

        /// <summary>
        /// Returns the foot of the perpendicular from p onto the infinite line through lp1 and lp2:
        /// t = (p − lp1)·d / |d|² with d = lp2 − lp1, giving lp1 + t·d with t not clamped to the
        /// segment. For p (1, 1) and line (0, 0)–(2, 0), t = 2/4 = 0.5, giving (1, 0). Coincident
        /// lp1 and lp2 make the denominator 0, so the result holds NaN rather than throwing.
        /// </summary>
        public static CartesianPoint GetProjectionToLine(CartesianPoint p, CartesianPoint lp1, CartesianPoint lp2)
        {
            double num = InteriroProduct(new CartesianPoint(p.X - lp1.X, p.Y - lp1.Y), new CartesianPoint(lp2.X - lp1.X, lp2.Y - lp1.Y));
            double num2 = (lp1.X - lp2.X) * (lp1.X - lp2.X) + (lp1.Y - lp2.Y) * (lp1.Y - lp2.Y);
            return new CartesianPoint(lp1.X + num / num2 * (lp2.X - lp1.X), lp1.Y + num / num2 * (lp2.Y - lp1.Y));
        }

        /// <summary>
        /// Returns the direction of anglePoint seen from centerPoint, in radians counterclockwise
        /// from +X, within [0, 2π). For example, from the origin (−1, 1) gives 3π/4 and (0, −1)
        /// gives 3π/2; coincident points give 0.
        /// </summary>
        public static double GetLineAngle(CartesianPoint centerPoint, CartesianPoint anglePoint)
        {
            double num = (double)(anglePoint.X - centerPoint.X);
            double num2 = (double)(anglePoint.Y - centerPoint.Y);
            int num3;
            // Turns the offset by quarter turns into the first quadrant, and num3 records how many
            // quarter turns to add back. For x ≥ 0, y < 0 it becomes (−y, x) with 3; for x < 0, y
            // ≥ 0 it becomes (y, −x) with 1; for both negative it becomes (−x, −y) with 2.
            if (num >= 0.0)
            {
                if (num2 >= 0.0) num3 = 0;
                else
                {
                    num3 = 3;
                    double num4 = num;
                    num = -num2;
                    num2 = num4;
                }
            }
            else if (num2 >= 0.0)
            {
                num3 = 1;
                double num5 = num;
                num = num2;
                num2 = -num5;
            }
            else
            {
                num3 = 2;
                num = -num;
                num2 = -num2;
            }
            double num6;
            // Within the first quadrant, the arctangent takes whichever ratio is at most 1, using
            // π/2 − atan(x/y) above the diagonal, which keeps the argument bounded.
            if (num2 > num)
            {
                num6 = ((num2 != 0.0) ? ((Math.PI / 2.0) - Math.Atan(num / num2)) : 0.0);
            }
            else
            {
                num6 = ((num != 0.0) ? Math.Atan(num2 / num) : 0.0);
            }
            return (double)((num6 + (num3 * Math.PI / 2.0)) % (Math.PI * 2.0));
        }

        /// <summary>
        /// Tests whether p lies on the segment lp1–lp2, endpoints included, within limit; a limit
        /// of 0 selects the shared tolerance. For p (1, 1) and segment (0, 0)–(2, 2), the rotation
        /// by −π/4 maps lp2 to about (2.83, 0) and p to about (1.41, 0), so the method returns
        /// true.
        /// </summary>
        public static bool PointOnLine(CartesianPoint p, CartesianPoint lp1, CartesianPoint lp2, double limit = 0.0)
        {
            if (limit == 0)
            {
                limit = CartesianPoint.EQUAL_POINT_PERMIT_RANGE;
            }
            // The endpoint shortcuts use Identical, which compares with the shared tolerance and
            // ignores limit.
            if (p.Identical(lp1))
            {
                return true;
            }
            if (p.Identical(lp2))
            {
                return true;
            }
            // Rotating lp2 and p clockwise about lp1 by the segment's angle lays the segment along
            // +X from lp1. Being on the segment then becomes a Y match plus an X range check from
            // lp1.X to the rotated lp2.X.
            double lineAngle = GetLineAngle(lp1, lp2);
            CartesianPoint point = GetRotationPoint(lp2, lp1, -lineAngle);
            CartesianPoint point2 = GetRotationPoint(p, lp1, -lineAngle);
            if (CartesianPoint.EQ(point2.Y, point.Y, limit))
            {
                if (CartesianPoint.EQ(point2.X, lp1.X, limit) || point2.X > lp1.X)
                {
                    if (CartesianPoint.EQ(point2.X, point.X, limit) || point2.X < point.X)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the child segment shares an endpoint with the main segment and the
        /// child's other endpoint lies on the main segment. With no shared endpoint, it returns
        /// true when mainP2 lies on the child and childP1 lies on the main. The branches form an
        /// else-if chain, so only the first shared endpoint found is tested.
        /// </summary>
        public static bool LineFillinAfter(CartesianPoint mainP1, CartesianPoint mainP2, CartesianPoint childP1, CartesianPoint childP2)
        {
            bool result = false;
            if (mainP1.Identical(childP1))
            {
                if (PointOnLine(childP2, mainP1, mainP2, 0.0))
                {
                    return true;
                }
            }
            else if (mainP2.Identical(childP1))
            {
                if (PointOnLine(childP2, mainP1, mainP2, 0.0))
                {
                    return true;
                }
            }
            else if (mainP1.Identical(childP2))
            {
                if (PointOnLine(childP1, mainP1, mainP2, 0.0))
                {
                    return true;
                }
            }
            else if (mainP2.Identical(childP2))
            {
                if (PointOnLine(childP1, mainP1, mainP2, 0.0))
                {
                    return true;
                }
            }
            else if (PointOnLine(mainP2, childP1, childP2, 0.0))
            {
                if (PointOnLine(childP1, mainP1, mainP2, 0.0))
                {
                    return true;
                }
            }
            return result;
        }

        /// <summary>
        /// With a shared endpoint, the far endpoint of either segment must lie on the other, so (0,
        /// 0)–(1, 0) and (1, 0)–(2, 0) meeting end to end return false. Otherwise it returns true
        /// when one segment lies inside the other, or when one endpoint of each lies on the other,
        /// as with (0, 0)–(2, 0) and (1, 0)–(3, 0).
        /// </summary>
        public static bool LineOverlap(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2)
        {
            bool result = false;
            if (l1p1.Identical(l2p1))
            {
                if (PointOnLine(l1p2, l2p1, l2p2, 0.0) || PointOnLine(l2p2, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (l1p2.Identical(l2p1))
            {
                if (PointOnLine(l1p1, l2p1, l2p2, 0.0) || PointOnLine(l2p2, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (l1p1.Identical(l2p2))
            {
                if (PointOnLine(l1p2, l2p1, l2p2, 0.0) || PointOnLine(l2p1, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (l1p2.Identical(l2p2))
            {
                if (PointOnLine(l1p1, l2p1, l2p2, 0.0) || PointOnLine(l2p1, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (PointOnLine(l1p1, l2p1, l2p2, 0.0))
            {
                if (PointOnLine(l1p2, l2p1, l2p2, 0.0))
                {
                    return true;
                }
                if (PointOnLine(l2p1, l1p1, l1p2, 0.0))
                {
                    return true;
                }
                if (PointOnLine(l2p2, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (PointOnLine(l1p2, l2p1, l2p2, 0.0))
            {
                if (PointOnLine(l2p1, l1p1, l1p2, 0.0))
                {
                    return true;
                }
                if (PointOnLine(l2p2, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (PointOnLine(l2p1, l1p1, l1p2, 0.0) && PointOnLine(l2p2, l1p1, l1p2, 0.0))
            {
                return true;
            }
            return result;
        }

        /// <summary>
        /// Shared starts or shared ends use the same tests as LineOverlap. Unless the starts
        /// coincide, a head-to-tail meeting (l1p2 on l2p1, or l1p1 on l2p2) returns false with no
        /// further test. Without a shared endpoint, the checks are about ordering: l1p1 on l2 with
        /// l1p2 between l1p1 and l2p2, or l1p2 on l2 with l1p1 between l2p1 and l1p2, or l2p1 on l1
        /// with l2p2 between l2p1 and l1p2.
        /// </summary>
        public static bool IsSameDirection(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2)
        {
            bool result = false;
            if (l1p1.Identical(l2p1))
            {
                if (PointOnLine(l1p2, l2p1, l2p2, 0.0) || PointOnLine(l2p2, l1p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            else if (!l1p2.Identical(l2p1) && !l1p1.Identical(l2p2))
            {
                if (l1p2.Identical(l2p2))
                {
                    if (PointOnLine(l1p1, l2p1, l2p2, 0.0) || PointOnLine(l2p1, l1p1, l1p2, 0.0))
                    {
                        return true;
                    }
                }
                else if (PointOnLine(l1p1, l2p1, l2p2, 0.0))
                {
                    if (PointOnLine(l1p2, l1p1, l2p2, 0.0))
                    {
                        return true;
                    }
                }
                else if (PointOnLine(l1p2, l2p1, l2p2, 0.0))
                {
                    if (PointOnLine(l1p1, l2p1, l1p2, 0.0))
                    {
                        return true;
                    }
                }
                else if (PointOnLine(l2p1, l1p1, l1p2, 0.0) && PointOnLine(l2p2, l2p1, l1p2, 0.0))
                {
                    return true;
                }
            }
            return result;
        }

        /// <summary>
        /// Rotates targetPoint counterclockwise about centerPoint by angle radians in a Y-up frame,
        /// and the result's Z is 0. The argument order, target before center, is the reverse of
        /// RotationOnRadian.
        /// </summary>
        public static CartesianPoint GetRotationPoint(CartesianPoint targetPoint, CartesianPoint centerPoint, double angle)
        {
            CartesianPoint result = new CartesianPoint();
            if (angle == 0)
            {
                // An angle of exactly 0 returns targetPoint itself, so a caller that mutates the
                // result also changes the input.
                result = targetPoint;
                return result;
            }
            double num = Math.Cos(-angle);
            double num2 = Math.Sin(-angle);
            CartesianPoint cartesianPoint = new CartesianPoint();
            // Each axis offset smaller than the shared tolerance is set to 0 before rotating.
            if (CartesianPoint.EQ(targetPoint.X, centerPoint.X))
            {
                cartesianPoint.X = (double) 0;
            }
            else
            {
                cartesianPoint.X = targetPoint.X - centerPoint.X;
            }
            if (CartesianPoint.EQ(targetPoint.Y, centerPoint.Y))
            {
                cartesianPoint.Y = (double) 0;
            }
            else
            {
                cartesianPoint.Y = targetPoint.Y - centerPoint.Y;
            }
            result.X = (double)((cartesianPoint.X * num + cartesianPoint.Y * num2) + centerPoint.X);
            result.Y = (double)((-cartesianPoint.X * num2 + cartesianPoint.Y * num) + centerPoint.Y);
            return result;
        }

        /// <summary>
        /// A limitLength of 0 makes PointOnLine use the shared tolerance.
        /// </summary>
        public static bool LineSegmentOnLineSegment(CartesianPoint lp11, CartesianPoint lp12, CartesianPoint lp21, CartesianPoint lp22, double limitLength)
        {
            if (PointOnLine(lp21, lp11, lp12, limitLength) &&
                PointOnLine(lp22, lp11, lp12, limitLength))
            {
                return true;
            }
            return false;
        }

        public static CartesianPoint CreateVector(CartesianPoint a, CartesianPoint b)
        {
            return new CartesianPoint(b.X - a.X, b.Y - a.Y, 0);
        }

        /// <summary>
        /// A zero vector divides 0 by 0 and gives NaN components, whereas
        /// CartesianPoint.GetUnitVector returns Zero in that case.
        /// </summary>
        public static CartesianPoint GetUnitVector(CartesianPoint v)
        {
            double num = Length(v);
            return new CartesianPoint(v.X / num, v.Y / num, 0);
        }

        public static double Length(CartesianPoint lp1)
        {
            return (double)Math.Sqrt((double)(lp1.X * lp1.X + lp1.Y * lp1.Y));
        }

        public static double Length(CartesianPoint lp1, CartesianPoint lp2)
        {
            return Length(CreateVector(lp1, lp2));
        }

        /// <summary>
        /// This is the squared distance, with no square root taken; IntersectLines compares it with
        /// exactly 0 to reject zero-length lines.
        /// </summary>
        public static double Get2UpDistance(CartesianPoint v1, CartesianPoint v2)
        {
            return (v2.X - v1.X) * (v2.X - v1.X) + (v2.Y - v1.Y) * (v2.Y - v1.Y);
        }

        /// <summary>
        /// Intersects the infinite lines AB and CD, not the segments, so Cross is returned even
        /// when the crossing lies beyond either segment. For zero-length or near-parallel inputs it
        /// returns Parallel with result1 left at the origin. For A (0, 0), B (2, 0), C (1, −1) and
        /// D (1, 1), both line parameters are 1 and result1 is (1, 0).
        /// </summary>
        public static IntersectResults IntersectLines(out CartesianPoint result1, CartesianPoint A, CartesianPoint B, CartesianPoint C, CartesianPoint D)
        {
            result1 = new CartesianPoint();
            if (Get2UpDistance(A, B) == 0 || Get2UpDistance(C, D) == 0)
            {
                return IntersectResults.Parallel;
            }

            CartesianPoint[] array = new CartesianPoint[]
            {
                new CartesianPoint(),
                new CartesianPoint()
            };
            CartesianPoint cartesianPoint = CreateVector(A, B);
            CartesianPoint cartesianPoint2 = CreateVector(C, D);
            CartesianPoint unitVector = GetUnitVector(cartesianPoint);
            CartesianPoint unitVector2 = GetUnitVector(cartesianPoint2);
            double num = InteriroProduct(unitVector, unitVector2);
            double num2 = 1 - num * num;
            // num is the cosine between the unit directions, so num2 is the squared sine. The
            // lines count as parallel when num2 is below the shared tolerance, which at 0.001
            // means an angle under about 1.8°.
            if (CartesianPoint.EQ(num2, 0.0))
            {
                return IntersectResults.Parallel;
            }

            // These are the closest-point parameters along each line from A and C. In the plane
            // the two points coincide up to rounding, and their midpoint is returned.
            CartesianPoint v = CreateVector(A, C);
            double num3 = (InteriroProduct(v, unitVector) - num * InteriroProduct(v, unitVector2)) / num2;
            double num4 = (num * InteriroProduct(v, unitVector) - InteriroProduct(v, unitVector2)) / num2;
            array[0].X = A.X + num3 * unitVector.X;
            array[0].Y = A.Y + num3 * unitVector.Y;
            array[1].X = C.X + num4 * unitVector2.X;
            array[1].Y = C.Y + num4 * unitVector2.Y;
            result1 = new CartesianPoint((array[0].X + array[1].X) / 2, (array[0].Y + array[1].Y) / 2);
            return IntersectResults.Cross;
        }

        /// <summary>
        /// Even-odd ray test: it counts edges crossed by a ray from point toward +X, and an odd
        /// count means inside. Because i stops at Count − 2, the modulo never wraps, so no edge
        /// from the last listed point back to the first is counted.
        /// </summary>
        public static bool IsInsidePoint(PolyLoop loop, CartesianPoint point)
        {
            int num = 0;
            for (int i = 0; i < loop.CartesianPoints.Count - 1; i++)
            {
                int num2 = (i + 1) % loop.CartesianPoints.Count;
                // The half-open comparison counts a vertex lying exactly at point.Y for only one
                // of its two edges and skips horizontal edges, so the division below never has a
                // zero denominator.
                if (loop.CartesianPoints[i].Y <= point.Y && loop.CartesianPoints[num2].Y > point.Y || loop.CartesianPoints[i].Y > point.Y && loop.CartesianPoints[num2].Y <= point.Y)
                {
                    double num3 = (point.Y - loop.CartesianPoints[i].Y) / (loop.CartesianPoints[num2].Y - loop.CartesianPoints[i].Y);
                    if (point.X < loop.CartesianPoints[i].X + num3 * (loop.CartesianPoints[num2].X - loop.CartesianPoints[i].X))
                    {
                        num++;
                    }
                }
            }
            return num % 2 == 1;
        }

        /// <summary>
        /// Shoelace sum of cross products over every edge, including the closing one. A positive
        /// total, which is twice the signed area, means counterclockwise order in a Y-up frame. The
        /// square (0, 0), (1, 0), (1, 1), (0, 1) sums to 2 and returns true. A repeated closing
        /// point adds a zero term, and an empty list returns false.
        /// </summary>
        public static bool IsRotationOfLeft(PolyLoop loop)
        {
            double num = 0;
            for (int i = 0; i < loop.CartesianPoints.Count; i++)
            {
                int num2 = (i + 1) % loop.CartesianPoints.Count;
                CartesianPoint cartesianPoint = loop.CartesianPoints[i];
                CartesianPoint cartesianPoint2 = loop.CartesianPoints[num2];
                num += ExteriorProduct(cartesianPoint, cartesianPoint2);
            }
            return num > (double)0;
        }

        public static double GetRadian(double angle)
        {
            return angle * (Math.PI / 180);
        }

        public static CartesianPoint Rotation(CartesianPoint center, CartesianPoint p, double angle)
        {
            return RotationOnRadian(center, p, GetRadian(angle));
        }

        /// <summary>
        /// Rotates p counterclockwise about center by radian; Rotation converts degrees first, so
        /// 90 turns (1, 0) about the origin to about (0, 1). The result's Z is 0.
        /// </summary>
        public static CartesianPoint RotationOnRadian(CartesianPoint center, CartesianPoint p, double radian)
        {
            CartesianPoint v = CreateVector(center, p);
            double x = v.X * Math.Cos(radian) - v.Y * Math.Sin(radian);
            double y = v.X * Math.Sin(radian) + v.Y * Math.Cos(radian);
            return new CartesianPoint(x + center.X, y + center.Y);
        }
    }
}
