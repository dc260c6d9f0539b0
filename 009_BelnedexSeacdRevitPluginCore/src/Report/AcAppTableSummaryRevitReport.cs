/*
 * Builds the row data for an appliance summary sheet from the Seacd project and the Revit
 * document, then fills the sheet through the base class. The constructor walks each AC system's
 * outdoor appliances and room appliances, then ventilation rooms with no AC system. It pairs each
 * appliance with the Revit family instances that carry its uid and stores the result in
 * tableRecordList. Each row is a dictionary keyed by HeaderCols position: GetPrintDataRow fills
 * the spec columns, GenerateFamilyDataRow the Revit columns, and the two are merged into one row.
 * Blank rows separate the groups, and UpdateSheet later writes the prepared rows while a
 * plugin-wide flag is set.
 */
using Autodesk.Revit.DB;
using Belnedex.ExBook.EC;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Report;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Floor = Belnedex.Seacd.Model.Floor;

namespace Belnedex.Seacd.Revit.Plugin.Report
{
    public class AcAppTableSummaryRevitReport : SummaryReportBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The record list is built once, here, from SefrDocument.Current and the plugin's
        /// RevitDocument, so the rows reflect both documents at construction time; UpdateSheet does
        /// not rebuild them.
        /// </summary>
        public AcAppTableSummaryRevitReport(PageNumber pageNumber, IReport reportBase, string templateFileName) : base(pageNumber, reportBase, templateFileName)
        {
            GenerateTableRecordList(SefrDocument.Current.SeacdDocument, global::Belnedex.Seacd.Revit.Plugin.Core.Application.RevitDocument);
        }
        public override bool UpdateSheet(ExSheet sheet)
        {
            logger.Info(LogUtilities.GetStartLog("ExSheet:{0}", sheet));

            // A null sheet returns false before base.UpdateSheet runs and before the end log is
            // written.
            if (sheet == null)
            {
                return false;
            }
            
            try
            {
                // The flag is raised only for the duration of base.UpdateSheet, and the finally
                // block lowers it even if the base call throws. The base result is not examined,
                // so any non-null sheet that gets through without an exception yields true.
                Core.SeacdForRevitPlugin.IsAppTableSummaryExporting = true;
                
                base.UpdateSheet(sheet);
            }
            finally
            {
                Core.SeacdForRevitPlugin.IsAppTableSummaryExporting = false;
            }
            
            logger.Info(LogUtilities.GetEndLog("ExSheet:{0}", sheet));

            return true;
        }

