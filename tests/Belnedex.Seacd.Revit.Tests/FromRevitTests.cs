using System.IO;
using System.Linq;
using System.Reflection;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.Revit.Unit.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.ViewModel;
using Belnedex.Seacd.ViewModel;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>SeACD を開く: Revit のレベルとスペースから、新しい SeACD プロジェクトの階と室を作る (最初の起動だけ)</summary>
    public class FromRevitTests
    {
        [Fact]
        public void FirstOpen_ImportsTheLevelsAsFloorsAndTheSpacesAsRoomsOnce()
        {
            // アドインの起動 (SefRApp) と SeACD 本体の起動 (Root.OnStartUp のうちメイン画面を除く) が読むもの
            OptionSettingCollection.Initialize("2021");
            Assert.True(SefrMaster.Load());
            Application.SefrAppConfig = SefrAppConfig.LoadFile("Belnedex.SeacdForRevit.Tests.", 1000, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Env.config"));
            AppConfig.Current = new AppConfig();
            MasterData.Current = EntityBase.DeserializeJsonFile<MasterData>(Path.Combine(Path.GetDirectoryName(typeof(MasterData).Assembly.Location), "MasterData", "MasterData.json"));
            // メイン画面 (WPF) はここでは開けないので、メイン画面が作る ViewModel だけを作る
            MainViewModel.Current = new MainViewModel();

            // SeACD のデータが無い Revit モデル: 二つのレベルと、それぞれに 5 m × 4 m のスペース
            var document = new Autodesk.Revit.DB.Document { PathName = Path.Combine(Path.GetTempPath(), "Model.rvt"), Title = "Model.rvt" };
            var spaces = new[] { "1FL", "2FL" }.Select((levelName, i) =>
            {
                var level = new Level { Name = levelName, Elevation = i * 13, UniqueId = "level-" + i, Document = document };
                var space = new Space { Number = (i + 1) + "01", Level = level, UniqueId = "space-" + i, Document = document };
                var name = new Parameter(new InternalDefinition { Name = "名前", BuiltInParameter = BuiltInParameter.ROOM_NAME }, StorageType.String);
                name.Set("事務室");
                space.Parameters.Insert(name);
                var corners = new[] { new XYZ(0, 0, 0), new XYZ(5, 0, 0), new XYZ(5, 4, 0), new XYZ(0, 4, 0) }
                    .Select(point => new XYZ(ParameterUtilities.ToRevitUnitAsDouble(point.X, UnitTypeKeys.Meters), ParameterUtilities.ToRevitUnitAsDouble(point.Y, UnitTypeKeys.Meters), 0)).ToList();
                space.BoundarySegments.Add(corners.Select((point, j) => new BoundarySegment(Line.CreateBound(point, corners[(j + 1) % corners.Count]))).ToList());
                return space;
            }).ToList();
            Application.RevitDocument = document;

            // 最初の起動 (Application.Initialize): SeACD のデータが無いモデルの起動パラメータで、新しいプロジェクトを開く
            Root.Current = new Root { StartParam = (Root.AppStartParam)typeof(Application).GetMethod("GetStartParam", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null) };
            Assert.True(ProjectFileLogic.TryExecuteFromAppStartType(Root.Current.StartParam.StartType));
            var project = SefrDocument.Current.SeacdDocument;
            Assert.Same(project, MainViewModel.Current.Project);

            // FromRevitLogic.Convert (OpenSeacdExternalEvent のトランザクションの中): 最初の起動はレベルを取り込み、建物概要を設定する
            var transaction = new Transaction(document, "SeACD");
            transaction.Start();
            var levelConverter = new LevelConverter(document, SefrDocument.Current);
            var buildingConverter = new BuildingInfoConverter(document, SefrDocument.Current);
            Assert.True(levelConverter.CanExecute(Root.Current.StartParam.StartType));
            Assert.True(buildingConverter.CanExecute(Root.Current.StartParam.StartType));

            // LevelConverter.Execute が開くレベルの取り込み画面の OK
            new LevelImportViewModel(project, RevitUtilities.GetOrderedLevels(document)).OkCommand.Execute(null);

            // WPF を使わない部分: 建物概要の条件 (BuildingInfoConverter.Execute は前後に画面を開く)、
            // 新しい室 (SpaceConverter.Execute の室の同期はメッセージ表示の WPF の型を使う) とスペースのパラメータ
            var converter = typeof(BuildingInfoConverter).GetMethod("SetToProject", BindingFlags.NonPublic | BindingFlags.Instance);
            converter.Invoke(buildingConverter, new object[] { project, document });
            var createRoom = typeof(SpaceConverter).GetMethod("CreateRoom", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var space in spaces)
            {
                var floor = project.FloorContainer.Items.Single(item => item.Uid == CustomParameterUtilities.GetEntitiyUid(space.Level));
                var newRoom = (Room)createRoom.Invoke(new SpaceConverter(document, SefrDocument.Current), new object[] { project, floor });
                new SpaceParameterDelegater().SetToRoom(project, newRoom, space);
            }
            transaction.Commit();

            Assert.Equal(new[] { "1FL", "2FL" }, project.FloorContainer.Items.Select(floor => floor.Name));
            var indoorCondition = project.BuildingInfo.IndoorConditionMasterContainer.Items.Single(item => !item.IsDirectInput);
            Assert.Same(indoorCondition, project.BuildingInfo.IndoorCondition);
            Assert.Equal(new[] { "101", "201" }, project.RoomContainer.Items.Select(room => room.Number));
            Assert.Equal(project.FloorContainer.Items.Select(floor => floor.Uid), project.RoomContainer.Items.Select(room => room.FloorUid));
            var room = project.RoomContainer.Items.First();
            Assert.Equal("事務室", room.Name);
            Assert.Equal(20m, decimal.Round(room.Area, 2));
            Assert.Equal(indoorCondition.Uid, room.IndoorCondition.Uid);
            Assert.Equal(indoorCondition.Name, room.IndoorCondition.Name);
            Assert.True(room.Lighting.IsDirectInput);
            Assert.True(room.OtherInnerHeat.IsDirectInput);

            // 開く処理の終わり (OpenSeacdExternalEvent は WPF の型を使うので、その終わりに呼ぶものだけを呼ぶ):
            // 以後の連携 (ToRevit・ToSeacd・閉じる) の FromRevitLogic.Convert は、レベルの取り込みと建物概要を繰り返さない
            Root.Current.OnOpened();
            Assert.False(levelConverter.CanExecute(Root.Current.StartParam.StartType));
            Assert.False(buildingConverter.CanExecute(Root.Current.StartParam.StartType));
        }

        [Fact]
        public void SetToRoom_ReadsTheVentilationTypeFromItsDisplayName()
        {
            OptionSettingCollection.Initialize("2021");
            Assert.True(SefrMaster.Load());
            Application.SefrAppConfig = SefrAppConfig.LoadFile("Belnedex.SeacdForRevit.Tests.", 1000, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Env.config"));

            // 換気方式のパラメータに「第1種換気」(SetToSpace が書く表示名) があるスペース
            var document = new Autodesk.Revit.DB.Document { PathName = Path.Combine(Path.GetTempPath(), "Model.rvt"), Title = "Model.rvt" };
            var space = new Space { Number = "101", Level = new Level { Name = "1FL", UniqueId = "level-0", Document = document }, UniqueId = "space-0", Document = document };
            var ventilationType = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(SefrConstants.ParameterKeys.換気方式).ParameterValue.Parameter;
            var parameter = new Parameter(new ExternalDefinition { Name = ventilationType.Name, GUID = (System.Guid)ventilationType.RevitKey }, StorageType.String);
            parameter.Set("第1種換気");
            space.Parameters.Insert(parameter);

            var room = new Room();
            new SpaceParameterDelegater().SetToRoom(new Project(), room, space);

            Assert.Equal(ModelConstants.VentilationTypes._第１種換気_, room.Ventilation.VentilationType);
        }

        [Fact]
        public void ApplianceSync_PassesOverAMultiSystemWhoseOutdoorUnitIsNotChosenYet()
        {
            // 室外機をまだ選んでいないマルチ形の空調系統 (Revit に機器のファミリは無い)
            var project = new Project();
            project.AcContainer.Systems.Add(new AcSystem { Number = "AC-1", IsOutdoorApplianceMultiType = true });

            // FamilyConverter.Execute の機器の同期が集める機器 (Execute は確認画面の WPF の型を使うので、その前の GetList だけを呼ぶ)
            var getList = typeof(ApplianceSynchronizer).GetMethod("GetList", BindingFlags.NonPublic | BindingFlags.Instance);
            var sets = (System.Collections.ICollection)getList.Invoke(new ApplianceSynchronizer(new Autodesk.Revit.DB.Document(), project), null);
            Assert.Empty(sets);
        }

        [Fact]
        public void ApplianceSpecOfAMakerMissingFromTheMasterData_IsNone()
        {
            MasterData.Current = EntityBase.DeserializeJsonFile<MasterData>(Path.Combine(Path.GetDirectoryName(typeof(MasterData).Assembly.Location), "MasterData", "MasterData.json"));

            // マスターデータに無いメーカーの機器ファミリ (同期は仕様の無い機器として扱う)
            Assert.Null(SefrUtilities.GetApplianceSpecFromSymbolKey(new Project(), new ApplianceInfoKit("none", "spec"), new SelectionInfoKit("none", default, "eq", "2020", "AcIndoor")));
        }
    }
}
