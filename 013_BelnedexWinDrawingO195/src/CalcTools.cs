using System.Collections.Generic;
using Teigha.Geometry;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// 3 次元の計算
    /// </summary>
    public static class CalcTools
    {
        /// <summary>
        /// 線分と矩形の交点を取得する
        /// </summary>
        /// <param name="lowerLeft">矩形の左下</param>
        /// <param name="lowerRight">矩形の右下</param>
        /// <param name="upperRight">矩形の右上</param>
        /// <param name="upperLeft">矩形の左上</param>
        /// <param name="start">線分の始点</param>
        /// <param name="end">線分の終点</param>
        /// <returns>交点 (交わらない、または線分が矩形の面に平行なら空)</returns>
        public static List<Point3d> GetRectangleIntersectPoint(Point3d lowerLeft, Point3d lowerRight, Point3d upperRight, Point3d upperLeft, Point3d start, Point3d end)
        {
            List<Point3d> result = new List<Point3d>();
            Vector3d u = lowerRight - lowerLeft;
            Vector3d v = upperLeft - lowerLeft;
            Vector3d normal = u.CrossProduct(v);
            Vector3d line = end - start;

            double denominator = normal.DotProduct(line);
            if (denominator == 0.0)
            {
                return result;
            }

            // 線分上の位置 (0 が始点、1 が終点)
            double t = normal.DotProduct(lowerLeft - start) / denominator;
            if (t < 0.0 || 1.0 < t)
            {
                return result;
            }

            // 矩形の内側か (左下から右下・左上の向きの割合)
            Point3d point = start + line * t;
            double s = (point - lowerLeft).DotProduct(u) / u.DotProduct(u);
            double r = (point - lowerLeft).DotProduct(v) / v.DotProduct(v);
            if (0.0 <= s && s <= 1.0 && 0.0 <= r && r <= 1.0)
            {
                result.Add(point);
            }
            return result;
        }
    }
}
