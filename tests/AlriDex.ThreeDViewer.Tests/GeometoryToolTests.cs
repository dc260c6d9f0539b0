using System.Collections.Generic;
using System.Linq;
using AlriDex.Geometory;
using Geometory;
using Xunit;

namespace AlriDex.ThreeDViewer.Tests
{
    /// <summary>3D ビューアの幾何ツール (PolygonTool, BasicTool, ThreeDimentionalTool)</summary>
    public class GeometoryToolTests
    {
        private static List<CartesianPoint> Square(double x, double y, double size)
        {
            return new List<CartesianPoint>
            {
                new CartesianPoint(x, y, 0), new CartesianPoint(x + size, y, 0),
                new CartesianPoint(x + size, y + size, 0), new CartesianPoint(x, y + size, 0),
            };
        }

        private static double Area(List<List<CartesianPoint>> regions)
        {
            return regions.Sum(points => new PolyLoop { CartesianPoints = points }.Area);
        }

        [Fact]
        public void 重なる正方形の積_差_和の面積()
        {
            var a = Square(0, 0, 2);
            var b = Square(1, 1, 2);

            Assert.Equal(1.0, Area(PolygonTool.PolygonAnd(a, b)), 6);
            Assert.Equal(3.0, Area(PolygonTool.RegionMinus(Square(0, 0, 2), Square(1, 1, 2))), 6);
            Assert.Equal(7.0, Area(PolygonTool.PolygonOr(Square(0, 0, 2), Square(1, 1, 2))), 6);
        }

        [Fact]
        public void 内側の正方形を引くと穴のある領域が残る()
        {
            var regions = PolygonTool.RegionMinus(Square(0, 0, 4), Square(1, 1, 1));

            Assert.Single(regions);
            Assert.Equal(15.0, Area(regions), 6);
        }

        [Theory]
        [InlineData(1.0, 1.0, true, true)]      // 内部
        [InlineData(2.0, 1.0, true, false)]     // 辺上
        [InlineData(0.0, 1.0, true, false)]     // 閉じる辺 (最後の点→最初の点) 上
        [InlineData(3.0, 1.0, false, false)]    // 外部
        [InlineData(-0.5, 1.0, false, false)]   // 閉じる辺の外側
        public void 点と多角形の内外(double x, double y, bool inOrOn, bool strictlyIn)
        {
            var square = Square(0, 0, 2);

            Assert.Equal(inOrOn, PolygonTool.IsPointInPolygon(square, x, y));
            Assert.Equal(strictlyIn, PolygonTool.TruePointInPolygon(square, x, y));
        }

        [Theory]
        [InlineData(5.0, 0.0, true)]
        [InlineData(5.0, 3.0, false)]           // 線から離れた点
        [InlineData(11.0, 0.0, false)]          // 延長線上で線分の外
        [InlineData(10.00005, 0.0, true)]       // 端点から 0.1mm 以内
        public void 点が線分上にあるか(double x, double y, bool expected)
        {
            Assert.Equal(expected, BasicTool.PointOnLine(new CartesianPoint(x, y, 0), new CartesianPoint(0, 0, 0), new CartesianPoint(10, 0, 0)));
        }

        [Fact]
        public void 交わる線分の交点と平行な線分()
        {
            var intersect = new CartesianPoint();
            Assert.True(BasicTool.GetLineIntersectPoint(new CartesianPoint(0, 0, 0), new CartesianPoint(2, 2, 0), new CartesianPoint(0, 2, 0), new CartesianPoint(2, 0, 0), intersect));
            Assert.Equal(1.0, intersect.X, 6);
            Assert.Equal(1.0, intersect.Y, 6);

            Assert.True(BasicTool.IsParallel(new CartesianPoint(0, 0, 0), new CartesianPoint(2, 0, 0), new CartesianPoint(0, 1, 0), new CartesianPoint(3, 1, 0)));
            Assert.False(BasicTool.GetLineIntersectPoint(new CartesianPoint(0, 0, 0), new CartesianPoint(2, 0, 0), new CartesianPoint(0, 1, 0), new CartesianPoint(3, 1, 0), new CartesianPoint()));
        }

        [Fact]
        public void 長い線分に含まれる線分は接触している()
        {
            Assert.True(BasicTool.LineContactLine(new CartesianPoint(1, 0, 0), new CartesianPoint(2, 0, 0), new CartesianPoint(0, 0, 0), new CartesianPoint(3, 0, 0)));
            Assert.False(BasicTool.LineContactLine(new CartesianPoint(1, 0, 0), new CartesianPoint(2, 0, 0), new CartesianPoint(3, 0, 0), new CartesianPoint(4, 0, 0)));
        }

        [Fact]
        public void 三点の法線と一直線上の三点()
        {
            CartesianPoint normal = ThreeDimentionalTool.createNominalFrom3Points(new CartesianPoint(0, 0, 0), new CartesianPoint(2, 0, 0), new CartesianPoint(0, 3, 0));
            Assert.Equal(0.0, normal.X, 6);
            Assert.Equal(0.0, normal.Y, 6);
            Assert.Equal(1.0, normal.Z, 6);

            Assert.Null(ThreeDimentionalTool.createNominalFrom3Points(new CartesianPoint(0, 0, 0), new CartesianPoint(1, 1, 1), new CartesianPoint(2, 2, 2)));
        }
    }
}
