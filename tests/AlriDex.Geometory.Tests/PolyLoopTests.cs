using System.Linq;
using AlriDex.Geometory;
using Xunit;

namespace AlriDex.Geometory.Tests
{
    /// <summary>
    /// 面積・内外判定・平面カット(扉の開口がある壁 4m×3m、開口 x=1～2, 高さ 2m)
    /// </summary>
    public class PolyLoopTests
    {
        internal static PolyLoop Loop(params double[] v)
        {
            var loop = new PolyLoop();
            for (int i = 0; i < v.Length; i += 3)
            {
                loop.Add(new CartesianPoint(v[i], v[i + 1], v[i + 2]));
            }
            return loop;
        }

        /// <summary>XZ 平面上の壁(下辺に扉の切り欠き)</summary>
        private static PolyLoop WallWithDoor()
        {
            return Loop(0, 0, 0, 1, 0, 0, 1, 0, 2, 2, 0, 2, 2, 0, 0, 4, 0, 0, 4, 0, 3, 0, 0, 3);
        }

        [Fact]
        public void Area_ExcludesTheOpening()
        {
            Assert.Equal(10.0, WallWithDoor().Area, 6);
        }

        [Theory]
        [InlineData(0.5, 1.0, true)]
        [InlineData(3.0, 2.5, true)]
        [InlineData(1.5, 1.0, false)]   // 開口の中
        [InlineData(-1.0, 1.0, false)]  // 左外側(閉じ辺を数えないと内側になる)
        public void IsInsidePoint_OnPlanOfWall(double x, double y, bool expected)
        {
            var plan = Loop(0, 0, 0, 1, 0, 0, 1, 2, 0, 2, 2, 0, 2, 0, 0, 4, 0, 0, 4, 3, 0, 0, 3, 0);
            Assert.Equal(expected, GeomUtil2D.IsInsidePoint(plan, new CartesianPoint(x, y, 0)));
        }

        [Fact]
        public void IsCCW_ClockwiseClosedRectangle()
        {
            // 時計回り、始点を終点に重ねた 10m×1m の長方形
            Assert.False(GeomUtil3D.IsCCW(Loop(100, 0, 0, 90, 0, 0, 90, 1, 0, 100, 1, 0, 100, 0, 0).CartesianPoints));
        }

        [Fact]
        public void CutPolygonPlane_HorizontalPlaneThroughOpening()
        {
            var cutter = new CutPolygonPlane();

            Assert.True(cutter.Execute(WallWithDoor(), Loop(0, 10, 1, 10, 10, 1, 10, 0, 1)));

            Assert.Equal(new[] { 7.0 }, cutter.OverShapes.Select(s => System.Math.Round(s.Area, 6)));
            Assert.Equal(new[] { 1.0, 2.0 }, cutter.InnerShapes.Select(s => System.Math.Round(s.Area, 6)).OrderBy(a => a));
        }

        [Fact]
        public void CutPolygonPlane_EdgeOnPlaneAtStartAndEndOfLoop()
        {
            // L 字の壁: 最後の頂点から最初の頂点への辺が切断面 (z=0) 上
            var cutter = new CutPolygonPlane();

            Assert.True(cutter.Execute(Loop(1, 0, 0, 1, 0, -1, 3, 0, -1, 3, 0, 1, 0, 0, 1, 0, 0, 0), Loop(0, 10, 0, 10, 10, 0, 10, 0, 0)));

            Assert.Equal(4, cutter.OverShapes.Single().Count);
            Assert.Equal(4, cutter.InnerShapes.Single().Count);
        }
    }
}
