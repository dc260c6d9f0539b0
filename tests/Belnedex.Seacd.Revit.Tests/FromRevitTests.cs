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
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>SeACD を開く: Revit のレベルとスペースから、新しい SeACD プロジェクトの階と室を作る</summary>
    public class FromRevitTests
    {
        [Fact]
        public void NewProject_MakesARoomOfTheSpaceWithTheStandardIndoorCondition()
        {
            // アドインの起動 (SefRApp) と SeACD 本体の起動 (Root.OnStartUp のうちメイン画面を除く) が読むもの
            OptionSettingCollection.Initialize("2021");
            Assert.True(SefrMaster.Load());
            Application.SefrAppConfig = SefrAppConfig.LoadFile("Belnedex.SeacdForRevit.Tests.", 1000, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Env.config"));
            AppConfig.Current = new AppConfig();
            MasterData.Current = EntityBase.DeserializeJsonFile<MasterData>(Path.Combine(Path.GetDirectoryName(typeof(MasterData).Assembly.Location), "MasterData", "MasterData.json"));

            // SeACD のデータが無い Revit モデル: レベルと、5 m × 4 m のスペース
            var document = new Autodesk.Revit.DB.Document { PathName = Path.Combine(Path.GetTempPath(), "Model.rvt"), Title = "Model.rvt" };
            var level = new Level { Name = "1FL", UniqueId = "level-1", Document = document };
            var space = new Space { Number = "101", Level = level, UniqueId = "space-1", Document = document };
            var name = new Parameter(new InternalDefinition { Name = "名前", BuiltInParameter = BuiltInParameter.ROOM_NAME }, StorageType.String);
            name.Set("事務室");
            space.Parameters.Insert(name);
            var corners = new[] { new XYZ(0, 0, 0), new XYZ(5, 0, 0), new XYZ(5, 4, 0), new XYZ(0, 4, 0) }
                .Select(point => new XYZ(ParameterUtilities.ToRevitUnitAsDouble(point.X, UnitTypeKeys.Meters), ParameterUtilities.ToRevitUnitAsDouble(point.Y, UnitTypeKeys.Meters), 0)).ToList();
            space.BoundarySegments.Add(corners.Select((point, i) => new BoundarySegment(Line.CreateBound(point, corners[(i + 1) % corners.Count]))).ToList());
            Application.RevitDocument = document;

            // SeACD のデータが無いので新規の起動 (Application.Initialize)
            Assert.True(ProjectFileLogic.TryNewExecute());
            var project = SefrDocument.Current.SeacdDocument;

            // レベルの取り込み画面の OK
            new LevelImportViewModel(project, RevitUtilities.GetOrderedLevels(document)).OkCommand.Execute(null);

            // FromRevitLogic.Convert の変換のうち WPF を使わない部分: 建物概要の条件 (BuildingInfoConverter.Execute は前後に画面を開く)、
            // 新しい室 (SpaceConverter.Execute の室の同期はメッセージ表示の WPF の型を使う) とスペースのパラメータ
            var converter = typeof(BuildingInfoConverter).GetMethod("SetToProject", BindingFlags.NonPublic | BindingFlags.Instance);
            converter.Invoke(new BuildingInfoConverter(document, SefrDocument.Current), new object[] { project, document });
            var createRoom = typeof(SpaceConverter).GetMethod("CreateRoom", BindingFlags.NonPublic | BindingFlags.Instance);
            createRoom.Invoke(new SpaceConverter(document, SefrDocument.Current), new object[] { project, project.FloorContainer.Items.Single() });
            new SpaceParameterDelegater().SetToRoom(project, project.RoomContainer.Items.Single(), space);

            var indoorCondition = project.BuildingInfo.IndoorConditionMasterContainer.Items.Single(item => !item.IsDirectInput);
            Assert.Same(indoorCondition, project.BuildingInfo.IndoorCondition);
            var room = Assert.Single(project.RoomContainer.Items);
            Assert.Equal(project.FloorContainer.Items.Single().Uid, room.FloorUid);
            Assert.Equal("101", room.Number);
            Assert.Equal("事務室", room.Name);
            Assert.Equal(20m, decimal.Round(room.Area, 2));
            Assert.Equal(indoorCondition.Uid, room.IndoorCondition.Uid);
            Assert.Equal(indoorCondition.Name, room.IndoorCondition.Name);
            Assert.True(room.Lighting.IsDirectInput);
            Assert.True(room.OtherInnerHeat.IsDirectInput);
        }
    }
}