        /// <summary>
        /// Rows come out grouped per AC system: first outdoor appliances with families, then added
        /// outdoor appliances, then each room's appliances, followed by one trailing group for
        /// ventilation-only rooms. The finished list replaces tableRecordList at the end.
        /// </summary>
        private void GenerateTableRecordList(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            // 帳票の印刷データを作成
            List<IDictionary<int, object>> printData = new List<IDictionary<int, object>>();

            // Revitで作成された機器のリストを作成
            var familyInstances = SefrFamilyUtilities.GetValidFamilyInstances(revitDocument);

            // 系統でループ
            foreach (var system in seacdDocument.AcContainer.Systems)
            {
                // Separator rows go only between groups, never before the first row. The width is
                // the HeaderCols member count, which is 41, so the blank row has keys 0 to 40.
                if (printData.Any())
                {
                    // 系統ごとにブランク行を追加
                    printData.Add(GenerateBlankRow(Enum.GetValues(typeof(HeaderCols)).Length));
                }

                // 屋外機を描画する行リストを作る(行リストを作るために)
                foreach (var outdoorAppInfo in system.OutdoorApplianceInfoList.Where(info => !info.IsAddedAppliance))
                {
                    // Each matching family instance yields its own complete row with a freshly
                    // built spec row, so an outdoor appliance with two families prints its spec
                    // twice. An outdoor appliance with no matching family prints nothing here.
                    foreach (var familyInstance in familyInstances.Where(item => item.GetApplianceUid() == outdoorAppInfo.Uid))
                    {
                        var row = GenerateOutdoorApplianceDataRow(seacdDocument, system, outdoorAppInfo);
                        // row.Add cannot collide, because the spec row holds keys 0 to 36 and the
                        // family cells hold keys 37 to 40.
                        foreach (var item in GenerateFamilyDataRow(familyInstance))
                        {
                            row.Add(item.Key, item.Value);
                        }
                        printData.Add(row);
                    }
                }
                // Added outdoor appliances are not looked up among Revit families, so their rows
                // carry only the spec columns.
                foreach (var outdoorAppInfo in system.OutdoorApplianceInfoList.Where(info => info.IsAddedAppliance))
                {
                    printData.Add(GenerateOutdoorApplianceDataRow(seacdDocument, system, outdoorAppInfo));
                }

                // 部屋ごとに機器を描画する行リストを作る(行リストを作るために)
                foreach (var acRoom in seacdDocument.AcContainer.Rooms.Where(room => room.SystemUid == system.Uid))
                {
                    // This reads SefrDocument.Current.SeacdDocument, which is the same project
                    // passed in when called from the constructor.
                    var roomAppInfos = RoomAppliance.GetOrderedRoomApplianceInfoList(SefrDocument.Current.SeacdDocument, acRoom.Room);

                    // Because && binds tighter than ||, this keeps every AC appliance plus
                    // ventilation appliances whose group is OAA or HEX.
                    foreach (var roomAppInfo in roomAppInfos.Where(info => info.IsAcAppliance || info.IsVAppliance && info.SelectionInfo.Group.IsOAAOrHEX).ToList())
                    {
                        // 正常な機器情報か判定
                        if (seacdDocument.ApplianceContainer.AppInfos.TryItem(roomAppInfo.ApplianceInfoUid) == null) continue;

                        // 本当はRevit上の機器から逆引きしたいが、Revit上の機器から生成された機器情報取得モジュールがないので、帳票情報から逆引きで機器情報を取得する
                        var row = GenerateIndoorApplianceDataRow(seacdDocument, acRoom.Room, roomAppInfo);

                        // 最初のファミリのみ機器情報と同じ行に出力する
                        var isFirst = true;
                        // The first family's cells are merged into the appliance row; each further
                        // family becomes a row holding only the four family columns. For two
                        // instances A and B this gives "spec + A" and then "B only". With no
                        // family, the spec row is built but never added.
                        foreach (var familyInstance in familyInstances.Where(item => item.GetApplianceUid() == roomAppInfo.ApplianceInfoUid))
                        {
                            var cells = GenerateFamilyDataRow(familyInstance);
                            if (isFirst)
                            {
                                foreach (var item in cells)
                                {
                                    row.Add(item.Key, item.Value);
                                }
                                printData.Add(row);
                                isFirst = false;
                            }
                            else
                            {
                                printData.Add(cells);
                            }
                        }
                    }

                    // モデル新規追加機器はFamilyを生成していないので別処理
                    foreach (var roomAppInfo in roomAppInfos.Where(info => info.IsAcAddedAppliance))
                    {
                        // Added room appliances are emitted with spec columns only, after the
                        // family-linked appliances of the same room.
                        printData.Add(GenerateIndoorApplianceDataRow(seacdDocument, acRoom.Room, roomAppInfo));
                    }
                }
            }

            {
                // Ventilation rooms that belong to no AC system.
                if (printData.Any())
                {
                    // Set initiates a blank row after the last row.
                    printData.Add(GenerateBlankRow(Enum.GetValues(typeof(HeaderCols)).Length));
                }

                // Extract ventilation rooms without an AC system.
                var roomAppInfosList = seacdDocument.VContainer.Rooms.Where(room => seacdDocument
                .ApplianceContainer.RoomApps.Contains(room.Uid)).Select(room => seacdDocument
                .ApplianceContainer.RoomApps.TryItem(room.Uid)).Where(room => !room.AcSystemUid
                .HasValue);

                // Loop the infos list of the above rooms.
                foreach (RoomAppliance roomAppInfos in roomAppInfosList)
                {
                    // Filtering printing objects.
                    var roomAppInfosVRV = RoomAppliance.GetOrderedVRoomApplianceInfoList(seacdDocument, roomAppInfos)
                    .Where(info => info.IsVAppliance && info.SelectionInfo.Group.IsOAAOrHEX);
                    // Loop information on electrical appliances in rooms that met the criteria.
                    foreach (RoomApplianceInfo roomAppInfo in roomAppInfosVRV)
                    {
                        // The ventilation group takes VContainer rooms whose RoomApps entry has no
                        // AcSystemUid. It keeps OAA/HEX ventilation appliances only and has no
                        // branch for added appliances. Appliances whose uid no longer resolves in
                        // AppInfos are skipped.
                        if (seacdDocument.ApplianceContainer.AppInfos.TryItem(roomAppInfo.ApplianceInfoUid) == null) continue;
                        
                        var row = GenerateIndoorApplianceDataRow(seacdDocument, roomAppInfos.Room, roomAppInfo);
                        // The query is deferred and runs when the loop below enumerates it, once
                        // per appliance.
                        var familyInstVRV = familyInstances.Where(item => 
                        item.GetApplianceUid() == roomAppInfo.ApplianceInfoUid);
                        // Only the first family goes on the appliance row.
                        var isFirstVRV = true;
                        
                        // Append to row if the family is found.
                        foreach (var familyVRV in familyInstVRV)
                        {
                            var cellsVRV = GenerateFamilyDataRow(familyVRV);

                            // This follows the same first-family rule as the AC room loop: merge
                            // into the spec row once, then emit family-only rows.
                            if (isFirstVRV)
                            {
                                foreach (var item in cellsVRV)
                                {
                                    row.Add(item.Key, item.Value);
                                }
                                // Output.
                                printData.Add(row);
                                // Marked for non-first write.
                                isFirstVRV = false;
                            }
                            else
                            {
                                printData.Add(cellsVRV);
                            }
                        }
                    }
                }
            }

            // 出力データ更新
            this.tableRecordList = printData;
        }

