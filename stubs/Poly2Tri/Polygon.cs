// 代替 (stand-in): Poly2Tri の多角形と点 (Polygon / PolygonPoint / TriangulationPoint / DelaunayTriangle)。
// 呼び出されているメンバーのみ。点と三角形は与えられた値を保持するだけ。
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>三角形分割の点。</summary>
    public class TriangulationPoint
    {
        public TriangulationPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    /// <summary>多角形の頂点。</summary>
    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y)
            : base(x, y)
        {
        }
    }

    /// <summary>三角形分割で得られた三角形 (頂点は反時計回り)。</summary>
    public class DelaunayTriangle
    {
        public DelaunayTriangle(TriangulationPoint p1, TriangulationPoint p2, TriangulationPoint p3)
        {
            Points = new[] { p1, p2, p3 };
        }

        /// <summary>3 つの頂点。</summary>
        public TriangulationPoint[] Points { get; }
    }

    /// <summary>三角形分割する多角形 (穴なし)。</summary>
    public class Polygon
    {
        private readonly List<PolygonPoint> _points;
        private readonly List<DelaunayTriangle> _triangles = new List<DelaunayTriangle>();

        /// <summary>コンストラクタ。</summary>
        /// <param name="points">頂点 (閉じる点は重ねない)。</param>
        public Polygon(IList<PolygonPoint> points)
        {
            _points = new List<PolygonPoint>(points);
        }

        /// <summary>頂点。</summary>
        public IList<PolygonPoint> Points
        {
            get { return _points; }
        }

        /// <summary>三角形分割の結果。P2T.Triangulate で設定される。</summary>
        public IList<DelaunayTriangle> Triangles
        {
            get { return _triangles; }
        }
    }
}
