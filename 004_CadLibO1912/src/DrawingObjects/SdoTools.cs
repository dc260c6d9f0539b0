namespace Belnedex.DrawingObjects
{

    using System;


    /// <summary>図面座標の計算ツール。</summary>
    public static class SdoTools
    {
        /// <summary>2点間の距離を返す。</summary>
        public static double GetPointDistance(ref SdoPoint point1, ref SdoPoint point2)
        {
            double dx = point2.X - point1.X;
            double dy = point2.Y - point1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>2本の線分の交点を求める。</summary>
        /// <param name="line1Start">線分1の始点。</param>
        /// <param name="line1End">線分1の終点。</param>
        /// <param name="line2Start">線分2の始点。</param>
        /// <param name="line2End">線分2の終点。</param>
        /// <param name="intersectPoint">交点。</param>
        /// <returns>線分同士が交わる場合は True。平行な場合と、延長しないと交わらない場合は False。</returns>
        public static bool GetLineIntersectPoint(ref SdoPoint line1Start, ref SdoPoint line1End, ref SdoPoint line2Start, ref SdoPoint line2End, ref SdoPoint intersectPoint)
        {
            double d1x = line1End.X - line1Start.X;
            double d1y = line1End.Y - line1Start.Y;
            double d2x = line2End.X - line2Start.X;
            double d2y = line2End.Y - line2Start.Y;
            double denominator = d1x * d2y - d1y * d2x;
            if (denominator == 0)
            {
                return false;
            }
            double sx = line2Start.X - line1Start.X;
            double sy = line2Start.Y - line1Start.Y;
            double t = (sx * d2y - sy * d2x) / denominator;
            double u = (sx * d1y - sy * d1x) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
            {
                return false;
            }
            intersectPoint = new SdoPoint(line1Start.X + d1x * t, line1Start.Y + d1y * t);
            return true;
        }
    }

}