        /// <summary>
        /// Fills the system, floor and count columns for an outdoor appliance, on top of the shared
        /// spec row.
        /// </summary>
        private IDictionary<int, object> GenerateOutdoorApplianceDataRow(Project project, AcSystem system, ApplianceInfo appInfo)
        {
            var row = GetPrintDataRow(project, appInfo);

            // Added outdoor appliances get an empty system name, while the floor is still the
            // system's outdoor floor.
            var sysNumber = appInfo.IsAddedAppliance ? "" : system.Number;
            row[(int)HeaderCols.系統名] = sysNumber;
            row[(int)HeaderCols.設置場所_階] = system.OutdoorFloor.Name;

            // The count multiplies the appliance count by the largest floor count among the
            // outdoor floor and the floors with the system's AC rooms. For example, Count 2 with
            // floor counts 1, 3 and 5 gives 2 × 5 = 10. The list always holds the outdoor floor,
            // so Max never sees an empty sequence.
            var max = GetFloorInstalledApplianceList(system).Max(item => item.Count);
            row[(int)HeaderCols.台数] = appInfo.Count * max;

            return row;
        }

        private IDictionary<int, object> GenerateIndoorApplianceDataRow(Project project, Room room, RoomApplianceInfo roomAppInfo)
        {
            var row = GetPrintDataRow(project, roomAppInfo.ApplianceInfo);

            row[(int)HeaderCols.設置場所_階] = room.Floor.Name;
            row[(int)HeaderCols.設置場所_室名] = room.Name;
            // The count is the appliance count times the room floor's count; for example, 3 units
            // on a floor with Count 4 gives 12.
            row[(int)HeaderCols.台数] = roomAppInfo.ApplianceInfo.Count * room.Floor.Count;
            // Non-ventilation appliances, and ventilation appliances without a VSystem, keep the
            // spec's outdoor-air and exhaust values from GetPrintDataRow.
            if (!roomAppInfo.IsVAppliance || roomAppInfo.VSystem == null) return row;

            // 機器の仕様と系統の風量区分から風量を取得する
            var airVolume = AppTableBase.GetAirVolume(  
                project, 
                roomAppInfo.ApplianceInfo.Spec, 
                roomAppInfo.VSystem.AirSectionType);

            // Supply and exhaust are tested independently, so a system flagged as both writes the
            // same air volume into both columns. A system flagged as neither leaves the spec
            // values in place.
            if (roomAppInfo.VSystem.IsSupply)
            {
                row[(int)HeaderCols.外気量] = airVolume;
            }
            if (roomAppInfo.VSystem.IsExhaust)
            {
                row[(int)HeaderCols.排気量] = airVolume;
            }

            return row;
        }

