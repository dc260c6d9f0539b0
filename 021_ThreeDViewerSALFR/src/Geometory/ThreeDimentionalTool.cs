/*
 * Computes the unit normal of the plane through three points, as the cross product of p1→p2 and
 * p1→p3 divided by its length. Collinear or repeated points give a zero-length product, and the
 * method then returns null instead of dividing.
 */
using System;
using AlriDex.Geometory;

namespace Geometory
{
    public class ThreeDimentionalTool
    {
        public static CartesianPoint createNominalFrom3Points(CartesianPoint p1, CartesianPoint p2, CartesianPoint p3)
        {
            /* Menについての通常ベクトルをゲットする処理
             AB_ベクトルおよびAC_ベクトルを得る  */
            CartesianPoint ab = new CartesianPoint(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
            CartesianPoint ac = new CartesianPoint(p3.X - p1.X, p3.Y - p1.Y, p3.Z - p1.Z);
            CartesianPoint nv = new CartesianPoint();

            // Swapping p2 and p3 flips the normal. For example, (0,0,0), (1,0,0), (0,1,0) give
            // (0,0,1).
            nv.X = (ab.Y) * (ac.Z) - (ab.Z) * (ac.Y);
            nv.Y = (ab.Z) * (ac.X) - (ab.X) * (ac.Z);
            nv.Z = (ab.X) * (ac.Y) - (ab.Y) * (ac.X);

            double size = Math.Sqrt(nv.X * nv.X + nv.Y * nv.Y + nv.Z * nv.Z);
            if (size == 0) return null;

            return new CartesianPoint(
                Convert.ToDouble(nv.X / size),
                Convert.ToDouble(nv.Y / size),
                Convert.ToDouble(nv.Z / size)
                );
        }
    }
}
