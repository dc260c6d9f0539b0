using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.ViewModel;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Xunit;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    /// <summary>
    /// モデル解析の補正 (サーフェスモデルのドキュメントに対する処理)
    /// </summary>
    public class ModelAnalyzeTests
    {
        public ModelAnalyzeTests()
        {
            // 補正処理は例外マネージャーがある時だけ実行される (アドインの起動時に作られる)
            ExceptionManager.CurrentExceptionManager = new ExceptionManager("ModelAnalyzeTests");
        }

        /// <summary>
        /// Revit の解析モデルの面 (gbXML の面の種類) とその構造体 (ファミリタイプ) を持つサーフェスモデル: 外壁・土間床・屋根・空間の間の内壁
        /// </summary>
        private static Document surfaceModel()
        {
            var document = new Document();
            addSurface(document, "su-1", "ExteriorWall", "外壁A", "", 0, 0, 0, 4, 0, 0, 4, 0, 3.5);
            addSurface(document, "su-2", "UndergroundSlab", "土間床A", "", 0, 0, 0, 0, 4, 0, 4, 4, 0);
            addSurface(document, "su-3", "Roof", "屋根A", "", 0, 0, 7, 4, 0, 7, 4, 4, 7);
            addSurface(document, "su-4", "InteriorWall", "内壁A", "sp-2", 0, 4, 0, 4, 4, 0, 4, 4, 3.5);
            return document;
        }

        private static void addSurface(Document document, string id, string cadType, string familyTypeName, string otherSpaceId, params double[] points)
        {
            var construction = new Construction { Id = "cons-" + id, Name = familyTypeName };
            construction.OrgElemIds.Add(new ElementGuid("", familyTypeName));
            construction.GenerateGuid();
            document.Constructions.Add(construction);

            var surface = new Surface { Id = id, CadSurfaceTypeString = cadType, SpaceIdRef1 = "sp-1", SpaceIdRef2 = otherSpaceId, ConstructionIdRef = construction.Id, PolyLoop = new PolyLoop() };
            for (int i = 0; i < points.Length; i += 3)
            {
                surface.PolyLoop.Add(new CartesianPoint(points[i], points[i + 1], points[i + 2]));
            }
            document.AllSurfaces.Add(surface);
        }

        [Fact]
        public void StoreyHeightIsTheDistanceToTheNextStoreyAndTheHighestIsTop()
        {
            var document = new Document();
            document.BuildingStoreys.Add(new BuildingStorey { Id = "bldg-stry-2", Level = 7.5 });
            document.BuildingStoreys.Add(new BuildingStorey { Id = "bldg-stry-0", Level = 0 });
            document.BuildingStoreys.Add(new BuildingStorey { Id = "bldg-stry-1", Level = 3.5 });

            new SetBuildingStoreyHeight().Exec(document);

            var storeys = document.BuildingStoreys.OrderBy(st => st.Level).ToList();
            Assert.Equal(new[] { 3.5, 4.0 }, storeys.Take(2).Select(st => st.FloorHeight));
            Assert.Equal(new[] { "bldg-stry-1", "bldg-stry-2" }, storeys.Take(2).Select(st => st.UpperBuildingStoreyId));
            Assert.Equal(new[] { false, false, true }, storeys.Select(st => st.IsTop));
        }

        [Theory]
        [InlineData(false, false, true, false)]
        [InlineData(false, true, true, true)]
        [InlineData(false, true, false, false)]
        [InlineData(true, false, false, true)]
        public void InnerWallIsRemovedWhenIgnoredOrBetweenAirConditionedRooms(bool ignoreInner, bool ignoreBothSideACed, bool neighbourIsAirConditioned, bool removed)
        {
            var document = new Document { IgnoreInner = ignoreInner, IgnoreBothSideACed = ignoreBothSideACed };
            var partition = new Surface { Id = "su-1", ComponentType = ComponentTypes.Partition, SpaceIdRef1 = "sp-1", SpaceIdRef2 = "sp-2" };
            document.AllSurfaces.Add(partition);
            document.Spaces.Add(new Space { Id = "sp-1", ACConditionString = Space.ROOM_AC_CONDITION_HEATEDANDCOOLED, SurfaceIds = new List<string> { "su-1" }, LowerSurfaceIds = new List<string> { "su-1" } });
            document.Spaces.Add(new Space
            {
                Id = "sp-2",
                ACConditionString = neighbourIsAirConditioned ? Space.ROOM_AC_CONDITION_COOLED : Space.ROOM_AC_CONDITION_UNCONDITIONED,
                SurfaceIds = new List<string> { "su-1" },
            });

            new IgnoreInnerWall().Exec(document);

            Assert.Equal(!removed, document.AllSurfaces.Any(su => su.Id == "su-1"));
            Assert.Equal(!removed, document.Spaces.All(sp => sp.SurfaceIds.Contains("su-1")));
        }

        [Fact]
        public void OnlyTheChoiceOfOptionalCorrectionsIsSaved()
        {
            // InitAnalyzeList の一覧 (画像のパック URI を使う補正は Mono では作れないため、一覧を直接設定する)
            var optional = new InnerWallHeightClipper();
            RootAnalyzer.Corrections = new ObservableCollection<BaseAnalyze> { new SetBuildingStoreyHeight(), optional };
            var options = new List<ModelAnalyzeOption> { ModelAnalyzeOption.SurfaseIDをリセットする };

            RootAnalyzer.SaveAnalyzeSelected(options, null);
            Assert.Equal(new List<ModelAnalyzeOption> { ModelAnalyzeOption.SurfaseIDをリセットする, ModelAnalyzeOption.内壁を天井高で切断する }, options);

            optional.IsSelected = false;
            RootAnalyzer.SaveAnalyzeSelected(options, null);
            Assert.Equal(new List<ModelAnalyzeOption> { ModelAnalyzeOption.SurfaseIDをリセットする }, options);
        }

        [Fact]
        public void WindowAndDoorOfAnExteriorWallKeepTheirStructuresThroughTheAnalysis()
        {
            // Revit の解析モデルと同じ形: 外壁の構造体と、外壁にある窓 (ガラス) とドアのファミリタイプ
            var document = new Document();
            var wallGuid = EntityBase.SerializeJson(new List<ElementGuid> { new ElementGuid("", "外壁A") });
            document.OrgConstructions.Add(new OrgConstruction { Id = "cons-1", Name = "外壁A", ConstructionExId = wallGuid });
            var wall = new Surface { Id = "su-1", CadSurfaceTypeString = "ExteriorWall", SpaceIdRef1 = "sp-1", ConstructionIdRef = "cons-1", ConstructionGuid = wallGuid, PolyLoop = new PolyLoop() };
            foreach (var point in new[] { new CartesianPoint(0, 0, 0), new CartesianPoint(4, 0, 0), new CartesianPoint(4, 0, 3.5) })
            {
                wall.PolyLoop.Add(point);
            }
            foreach (var (id, openingType, typeName, isDoor) in new[] { ("opn-1", Opening.OPENING_TYPES_FIXEDWINDOW, "窓A", false), ("opn-2", Opening.OPENING_TYPES_NONSLIDINGDOOR, "ドアA", true) })
            {
                var windowType = new OrgWindowType { Id = id, Description = typeName, IsDoor = isDoor, ComponentType = ComponentTypes.開口, OrgElemId = new ElementGuid("", typeName) };
                windowType.ConstructionExId = EntityBase.SerializeJson(new List<ElementGuid> { windowType.OrgElemId });
                document.OrgWindowTypes.Add(windowType);
                wall.Openings.Add(new Opening { Id = id, OpeningTypeString = openingType, ComponentType = ComponentTypes.開口, WindowTypeIdRef = id, ConstructionExId = windowType.ConstructionExId, Width = 1, Height = 2 });
            }
            document.AllSurfaces.Add(wall);
            document.BuildingStoreys.Add(new BuildingStorey { Id = "bldg-stry-1", Level = 0 });
            document.Spaces.Add(new Space { Id = "sp-1", BuildingStoreyIdRef = "bldg-stry-1", SurfaceIds = new List<string> { "su-1" } });

            // RootAnalyzer.ExecAnalyze と同じ順に、アドインの補正一覧のうち Mono で動くもの、使用面積、未使用構造体の削除
            // (除くもの: 画像のパック URI を使う 2 つ、WPF の Geometry で空間の周縁を作る SpacePelimeterSegmentsGenerator と
            // その周縁から空間の面を作り直す ResetSurfaceId、Application を読む UserStructureMutcher。AnalyzeArgs も Application を読む)
            foreach (var correction in new BaseAnalyze[]
            {
                new SetNormalVector(), new SetBuildingStoreyHeight(), new RoofCutEndGenerator(), new HorizontalShadeSurfaceByFloorSplitter(), new ConstructionGenerator(),
                new CeilingAndRoofResetSpaceInformation(), new VerticalShadeSurfaceToOuterWallUniter(), new StructureDetailsGenerator(), new InnerWallHeightClipper(),
                new PolyLoopMidPointRemover(), new SmallAreaSurfaceRemover(), new NoUsedSurfaceRemover(), new IgnoreInnerWall(), new IgnoreInnerDoor(),
            })
            {
                correction.Exec(document);
            }
            document.CalculateUsedArea(0);
            document.RemoveUnusedConstruction();

            // ウィザードの構造体一覧: 外壁とガラスとドア
            var items = document.GetStructureDetailItemList(document.Spaces).ToDictionary(st => st.Name, st => st.ComponentType);
            Assert.Equal(new[] { ComponentTypes.Glass, ComponentTypes.Door, ComponentTypes.ExteriorWall }, new[] { "窓A", "ドアA", "外壁A" }.Select(name => items[name]).ToArray());
        }

        [Fact]
        public void AnalysedStructuresAreOfTheKindsTheMappingWindowOffersAndSurfacesGetTheViewerColours()
        {
            var document = surfaceModel();

            new StructureDetailsGenerator().Exec(document);

            // UserStructureMutcher は構造体の区分を、紐付け画面の選択肢で作った紐付けの区分と比べる
            // (UserStructureMutcher はアドインの Application の設定を読む。Application は WPF の Application を継承する
            // UserMapping.App の静的フィールドを持ち、Mono では読み込めないため、区分が合うところまでを調べる)
            var kinds = document.GetStructureDetailItemList().ToDictionary(st => st.Name, st => st.ComponentType);
            Assert.Equal(new[] { ComponentTypes.OuterStructure, ComponentTypes.GroundFloorStructure, ComponentTypes.RoofStructure, ComponentTypes.InnerStructure },
                new[] { "外壁A", "土間床A", "屋根A", "内壁A" }.Select(name => kinds[name]).ToArray());
            Assert.All(kinds.Values, kind => Assert.Contains(kind, new StructureUserMappingViewModel("", "").ComponentTypesList));

            // 3D ビューア (WPF) に渡す色の表を、ビューアと同じく面の部位で引く: 外壁・屋根・内壁それぞれの色
            var colours = (Dictionary<ComponentTypes, System.Drawing.Color>)typeof(SfRUtils).GetField("colorDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var surfaces = new[] { "su-1", "su-3", "su-4" }.Select(id => document.AllSurfaces.Single(su => su.Id == id)).ToList();
            Assert.All(surfaces, su => Assert.True(colours.ContainsKey(su.ComponentType), su.Id));
            Assert.Equal(3, surfaces.Select(su => colours[su.ComponentType]).Distinct().Count());
        }
    }
}
