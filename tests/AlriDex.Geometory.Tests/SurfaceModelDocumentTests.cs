using System.Linq;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Xunit;

namespace AlriDex.Geometory.Tests
{
    /// <summary>
    /// サーフェスモデルの JSON 保存・読込と、読込後の採番
    /// </summary>
    public class SurfaceModelDocumentTests
    {
        [Fact]
        public void JsonRoundTrip_ThenNewIdsFollowLoadedOnes()
        {
            var doc = new Document { ProjectName = "事務所" };
            doc.BuildingStoreys.Add(new BuildingStorey { Id = "bldg-stry-1", Name = "1F" });
            doc.Spaces.Add(new Space { Id = "sp-2", BuildingStoreyIdRef = "bldg-stry-1" });
            doc.AllSurfaces.Add(new Surface
            {
                Id = "su-5",
                Name = "外壁",
                ComponentType = ComponentTypes.ExteriorWall,
                NormalVector = new CartesianPoint(0, -1, 0),
                PolyLoop = PolyLoopTests.Loop(0, 0, 0, 4, 0, 0, 4, 0, 3, 0, 0, 3),
            });

            var loaded = EntityBase.DeserializeJsonString<Document>(EntityBase.SerializeJson(doc));
            loaded.ResetId();
            var wall = loaded.AllSurfaces.Single();
            var piece = new Surface(wall, loaded, PolyLoopTests.Loop(0, 0, 0, 2, 0, 0, 2, 0, 3, 0, 0, 3));

            Assert.Equal("事務所", loaded.ProjectName);
            Assert.Equal(doc.AllSurfaces.Single().Uid, wall.Uid);
            Assert.Equal(ComponentTypes.ExteriorWall, wall.ComponentType);
            Assert.Equal(12.0, wall.Area, 6);
            Assert.Equal("su-6", piece.Id);
            Assert.Equal(3, loaded.GetNextId(Document.IdGenerateKey.Space));
            Assert.Equal(2, loaded.GetNextId(Document.IdGenerateKey.BuildingStorey));
        }

        [Theory]
        [InlineData(0, 4, 4, 4, DirectionTypes.N)]
        [InlineData(0, 0, 0, 4, DirectionTypes.W)]
        public void InteriorWall_FacesOutOfTheSpaceOnTheEdgeItLiesOn(double x1, double y1, double x2, double y2, DirectionTypes expected)
        {
            // 4 × 4 の反時計回りの空間の辺に立つ間仕切壁 (Revit の方位角は東)
            var space = new Space { Id = "sp-1", Pelimeter = PolyLoopTests.Loop(0, 0, 0, 4, 0, 0, 4, 4, 0, 0, 4, 0) };
            var wall = new Surface
            {
                ComponentType = ComponentTypes.InteriorWall,
                Tilt = 90,
                Azimuth = 90,
                NormalVector = new CartesianPoint(y2 - y1, x1 - x2, 0),
                PolyLoop = PolyLoopTests.Loop(x1, y1, 0, x2, y2, 0, x2, y2, 3, x1, y1, 3),
            };

            Assert.Equal(expected, Document.GetSurfaceDirection(new Document(), space, wall));
        }
    }
}
