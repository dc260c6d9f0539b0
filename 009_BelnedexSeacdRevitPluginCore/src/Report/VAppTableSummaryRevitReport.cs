/*
 * Builds the rows of an appliance summary table from the Seacd project and the Revit document, and
 * writes them to a sheet through SummaryReportBase. The constructor fills tableRecordList at once.
 * It walks each room that has a RoomApps entry, then that room's ordered appliance infos. Each row
 * is a dictionary keyed by HeaderCols column index. Appliances are separated by blank rows, and
 * Revit family instances matched by appliance uid add family columns. UpdateSheet later hands the
 * sheet to the base class while a static export flag is raised.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit;
using Belnedex.ExBook.EC;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Report;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Document.Model;

namespace Belnedex.Seacd.Revit.Plugin.Report
{
    public class VAppTableSummaryRevitReport : SummaryReportBase
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region -- constructors --
        public VAppTableSummaryRevitReport(PageNumber pageNumber, IReport reportBase, string templateFileName) : base(pageNumber, reportBase, templateFileName)
        {
            // Rows are built here, so they reflect the documents as they stand when the report
            // object is created, not when UpdateSheet runs.
            this.GenerateTableRecordList(SefrDocument.Current.SeacdDocument, Core.Application.RevitDocument);
        }
        #endregion

        #region -- methods --
        public override bool UpdateSheet(ExSheet sheet)
        {
            logger.Info(LogUtilities.GetStartLog("ExSheet:{0}", sheet));
            // A null sheet returns false without touching the export flag.
            if (sheet == null)
                return false;
            try
            {
                // The flag is raised only around base.UpdateSheet, and the finally block clears it
                // even when the base call throws.
                SeacdForRevitPlugin.IsAppTableSummaryExporting = true;
                base.UpdateSheet(sheet);
            }
            finally
            {
                SeacdForRevitPlugin.IsAppTableSummaryExporting = false;
            }
            logger.Info(LogUtilities.GetEndLog("ExSheet:{0}", sheet));
            return true;
        }

        /// <summary>
        /// Headerカラム
        /// </summary>
        private enum HeaderCols
        {
            /// <summary>
            /// Member values are the dictionary keys used as column indexes, from 0 for 機器番号 up to
            /// 29 for ElementID. The member count, 30, sets the blank row width, so inserting or
            /// reordering members shifts every later column.
            /// </summary>
            機器番号 = 0,
            系統_階,
            系統_室名,
            区分,
            型式,
            番手,
            台数,
            風量_給気,
            風量_排気,
            機外静圧,
            電動機出力,
            消費電力,
            電源_相,
            電源_電圧,
            高効率電動機,
            インバーター,
            送風量制御_CO_CO2_濃度,
            送風量制御_温度,
            換気_24時間,
            非常用電源,
            始動方式,
            据付方式,
            防振,
            フィルター,
            連動,
            備考,

            //ファミリ情報
            ファミリ名,
            タイプ名,
            ElementUniqueId,
            ElementID,
        }

        private void GenerateTableRecordList(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            // Each entry is one table row; a key missing from a row is a column left empty in it.
            var datas = new List<IDictionary<int, object>>();

            //床機器(FamilyInstance)
            var appFamilyInstances = SefrFamilyUtilities.GetValidFamilyInstances(revitDocument);

            //系統情報が含まれている室(RoomAppliances)
            var roomApps = seacdDocument.VContainer.Rooms.Where(room => seacdDocument.ApplianceContainer.RoomApps.Contains(room.Uid)).Select(room => seacdDocument.ApplianceContainer.RoomApps.TryItem(room.Uid));

            // roomApps follows the order of VContainer.Rooms, keeping only rooms that have a
            // RoomApps entry.
            foreach (var roomApp in roomApps)
            {
                var roomAppInfos = RoomAppliance.GetOrderedVRoomApplianceInfoList(seacdDocument, roomApp);

                //Revit上に配置されている床機器のデータ
                foreach (var roomAppInfo in roomAppInfos.Where(info => info.IsVAppliance && !info.SelectionInfo.Group.IsOAAOrHEX))
                {
                    var appInfo = seacdDocument.ApplianceContainer.AppInfos.TryItem(roomAppInfo.ApplianceInfoUid);
                    // A null VSystemUid is looked up as Guid.Empty rather than passed through.
                    var vSystem = seacdDocument.VContainer.Systems.TryItem(roomAppInfo.VSystemUid ?? Guid.Empty);
                    var data = this.GenerateDataRow(seacdDocument, roomApp, appInfo, vSystem);

                    //ファミリ情報データ
                    var appFamilies = appFamilyInstances.Where(item => item.GetApplianceUid() == roomAppInfo.ApplianceInfoUid);
                    // The first matching family instance is merged into the spec row, so the spec
                    // row is added only when at least one instance exists. Each further instance
                    // becomes a row holding only the four family columns.
                    var isFirstLine = true;
                    foreach (var appFamily in appFamilies)
                    {
                        var familyDatas = this.GenerateFamilyDataRow(appFamily);
                        if (isFirstLine)
                        {
                            // Family keys 26 to 29 never overlap the spec keys 0 to 25, so Add
                            // cannot hit a duplicate key here.
                            foreach (var familyData in familyDatas)
                                data.Add(familyData.Key, familyData.Value);
                            datas.Add(data);

                            isFirstLine = false;
                        }
                        else
                        {
                            datas.Add(familyDatas);
                        }
                    }
                    // A blank row follows every appliance as a separator, even when no family
                    // instance matched and no spec row was added.
                    datas.Add(this.GenerateBlankRow(Enum.GetValues(typeof(HeaderCols)).Length));
                }

                //VAV機器
                foreach (var roomAppInfo in roomAppInfos.Where(info => info.IsVAddedAppliance))
                {
                    var appInfo = seacdDocument.ApplianceContainer.AppInfos.TryItem(roomAppInfo.ApplianceInfoUid);
                    var vSystem = seacdDocument.VContainer.Systems.TryItem(roomAppInfo.VSystemUid ?? Guid.Empty);

                    // Entries with IsVAddedAppliance get a spec row and a separator only, with no
                    // family instance lookup.
                    datas.Add(this.GenerateDataRow(seacdDocument, roomApp, appInfo, vSystem));
                    datas.Add(this.GenerateBlankRow(Enum.GetValues(typeof(HeaderCols)).Length));
                }
            }

            // Drops the trailing separator: the last row is removed when none of its values is
            // non-empty, which also covers an empty dictionary.
            if (datas.Count > 0 && datas.LastOrDefault().Any(value => !StringUtilities.IsNullOrEmpty(value)) == false)
                datas.RemoveAt(datas.Count - 1);

            // Replaces whatever list tableRecordList held before.
            this.tableRecordList = datas;
        }

        private IDictionary<int, object> GenerateDataRow(Project seacdDocument, RoomAppliance roomApp, ApplianceInfo appInfo, VSystem vSystem)
        {
            var data = new Dictionary<int, object>();
            // A missing appliance info gives an empty row, which the callers still add.
            if (appInfo == null)
            {
                return data;
            }
            var vRoom = seacdDocument.VContainer.Rooms.TryItem(roomApp.Uid);

            object roomName = null;
            data.Add((int)HeaderCols.機器番号, appInfo.Number);
            data.Add((int)HeaderCols.系統_階, roomApp.Room.Floor.Name);
            roomName = vRoom.Name;
            // The room name gets " 他" appended when NodeDuctsExsists returns true, so a name "A"
            // becomes "A 他".
            if (vSystem != null && this.NodeDuctsExsists(vSystem))
            {
                roomName = roomName + " 他";
            }
            data.Add((int)HeaderCols.系統_室名, roomName);
            data.Add((int)HeaderCols.区分, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.区分));
            data.Add((int)HeaderCols.型式, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.床置き機器型式));
            data.Add((int)HeaderCols.番手, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.名称));
            // The unit count is multiplied by the floor's Count: 2 units on a floor with Count 3
            // gives 6.
            data.Add((int)HeaderCols.台数, appInfo.Count * roomApp.Room.Floor.Count);
            // Both air volume columns are added as null first so the branches below can set them
            // by indexer, and either column can stay null.
            data.Add((int)HeaderCols.風量_給気, null);
            data.Add((int)HeaderCols.風量_排気, null);
            // For a non-added appliance with a system, a single GetAirVolume result goes to
            // supply, exhaust, both or neither according to the system's flags. Otherwise the
            // spec's 送風中 and 排気中 values are used.
            if (appInfo.IsAddedAppliance == false && vSystem != null)
            {
                var airVolume = AppTableBase.GetAirVolume(seacdDocument, appInfo.Spec, vSystem.AirSectionType);

                if (vSystem.IsSupply)
                    data[(int)HeaderCols.風量_給気] = airVolume;

                if (vSystem.IsExhaust)
                    data[(int)HeaderCols.風量_排気] = airVolume;
            }
            else
            {
                data[(int)HeaderCols.風量_給気] = appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.送風中);
                data[(int)HeaderCols.風量_排気] = appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.排気中);
            }
            var staticPressure = AppTableBase.GetStaticPressure(seacdDocument, appInfo.Spec);
            data.Add((int)HeaderCols.機外静圧, staticPressure);
            data.Add((int)HeaderCols.電動機出力, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.電動機出力));
            data.Add((int)HeaderCols.消費電力, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.消費電力));
            data.Add((int)HeaderCols.電源_相, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.電源相));
            data.Add((int)HeaderCols.電源_電圧, appInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.電源電圧_V));
            // Boolean spec values are turned into text by AppTableBase.GetBoolString.
            data.Add((int)HeaderCols.高効率電動機, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.高効率電動機)));
            data.Add((int)HeaderCols.インバーター, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.インバーター)));
            data.Add((int)HeaderCols.送風量制御_CO_CO2_濃度, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.インバーターCO_CO2)));
            data.Add((int)HeaderCols.送風量制御_温度, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.インバーター温度)));
            data.Add((int)HeaderCols.換気_24時間, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.換気_24時間)));
            data.Add((int)HeaderCols.非常用電源, AppTableBase.GetBoolString(appInfo.Spec.GetBoolValue(ApplianceSpecItemKeys.非常用電源)));
            data.Add((int)HeaderCols.始動方式, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.始動方式));
            data.Add((int)HeaderCols.据付方式, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.据付方式));
            data.Add((int)HeaderCols.防振, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.防振));
            data.Add((int)HeaderCols.フィルター, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.服検知知能フィルター表示));
            data.Add((int)HeaderCols.連動, appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.連動));
            // Whether the remark carries the 型式 depends on the project's IsOutputModelNumber
            // setting.
            var remark = this.GetRemark(appInfo.Spec, seacdDocument.BuildingInfo.IsOutputModelNumber);
            data.Add((int)HeaderCols.備考, remark);

            return data;
        }

        private IDictionary<int, object> GenerateFamilyDataRow(FamilyInstance familyInstance)
        {
            // Only the four family columns are set, so a row built from this alone leaves columns
            // 0 to 25 empty.
            return new Dictionary<int, object>()
            {
                { (int)HeaderCols.ファミリ名, familyInstance.Symbol.FamilyName },
                { (int)HeaderCols.タイプ名, familyInstance.Symbol.Name },
                { (int)HeaderCols.ElementUniqueId, familyInstance.UniqueId },
                { (int)HeaderCols.ElementID, familyInstance.Id },
            };
        }

        /// <summary>
        /// 空欄行の生成
        /// </summary>
        /// <param name="columnNum"></param>
        /// <returns></returns>
        protected IDictionary<int, object> GenerateBlankRow(int columnNum)
        {
            // Keys 0 to columnNum-1 hold empty strings, not nulls, and columnNum 0 gives an empty
            // row.
            var row = new Dictionary<int, object>();
            for (int i = 0; i < columnNum; i++)
                row.Add(i, "");
            return row;
        }

        protected string GetRemark(ApplianceSpec appSpec, bool isOutputModelNumber)
        {
            var remark = appSpec.GetStringValue(ApplianceSpecItemKeys.備考);

            if (isOutputModelNumber == false)
                return remark;

            var model = appSpec.GetStringValue(ApplianceSpecItemKeys.型式);
            // With output on and a non-empty 型式, the model is prefixed with a space: 型式 "A-1" and
            // remark "X" give "A-1 X", and a null remark gives "A-1 ".
            if (String.IsNullOrEmpty(model) == false)
                remark = model + " " + remark;

            return remark;
        }

        private bool NodeDuctsExsists(VSystem system)
        {
            bool result = false;
            // Only root ducts in the system's duct positions are checked; a system with none
            // returns false.
            foreach (var ductPosition in system.DuctPositionList.Where(pos => pos.Duct.IsRoot))
            {
                // A root duct with exactly one room connection counts only if one of its branch
                // ducts has a BranchIndex equal to this position. Any other connection count,
                // including zero, counts at once.
                if (ductPosition.Duct.RoomConnections.Count == 1)
                {
                    if (ductPosition.Duct.BranchDucts.Any(duct => duct.BranchIndex == ductPosition.Position))
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
        #endregion
    }
}
