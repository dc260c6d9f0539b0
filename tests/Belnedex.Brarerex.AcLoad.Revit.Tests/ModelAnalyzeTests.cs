using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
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
    }
}
