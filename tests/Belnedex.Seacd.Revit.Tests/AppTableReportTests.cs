using System.IO;
using System.Linq;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Command;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Command;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Report;
using ClosedXML.Excel;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>機器表を出力: 機器のあるプロジェクトから、空調機器表と換気機器表の Excel を書く</summary>
    public class AppTableReportTests
    {
        [Fact]
        public void ProjectWithAppliances_WritesTheAcAndVentilationTables()
        {
            MasterData.Current = EntityBase.DeserializeJsonFile<MasterData>(Path.Combine(Path.GetDirectoryName(typeof(MasterData).Assembly.Location), "MasterData", "MasterData.json"));
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Application.RevitDocument = new Autodesk.Revit.DB.Document { PathName = Path.Combine(directory, "Model.rvt"), Title = "Model.rvt" };
            Assert.True(ProjectFileLogic.TryNewExecute());

            // 1 階の事務室に、空調系統の室内機と換気の機器 (どちらも Revit にファミリを置かない追加の機器)
            var project = SefrDocument.Current.SeacdDocument;
            var floor = new Floor { Name = "1FL" };
            var room = new Room { Name = "事務室", FloorUid = floor.Uid };
            var acSystem = new AcSystem { Number = "AC-1", OutdoorFloorUid = floor.Uid };
            var roomApp = new RoomAppliance { Uid = room.Uid, AcSystemUid = acSystem.Uid };
            project.FloorContainer.Items.Add(floor);
            project.RoomContainer.Items.Add(room);
            project.AcContainer.Systems.Add(acSystem);
            project.AcContainer.Rooms.Add(new AcRoom { Uid = room.Uid, SystemUid = acSystem.Uid });
            project.VContainer.Rooms.Add(new VRoom { Uid = room.Uid, RoomUid = room.Uid, Name = room.Name });
            foreach (var (number, isV) in new[] { ("PAC-1", false), ("FAN-1", true) })
            {
                var selectionInfo = new ApplianceSelectionInfo { Group = new ApplianceGroup { IsVAppliance = isV } };
                var appInfo = new ApplianceInfo { Number = number, Count = 1, Spec = new ApplianceSpec(), SelectionInfoUid = selectionInfo.Uid, IsAddedAppliance = true };
                project.ApplianceContainer.SelectionInfos.Add(selectionInfo);
                project.ApplianceContainer.AppInfos.Add(appInfo);
                roomApp.Infos.Add(new RoomApplianceInfo { ApplianceInfoUid = appInfo.Uid, SelectionInfoUid = selectionInfo.Uid });
            }
            project.ApplianceContainer.RoomApps.Add(roomApp);
            project.Update();

            // SeACD のリボンの「機器表を出力」(RevitReportCommands の AcAppTableExcelExecute・VAppTableExcelExecute): 出力できる図面があれば、
            // 帳票を作って書く (実行メソッドは「出力可能な機器表はありません」のメッセージ表示で WPF の型を使うので、その手順をたどる。書いたファイルは開かない)
            Assert.NotEmpty(project.ViewCache.AcAppTableCadLayoutPageInfos);
            Assert.NotEmpty(project.ViewCache.VAppTableCadLayoutPageInfos);
            var tables = new[] { SefrConstants.ReportTypes.AC, SefrConstants.ReportTypes.V }
                .Select(reportType => ReportCommands.OutputExcel(project, RevitReportCommands.GenerateSummaryReportBase(new CommonRevitReport(reportType, project.BuildingInfo.PaperSizeType))).Single())
                .Select(path => { using (var book = new XLWorkbook(path)) return book.Worksheet(1).CellsUsed().Select(cell => cell.GetString()).ToList(); }).ToList();
            Assert.Equal(2, tables.Count);
            Assert.Contains("PAC-1", tables[0]);
            Assert.Contains("FAN-1", tables[1]);
        }

        [Fact]
        public void OutdoorAirUnitWithoutAVentilationSystem_DoesNotStopTheAcTable()
        {
            MasterData.Current = EntityBase.DeserializeJsonFile<MasterData>(Path.Combine(Path.GetDirectoryName(typeof(MasterData).Assembly.Location), "MasterData", "MasterData.json"));
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Application.RevitDocument = new Autodesk.Revit.DB.Document { PathName = Path.Combine(directory, "Model.rvt"), Title = "Model.rvt" };
            Assert.True(ProjectFileLogic.TryNewExecute());

            // 1 階の事務室に、空調系統の室内機と外気処理エアコン (換気系統はまだ無く、Revit にもまだ置いていない)
            var project = SefrDocument.Current.SeacdDocument;
            var floor = new Floor { Name = "1FL" };
            var room = new Room { Name = "事務室", FloorUid = floor.Uid };
            var acSystem = new AcSystem { Number = "AC-1", OutdoorFloorUid = floor.Uid };
            var roomApp = new RoomAppliance { Uid = room.Uid, AcSystemUid = acSystem.Uid };
            project.FloorContainer.Items.Add(floor);
            project.RoomContainer.Items.Add(room);
            project.AcContainer.Systems.Add(acSystem);
            project.AcContainer.Rooms.Add(new AcRoom { Uid = room.Uid, SystemUid = acSystem.Uid });
            foreach (var (number, isV) in new[] { ("PAC-1", false), ("OAA-1", true) })
            {
                var selectionInfo = new ApplianceSelectionInfo { Group = new ApplianceGroup { IsVAppliance = isV, IsOAAOrHEX = isV } };
                var appInfo = new ApplianceInfo { Number = number, Count = 1, Spec = new ApplianceSpec(), SelectionInfoUid = selectionInfo.Uid, IsAddedAppliance = !isV };
                project.ApplianceContainer.SelectionInfos.Add(selectionInfo);
                project.ApplianceContainer.AppInfos.Add(appInfo);
                roomApp.Infos.Add(new RoomApplianceInfo { ApplianceInfoUid = appInfo.Uid, SelectionInfoUid = selectionInfo.Uid });
            }
            project.ApplianceContainer.RoomApps.Add(roomApp);
            project.Update();

            var path = ReportCommands.OutputExcel(project, RevitReportCommands.GenerateSummaryReportBase(new CommonRevitReport(SefrConstants.ReportTypes.AC, project.BuildingInfo.PaperSizeType))).Single();
            using (var book = new XLWorkbook(path))
            {
                Assert.Contains("PAC-1", book.Worksheet(1).CellsUsed().Select(cell => cell.GetString()));
            }
        }
    }
}