        /// <summary>
        /// Builds keys 0 to 36 from the appliance spec. System, floor, room and count are seeded
        /// with null so callers can assign them by indexer. The family columns 37 to 40 are left
        /// out so that Dictionary.Add can merge family cells without a duplicate-key exception.
        /// </summary>
        private IDictionary<int, object> GetPrintDataRow(Project project, ApplianceInfo appInfo)
        {
            var row = new Dictionary<int, object>()
            {
                { (int)HeaderCols.機器番号, appInfo.Number },
                { (int)HeaderCols.系統名, null },
                { (int)HeaderCols.設置場所_階, null },
                { (int)HeaderCols.設置場所_室名, null },
                { (int)HeaderCols.区分, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.機器区分) },
                { (int)HeaderCols.型式, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.機器型式) },
                { (int)HeaderCols.運転方法, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.運転モード) },
                { (int)HeaderCols.台数, null },
                { (int)HeaderCols.定格能力_冷房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格冷房能力) },
                { (int)HeaderCols.定格能力_暖房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格暖房能力) },
                { (int)HeaderCols.定格消費電力_冷房_kW, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格冷房消費電力) },
                { (int)HeaderCols.定格消費電力_冷房_W, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格冷房消費電力_W) },
                { (int)HeaderCols.定格消費電力_暖房_kW, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格暖房消費電力) },
                { (int)HeaderCols.定格消費電力_暖房_W, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格暖房消費電力_W) },
                { (int)HeaderCols.定格ガス消費量_冷房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格冷房ガス消費量) },
                { (int)HeaderCols.定格ガス消費量_暖房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格暖房ガス消費量) },
                { (int)HeaderCols.電源_相, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.電源相数) },
                { (int)HeaderCols.電源_電圧, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.電源電圧) },
                { (int)HeaderCols.非常用電源, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.非常用電源)) },
                { (int)HeaderCols.期間成績係数APF, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.期間成績係数APF) },
                { (int)HeaderCols.送風量, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.機器風量) },
                // 16/12/13▲帳票要望対応
                { (int)HeaderCols.外気量, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.機器外気量) },
                { (int)HeaderCols.排気量, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.機器排気量) },

                // 静圧補正値
                { (int)HeaderCols.機外静圧, AppTableBase.GetStaticPressure(project, appInfo.Spec) },

                { (int)HeaderCols.外気負荷処理能力_冷房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格冷房加給気量) },
                { (int)HeaderCols.外気負荷処理能力_暖房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.定格暖房加給気量) },
                { (int)HeaderCols.エンタルピー交換効率_冷房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.EX冷房効率)},
                { (int)HeaderCols.エンタルピー交換効率_暖房, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.EX暖房効率)},
                { (int)HeaderCols.温度交換効率, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.EX顯熱効率) },
                { (int)HeaderCols.ドレンアップ, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.ドレンポンプ)) },
                { (int)HeaderCols.加湿器, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.加湿器) },
                { (int)HeaderCols.防振, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.防振材寸法) },
                { (int)HeaderCols.フィルター, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.フィルター) },
                { (int)HeaderCols.リモコン_ワイヤード, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.リモコン線) },
                // 16/12/13▲帳票要望対応(ワイヤレス追加)
                { (int)HeaderCols.リモコン_ワイヤレス, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.リモコン無線) },
                { (int)HeaderCols.冷房切替ユニット数, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.冷房切替ユニット数) },
                { (int)HeaderCols.備考, GetRemark(appInfo.Spec, project.BuildingInfo.IsOutputModelNumber) }
                // アドインとexcel情報は空白
            };

            return row;
        }

        /// <summary>
        /// Produces only keys 37 to 40. ElementID holds the ElementId object itself rather than a
        /// number.
        /// </summary>
        private IDictionary<int, object> GenerateFamilyDataRow(FamilyInstance familyInstance)
        {
            return new Dictionary<int, object>()
            {
                { (int)HeaderCols.ファミリ名, familyInstance.Symbol.FamilyName },
                { (int)HeaderCols.タイプ名, familyInstance.Symbol.Name },
                { (int)HeaderCols.ElementUniqueId, familyInstance.UniqueId },
                { (int)HeaderCols.ElementID, familyInstance.Id }
            };
        }

        /// <summary>
        /// 系統の機器が設置されている階のリストを取得する
        /// </summary>
        /// <param name="system">系統</param>
        /// <returns>屋外機の階と、系統の空調機がある部屋の階</returns>
        private IList<Floor> GetFloorInstalledApplianceList(AcSystem system)
        {
            // The outdoor floor is placed first, which keeps the list non-empty for the Max in
            // GenerateOutdoorApplianceDataRow. It may appear again if a room sits on the same
            // floor, and that does not change the maximum.
            var list = new List<Floor>()
            {
                system.OutdoorFloor
            };

            // Only RoomApps of this system that hold at least one AC appliance count, and each of
            // their floors is taken once through Distinct.
            var roomList = SefrDocument.Current.SeacdDocument.ApplianceContainer.RoomApps
                .Where(roomApp => roomApp.AcSystemUid == system.Uid && roomApp.Infos.Any(info => info.IsAcAppliance))
                .Select(roomApp => roomApp.Room.Floor).Distinct();

            list.AddRange(roomList);

            return list;
        }

        /// <summary>
        /// Every column index from 0 to columnNum - 1 maps to an empty string, so the sheet writes
        /// a fully blank line.
        /// </summary>
        protected IDictionary<int, object> GenerateBlankRow(int columnNum)
        {
            var cells = new Dictionary<int, object>();
            for (int i = 0; i < columnNum; i++)
            {
                cells.Add(i, "");
            }
            return cells;
        }

        protected string GetRemark(ApplianceSpec appSpec, bool isOutputModelNumber)
        {
            var remark = appSpec.GetStringValue(ApplianceSpecItemKeys.備考);
            
            // When model numbers are not requested, the stored remark is returned unchanged,
            // including null.
            if (!isOutputModelNumber) return remark;
            
            // 16/09/17▲型番を備考に出力する
            var modelNumber = appSpec.GetStringValue(ApplianceSpecItemKeys.型番);
            
            if (!string.IsNullOrEmpty(modelNumber))
            {
                // The model number is prefixed with one space, so model "M1" and remark "note"
                // give "M1 note". A null remark gives "M1 " because string concatenation treats
                // null as empty.
                remark = modelNumber + " " + remark;
            }

            return remark;
        }

        // この順にdictionaryに追記していけばExcelの転記ができる
        private enum HeaderCols
        {
            /// <summary>
            /// Each member's value is its column position, starting at 0 and contiguous. Inserting
            /// or reordering members shifts every column written by both row builders and changes
            /// the blank-row width.
            /// </summary>
            機器番号 = 0,
            系統名,
            設置場所_階,
            設置場所_室名,
            区分,
            型式,
            運転方法,
            台数,
            定格能力_冷房,
            定格能力_暖房,
            定格消費電力_冷房_kW,
            定格消費電力_冷房_W,
            定格消費電力_暖房_kW,
            定格消費電力_暖房_W,
            定格ガス消費量_冷房,
            定格ガス消費量_暖房,
            電源_相,
            電源_電圧,
            非常用電源,
            期間成績係数APF,
            送風量,
            外気量,
            排気量,
            機外静圧,
            外気負荷処理能力_冷房,
            外気負荷処理能力_暖房,
            エンタルピー交換効率_冷房,
            エンタルピー交換効率_暖房,
            温度交換効率,
            ドレンアップ,
            加湿器,
            防振,
            フィルター,
            リモコン_ワイヤード,
            リモコン_ワイヤレス,
            冷房切替ユニット数,
            備考,
            ファミリ名,
            タイプ名,
            ElementUniqueId,
            ElementID
        }
    }
}
