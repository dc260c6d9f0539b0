using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>室内機の配置: スペースの長辺に沿って台数分の位置を等間隔に並べる</summary>
    public class RoomAppliancePositionTests
    {
        [Fact]
        public void OneRowInASpaceLongAlongY_RunsAlongYInsideTheSpace()
        {
            // 長辺が Y 方向の 4 × 10 のスペースに 3 台 (一段で配置する)
            var corners = new[] { new XYZ(0, 0, 0), new XYZ(4, 0, 0), new XYZ(4, 10, 0), new XYZ(0, 10, 0) };
            var space = new Space();
            space.BoundarySegments.Add(corners.Select((point, i) => new BoundarySegment(Line.CreateBound(point, corners[(i + 1) % corners.Length]))).ToList());

            var points = new RoomAppliancePosition(space, 3).PositionCollection.ToList();

            Assert.Equal(new[] { 2.5m, 5m, 7.5m }, points.Select(point => point.Y));
            Assert.All(points, point => Assert.Equal(2m, point.X));
        }
    }
}
