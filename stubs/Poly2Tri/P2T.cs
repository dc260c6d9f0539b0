// 代替 (stand-in): Poly2Tri の三角形分割の入口 (P2T)。
// Poly2Tri 本体は制約付きドロネー三角形分割を行うが、この代替は単純多角形 (穴なし、自己交差なし) を耳切り法で分割する。
// 分割できない多角形 (頂点が 3 未満、面積が 0、自己交差) では、Poly2Tri 本体と同じく例外を送出する。
using System;
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>三角形分割。</summary>
    public static class P2T
    {
        /// <summary>多角形を三角形に分割し、結果を Polygon.Triangles に設定する。</summary>
        public static void Triangulate(Polygon polygon)
        {
            var points = new List<TriangulationPoint>(polygon.Points);
            if (points.Count > 1 && IsSame(points[0], points[points.Count - 1]))
            {
                points.RemoveAt(points.Count - 1);
            }
            if (points.Count < 3)
            {
                throw new ArgumentException("三角形に分割するには 3 点以上が必要。");
            }

            // 大きさに応じた許容誤差 (外積の値、長さの 2 乗の次元)
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in points)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
            double size = Math.Max(maxX - minX, maxY - minY);
            double tolerance = size * size * 1e-12;

            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                var q = points[(i + 1) % points.Count];
                area += p.X * q.Y - q.X * p.Y;
            }
            if (Math.Abs(area) <= tolerance)
            {
                throw new ArgumentException("面積の無い多角形は三角形に分割できない。");
            }
            if (area < 0)
            {
                // 反時計回りにそろえる
                points.Reverse();
            }

            var triangles = new List<DelaunayTriangle>();
            while (points.Count > 3)
            {
                bool clipped = false;
                for (int i = 0; i < points.Count; i++)
                {
                    var a = points[(i + points.Count - 1) % points.Count];
                    var b = points[i];
                    var c = points[(i + 1) % points.Count];
                    double cross = Cross(a, b, c);
                    if (Math.Abs(cross) <= tolerance)
                    {
                        // 一直線上の頂点は三角形を作らずに除く
                        points.RemoveAt(i);
                        clipped = true;
                        break;
                    }
                    if (cross < 0 || ContainsOtherPoint(points, a, b, c, tolerance))
                    {
                        continue;
                    }
                    triangles.Add(new DelaunayTriangle(a, b, c));
                    points.RemoveAt(i);
                    clipped = true;
                    break;
                }
                if (!clipped)
                {
                    throw new InvalidOperationException("自己交差している多角形は三角形に分割できない。");
                }
            }
            if (Cross(points[0], points[1], points[2]) > tolerance)
            {
                triangles.Add(new DelaunayTriangle(points[0], points[1], points[2]));
            }

            polygon.Triangles.Clear();
            foreach (var triangle in triangles)
            {
                polygon.Triangles.Add(triangle);
            }
        }

        /// <summary>ab と bc の外積 (左に曲がると正)。</summary>
        private static double Cross(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            return (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
        }

        /// <summary>三角形 abc の内側 (辺上を含む) に、a・b・c 以外の頂点があるかどうか。</summary>
        private static bool ContainsOtherPoint(List<TriangulationPoint> points, TriangulationPoint a, TriangulationPoint b, TriangulationPoint c, double tolerance)
        {
            foreach (var p in points)
            {
                if (IsSame(p, a) || IsSame(p, b) || IsSame(p, c))
                {
                    continue;
                }
                if (Cross(a, b, p) >= -tolerance && Cross(b, c, p) >= -tolerance && Cross(c, a, p) >= -tolerance)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSame(TriangulationPoint p, TriangulationPoint q)
        {
            return p.X == q.X && p.Y == q.Y;
        }
    }
}
