/*
 * Backs a confirmation grid that lists the outdoor and indoor air-conditioning units of each
 * system and lets the user choose, per row, which of three specification sets to apply to the
 * project: the pre-change set, the set read from Revit, or a capacity reselection. AcApplianceGrid
 * builds its rows lazily from the project's systems and room appliance records, pairing each row
 * with its list from the dictionary given to the constructor. On OK, OkExecute walks the rows,
 * creates, updates or deletes appliance, room and system records, and records each applied set in
 * ApplianceFamilyMap.Current before closing the view.
 */
using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.ViewModel;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// View model of the confirmation dialog; it holds the project, the Revit document and the
    /// per-appliance spec set lists that the nested grid and row classes read through their back
    /// reference.
    /// </summary>
    public class ConfirmToSeacdViewModel : ViewModelBase
    {
        /// <summary>
        /// Logger keyed to this class; each command handler logs its start and end.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// シザシドキュメント
        /// </summary>
        private Project seacdDocument;
        /// <summary>
        /// Revitドキュメント
        /// </summary>
        private Autodesk.Revit.DB.Document revitDocument;
        /// <summary>
        /// 空調機器／機番ごとの仕様セットディクショナリ
        /// </summary>
        private IDictionary<ApplianceKey, IList<ApplianceSpecSet>> appSpecSetDic;

        /// <summary>
        /// Parameter map for the machine-number family parameter, looked up once per instance; used
        /// to read a number straight from a Revit instance when a row has no appliance record.
        /// </summary>
        private IParameterMap numberParameterMap = SefrMaster.Current.ParameterMap.FamilyParameterKeyCollection.TryItem(SefrConstants.FamilyParameterKeys.機番);
        /// <summary>
        /// 機器適用確認画面ViewModelのコンストラクタ
        /// </summary>
        /// <param name="project">シザシドキュメント</param>
        /// <param name="revitDocument">Revitドキュメント</param>
        /// <param name="appSpecSetDic">空調機器／機番ごとの仕様セットディクショナリ</param>
        public ConfirmToSeacdViewModel(Project project, Autodesk.Revit.DB.Document revitDocument, IDictionary<ApplianceKey, IList<ApplianceSpecSet>> appSpecSetDic)
        {
            // Stores the inputs before anything reads them; the grid reads these fields only when
            // RowItems is first accessed.
            logger.Info(LogUtilities.GetStartLog());
            this.seacdDocument = project;
            this.revitDocument = revitDocument;
            this.appSpecSetDic = appSpecSetDic;

            // The grid gets a back reference to this view model so that it can reach the document,
            // the Revit document and the dictionary.
            ApplianceGrid = new AcApplianceGrid(this);
            // Both commands are always enabled; their handlers do the work.
            OkCommand = new DelegateCommand(() => { return true; }, OkExecute);
            CancelCommand = new DelegateCommand(() => { return true; }, CancelExecute);
            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// 空調グリッド
        /// </summary>
        public AcApplianceGrid ApplianceGrid { get; private set; }
        /// <summary>
        /// OKコマンド
        /// </summary>
        public ICommand OkCommand { get; private set; }
        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// OKコマンド処理
        /// </summary>
        private void OkExecute()
        {
            logger.Info(LogUtilities.GetStartLog());
            // Every row is applied in grid order, and the view is closed only after the last row
            // has been handled.
            ExceptionUtilities.Try(() =>
            {
                foreach(var rowItem in ApplianceGrid.RowItems)
                {
                    // Picks the list entry at index (int)ChangeType, so 変更前 uses entry 0,
                    // Revit情報を反映 entry 1 and 能力再選定 entry 2.
                    var applianceSpecSet = rowItem.GetSelectedApplianceSet();
                    // Rows with no appliance record get a fresh Uid, which becomes both the new
                    // record's Uid and its key in the spec set map.
                    Guid appInfoUid = Guid.NewGuid();
                    if(rowItem.ApplianceInfo != null)
                    {
                        appInfoUid = rowItem.ApplianceInfo.Uid;
                    }
                    switch(rowItem.ChangeType)
                    {
                        // 変更前を適用する場合
                        case ApplianceChangeType.変更前:
                            // 仕様セットディクショナリを更新
                            if (applianceSpecSet.Count != 0)
                            {
                                // A pre-change set with a count of zero is not recorded, so an
                                // appliance that was unselected before stays out of the map.
                                ApplianceFamilyMap.Current.ApplianceSpecSets.Add(appInfoUid, applianceSpecSet);
                            }
                            break;
                        // Revit情報を反映する場合
                        case ApplianceChangeType.Revit情報を反映:
                            // 機器が選定されているか判定
                            // 機器が選定されていない場合
                            if(rowItem.ApplianceInfo == null)
                            {
                                // 未選定から選定に変更された可能性があるため、
                                // 別の機器に設定された仕様セットリストがあればそれを置き換える。
                                var allInstanceKeys = ApplianceFamilyMap.Current.ApplianceSpecSets.Values.SelectMany(val=>val.InstanceKeys);
                                // Starts an empty copy of the Revit set (same spec and count);
                                // only instance keys not already claimed by another map entry are
                                // copied in below, so one Revit instance is not tied to two
                                // appliance records.
                                var tempAppSpecSet = new ApplianceSpecSet(applianceSpecSet.Spec, applianceSpecSet.Count);
                                // 仕様セットの設定元では、重複してつけられている場合がある。
                                foreach (var instanceKey in applianceSpecSet.InstanceKeys)
                                {
                                    // allInstanceKeys is a deferred query, so each check re-reads
                                    // the map's current values; matching is by Revit UniqueId
                                    // only.
                                    if (!allInstanceKeys.Any(key => key.UniqueId == instanceKey.UniqueId))
                                    {
                                        tempAppSpecSet.InstanceKeys.Add(instanceKey);
                                    }
                                }

                                // 機器が存在する場合
                                if(tempAppSpecSet.InstanceKeys.Any())
                                {
                                    // Only indoor rows reach this branch: outdoor rows are built
                                    // only when their appliance record exists, so their
                                    // ApplianceInfo is never null.
                                    var acIndoorAppliance = rowItem as AcIndoorAppliance;
                                    // 機器情報を作成
                                    CreateApplianceInfo(seacdDocument, acIndoorAppliance.Room, appInfoUid, rowItem.MachineNumber, tempAppSpecSet);

                                    // 仕様セットディクショナリを格納
                                    ApplianceFamilyMap.Current.ApplianceSpecSets.Add(appInfoUid, tempAppSpecSet);
                                }
                            }
                            // 機器が選定されているが、変更後に未選定の場合
                            else if (applianceSpecSet.Count == 0)
                            {
                                // 空調系統の場合
                                if (rowItem.AcConfigurationType == ModelConstants.AcConfigurationTypes.空調系統)
                                {
                                    // 系統情報・室情報・機器情報を削除
                                    ClearAcSystem(seacdDocument, rowItem.AcSystem);
                                }
                                // 室内機の場合
                                else if (rowItem.AcConfigurationType == ModelConstants.AcConfigurationTypes.室内機)
                                {
                                    // 室情報・機器情報を削除
                                    ClearInfoorApplianceInfo(seacdDocument, rowItem.ApplianceInfo);
                                }

                                // 仕様セットディクショナリを更新
                                ApplianceFamilyMap.Current.ApplianceSpecSets.Add(appInfoUid, applianceSpecSet);
                            }
                            // 仕様セットディクショナリから機器仕様を取得し、機器情報を更新
                            else
                            {
                                // The existing record takes the Revit spec, number and count and
                                // is marked as directly input rather than machine-priority; the
                                // 能力再選定 branch sets these two flags the other way round.
                                rowItem.ApplianceInfo.Spec = applianceSpecSet.Spec;
                                rowItem.ApplianceInfo.Number = rowItem.MachineNumber;
                                rowItem.ApplianceInfo.Count = applianceSpecSet.Count;
                                rowItem.ApplianceInfo.IsDirectInput = true;
                                rowItem.ApplianceInfo.IsMachinePriority = false;

                                // 仕様セットディクショナリを格納
                                ApplianceFamilyMap.Current.ApplianceSpecSets.Add(appInfoUid, applianceSpecSet);
                            }
                            break;
                        // 能力再選定の場合
                        case ApplianceChangeType.能力再選定:
                            // 機器が選定されている場合
                            if (rowItem.AcConfigurationType == ModelConstants.AcConfigurationTypes.室内機 && rowItem.ApplianceInfo != null)
                            {
                                // Reselection applies only to indoor rows that already have an
                                // appliance record; outdoor rows and unselected rows are skipped
                                // and nothing is recorded for them.
                                ApplianceFamilyMap.Current.ApplianceSpecSets.Add(appInfoUid, applianceSpecSet);

                                // 機器情報を更新
                                rowItem.ApplianceInfo.Count = applianceSpecSet.Count;
                                // Only count and number are copied here, not Spec; afterwards the
                                // room record found by the room Uid is flagged as having
                                // air-conditioning selected.
                                rowItem.ApplianceInfo.Number = rowItem.MachineNumber;
                                rowItem.ApplianceInfo.IsDirectInput = false;
                                rowItem.ApplianceInfo.IsMachinePriority = true;
                                // 室内機の場合
                                var acIndoorAppliance = rowItem as AcIndoorAppliance;
                                // 室空調ありを更新
                                seacdDocument.ApplianceContainer.RoomApps.TryItem(acIndoorAppliance.Room.Uid).IsAcApplianceSelection = true;

                            }
                            break;
                    }
                }
                // Closing happens inside the same Try block, so it runs only if every row was
                // applied without an exception escaping the loop.
                EnterCloseView();
             });
            logger.Info(LogUtilities.GetEndLog());

        }

        /// <summary>
        /// 機器情報を作成する
        /// </summary>
        /// <param name="project">佐世設ドキュメント</param>
        /// <param name="room">室</param>
        /// <param name="appInfoUid">機器情報UID</param>
        /// <param name="number">機番</param>
        /// <param name="appSpecSet">仕様セット</param>
        private void CreateApplianceInfo(Project project, Seacd.Model.Room room, Guid appInfoUid, string number, ApplianceSpecSet appSpecSet)
        {
            // 機器インスタンス情報
            var applianceInstanceKeys = appSpecSet.InstanceKeys.FirstOrDefault();

            // 機器ファミリのエンティティを取得
            FamilyEntity famliyEntity = FamilyEntity.GetFamilyEntity((revitDocument.GetElement(applianceInstanceKeys.UniqueId) as FamilyInstance).Symbol.Family);
            
            // 機器選定情報を取得
            var selectionInfo = SefrUtilities.GetSelectionInfo(project, famliyEntity.SelectionInfoKit);

            // 機器情報を生成
            var applianceInfo = new ApplianceInfo();
            // Built from the first instance key only, which the caller guarantees exists; that
            // element must be a FamilyInstance, and its family's selection info kit resolves the
            // selection info shared by this record and the room link below.
            applianceInfo.Uid = appInfoUid;
            applianceInfo.Number = number;
            applianceInfo.SelectionInfoUid = selectionInfo.Uid;
            applianceInfo.IsDirectInput = true;
            applianceInfo.Spec = appSpecSet.Spec;
            applianceInfo.Count = appSpecSet.Count;
            // The record is added to the project before the spec is pushed into the selection
            // info.
            project.ApplianceContainer.AppInfos.Add(applianceInfo);

            // 機器選定情報に空調機器Keyセットをセットする。
            ApplianceSelectionLogic.SetAcAppliacneSpec(applianceInfo.Spec, selectionInfo);


            // 室機器情報を作成
            var roomAppliance = project.ApplianceContainer.RoomApps.TryItem(room.Uid);
            // Link record tying the room to both the selection info and the new appliance record;
            // the room record is looked up by room Uid and is expected to exist already.
            var roomApplianceInfo = new RoomApplianceInfo();
            roomApplianceInfo.SelectionInfoUid = selectionInfo.Uid;
            roomApplianceInfo.ApplianceInfoUid = applianceInfo.Uid;
            roomAppliance.Infos.Add(roomApplianceInfo);

            // 室空調ありを更新
            roomAppliance.IsAcApplianceSelection = true;
        }

        /// <summary>
        /// 空調系統を削除する
        /// </summary>
        /// <param name="seacdDocument">佐世設ドキュメント</param>
        /// <param name="acSystem">空調系統</param>
        private void ClearAcSystem(Project seacdDocument, AcSystem acSystem)
        {
            // Where is deferred, so the filter is re-run against the current AcSystemUid values on
            // every Count and ElementAtOrDefault call; the double negation reduces to
            // acSystemUid.Equals(uid).
            var roomAppliances = seacdDocument.ApplianceContainer.RoomApps.Where(item =>
            {
                Guid? acSystemUid = item.AcSystemUid;
                Guid? uid = acSystem.Uid;
                if (acSystemUid == null) return false;
                return !(false == acSystemUid.Equals(uid));
            });

            // Runs backwards because each processed room has AcSystemUid cleared and drops out of
            // the deferred query; with three matches, handling index 2 leaves two, and index 1
            // still points at an unprocessed room.
            for (int i = roomAppliances.Count() - 1; i >= 0; i--)
            {
                var roomAppliance = roomAppliances.ElementAtOrDefault(i);
                // 強制送風機分の機器情報は削除しない。
                var roomApplianceInfos = roomAppliance.Infos.Where(item => { return item.VSystemUid == null && !item.IsVAddedAppliance; });
                // Same backward pattern: removing an info from Infos drops it from this deferred
                // filter, so lower indices stay valid. Infos with a VSystemUid or
                // IsVAddedAppliance are never matched and stay.
                for (int j = roomApplianceInfos.Count() - 1; j >= 0; j--)
                {
                    var roomApplianceInfo = roomApplianceInfos.ElementAtOrDefault(j);
                    roomAppliance.Infos.Remove(roomApplianceInfo);
                    // The appliance record referenced by the link is removed from the container
                    // along with the link.
                    seacdDocument.ApplianceContainer.RemoveAppInfo(roomApplianceInfo.ApplianceInfoUid);
                }
                // Detaches the room from the system; this is also what removes it from the outer
                // deferred query.
                roomAppliance.AcSystemUid = null;
                // 空気調和室から削除する。
                seacdDocument.AcContainer.Rooms.Remove(roomAppliance.Uid);
                // The room record is kept only if infos the filter skipped are still attached to
                // it.
                if (!roomAppliance.Infos.Any())
                {
                    seacdDocument.ApplianceContainer.RoomApps.Remove(roomAppliance);
                }
            }
                // 室外機(=室外AC選定情報)を削除する。
                var outdoorUids = acSystem.OutdoorApplianceInfoUids;
                // Removes every outdoor appliance record of the system, including added ones, then
                // the system's load entry and the system itself, both keyed by the system Uid.
                foreach (var roomApplianceInfoUid in acSystem.OutdoorApplianceInfoUids)
                {
                    seacdDocument.ApplianceContainer.RemoveAppInfo(roomApplianceInfoUid);
                }
                seacdDocument.AcContainer.SystemLoads.Remove(acSystem.Uid);
                seacdDocument.AcContainer.Systems.Remove(acSystem.Uid);
        }

        /// <summary>
        /// 室内機の機器情報を削除する
        /// </summary>
        /// <param name="project">佐世設ドキュメント</param>
        /// <param name="applianceInfo">機器情報</param>
        private void ClearInfoorApplianceInfo(Project project, ApplianceInfo applianceInfo)
        {
            // 削除対象の機器情報から室機器情報を取得する
            var roomAppliance = SefrUtilities.GetRoomApplianceFromAppliance(seacdDocument, applianceInfo.Uid);
            // No room record references this appliance, so nothing is removed, not even the
            // appliance record.
            if (roomAppliance == null) return;
            // Finds the link by appliance Uid; it and the appliance record are removed, while the
            // room record stays even if its Infos becomes empty.
            var roomApplianceInfo = roomAppliance.Infos.FirstOrDefault(info => info.ApplianceInfoUid == applianceInfo.Uid);
            // DBから削除する
            roomAppliance.Infos.Remove(roomApplianceInfo);
            project.ApplianceContainer.AppInfos.Remove(applianceInfo.Uid);
        }

        /// <summary>
        /// キャンセルコマンド処理
        /// </summary>
        private void CancelExecute()
        {
            logger.Info(LogUtilities.GetStartLog());
            // Cancel only closes the view; nothing in the project or the spec set map is changed.
            ExceptionUtilities.Try(() =>
            {
                // 画面を閉じる
                CloseView();

            });
            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// Grid over AcAppliance rows, with an outdoor row followed by its indoor rows, or indoor
        /// rows alone for systems without an outdoor unit.
        /// </summary>
        public class AcApplianceGrid : AbstractGrid<AcAppliance>
        {
            /// <summary>
            /// 汎用グリッドViewModelのコンストラクタ
            /// </summary>
            /// <param name="vm">当ViewModel</param>
            public AcApplianceGrid(ConfirmToSeacdViewModel vm)
            {
                this.vm = vm;
                // The cell view reads rows back through this grid to decide locking and
                // visibility.
                CellView = new AcApplianceGridCellView(this);
            }

            /// <summary>
            /// 当ViewModel
            /// </summary>
            private readonly ConfirmToSeacdViewModel vm;

            /// <summary>
            /// グリッド方眼紙
            /// </summary>
            public override IList<AcAppliance> RowItems
            {
                get
                {
                    // Rows are built on first access and cached; later reads return the same list
                    // until rowItemList is reset.
                    if (rowItemList == null)
                    {
                        rowItemList = new List<AcAppliance>();
                        // Systems are visited in container order; each contributes either its
                        // outdoor row with its children or its bare indoor rows.
                        foreach (var acSystem in vm.seacdDocument.AcContainer.Systems)
                        {
                            var outdoorAppList = CreateAcOutdoorApplianceRowItems(acSystem);
                            // 室外機がある場合
                            if (outdoorAppList.Any())
                            {
                                foreach (var outdoorApp in outdoorAppList)
                                {
                                    // Each outdoor row is added immediately before its own indoor
                                    // rows, so grid order mirrors the outdoor-to-indoor grouping.
                                    rowItemList.Add(outdoorApp);
                                    // 室内機を作成
                                    foreach (var indoorApp in outdoorApp.AcIndoorApplianceList)
                                    {
                                        rowItemList.Add(indoorApp);
                                    }
                                }
                            }
                            else // 室外機がない場合
                            {
                                // 室内機(直吹き空調)を作成
                                var appList = CreateAcIndoorApplianceRowItems(acSystem, false);
                                foreach (var indoorApp in appList)
                                {
                                    rowItemList.Add(indoorApp);
                                }
                            }
                        }
                    }
                    return rowItemList;
                }
            }

            /// <summary>
            /// Returns at most one row: the first usable outdoor record of the system, and only
            /// when the dictionary has an entry for it.
            /// </summary>
            private IList<AcOutdoorAppliance> CreateAcOutdoorApplianceRowItems(AcSystem acSystem)
            {
                List<AcOutdoorAppliance> rowItemList = new List<AcOutdoorAppliance>();
                // Takes the first Uid that resolves to an existing record not flagged
                // IsAddedAppliance; added outdoor units never get a row.
                var outdoorApplianceInfo = acSystem.OutdoorApplianceInfoUids
                    .Select(uid => vm.seacdDocument.ApplianceContainer.AppInfos.TryItem(uid))
                    .FirstOrDefault(info => info != null && !info.IsAddedAppliance);
                var outdoorSelectionInfo = vm.seacdDocument.ApplianceContainer.SelectionInfos.TryItem(acSystem.OutdoorSelectionInfoUid);
                // 室外機がない場合は作成しない。
                if (outdoorApplianceInfo == null || outdoorSelectionInfo == null)
                {
                    return rowItemList;
                }
                // The key uses the outdoor floor, no room and the selection group; it must equal
                // the dictionary's key for the unit to be found.
                var applianceKey = new ApplianceKey(outdoorApplianceInfo.Uid, acSystem.OutdoorFloorUid, null, outdoorSelectionInfo.Group);
                // 空調機器情報リストに入っている場合のみ作成する。
                if (vm.appSpecSetDic.ContainsKey(applianceKey))
                {
                    var appSpecList = vm.appSpecSetDic[applianceKey];
                    // Outdoor rows are never read-only; their apply selections cascade to the
                    // indoor rows below.
                    var acOutdoorAppliance = new AcOutdoorAppliance(acSystem, outdoorApplianceInfo, outdoorApplianceInfo.Number, appSpecList, false);
                    // Indoor rows under an outdoor unit are built with outdoorExists true, which
                    // makes them read-only in the two apply columns.
                    var acIndoorAppliances = CreateAcIndoorApplianceRowItems(acSystem, true);
                    foreach (var indoorAppliance in acIndoorAppliances)
                    {
                        acOutdoorAppliance.AcIndoorApplianceList.Add(indoorAppliance);
                    }
                    rowItemList.Add(acOutdoorAppliance);
                }
                return rowItemList;
            }

            /// <summary>
            /// 空調系統の機器行データを作成する
            /// </summary>
            private IList<AcIndoorAppliance> CreateAcIndoorApplianceRowItems(AcSystem acSystem, bool outdoorExists)
            {
                // Each room linked to the system can yield several rows, one per dictionary entry
                // whose key names that room.
                List<AcIndoorAppliance> rowItemList = new List<AcIndoorAppliance>();
                bool isReadOnly = true;

                // 空調系統に属する室空調情報を取得する。
                var roomAppliances = vm.seacdDocument.ApplianceContainer.RoomApps.Where(item =>
                {
                    Guid? acSystemUid = item.AcSystemUid;
                    Guid? uid = acSystem.Uid;
                    if (acSystemUid == null) return false;
                    return !(false == acSystemUid.Equals(uid));
                });
                foreach (var roomAppliance in roomAppliances)
                {
                    // Resolves the room from the room appliance record's Uid; its Uid selects the
                    // dictionary entries below.
                    Seacd.Model.Room room = SefrUtilities.GetRoom(vm.seacdDocument, roomAppliance.Uid);

                    foreach (var kvp in vm.appSpecSetDic.Where(item => item.Key.RoomUid == room.Uid))
                    {
                        // 室内機情報を取得する
                        var applianceInfo = vm.seacdDocument.ApplianceContainer.AppInfos.TryItem(kvp.Key.Key);
                        string number;
                        // With a record, the number comes from the project; otherwise it comes
                        // from the Revit element.
                        if(applianceInfo != null)
                        {
                            number = applianceInfo.Number;
                        }
                        else
                        {
                            // Index 1 is the Revit set; the machine-number parameter is read from
                            // the first instance in it.
                            var instanceKeySet = kvp.Value[1].InstanceKeys.FirstOrDefault();
                            var elem = vm.revitDocument.GetElement(instanceKeySet.UniqueId);
                            var instance = elem as FamilyInstance;
                            number = ConvertUtilities.ConvertToString((vm.numberParameterMap).ParameterValue.GetValue(instance));
                        }

                        // outdoorExists is passed as the row's isReadOnly flag.
                        var acIndoorAppliance = new AcIndoorAppliance(acSystem, room, applianceInfo, number, kvp.Value, outdoorExists);
                        rowItemList.Add(acIndoorAppliance);
                        isReadOnly = false;
                    }
                }
                return rowItemList;
            }

            /// <summary>
            /// グリッドを再描画する。
            /// </summary>
            public override void Redraw()
            {
                // Both redraw requests reset every binding of the view model rather than a single
                // row.
                vm.OnBindReset();
            }

            /// <summary>
            /// グリッドの行を再描画する。
            /// </summary>
            public override void RedrawRow()
            {
                vm.OnBindReset();
            }

            /// <summary>
            /// 空調比較表コントロールの列定義
            /// </summary>
            public enum ApplianceCols
            {
                /// <summary>
                /// Column order: these values are the column indices used by InitDic and by the
                /// cell view's locking checks.
                /// </summary>
                区分,
                階,
                室番号,
                室名,
                機器番号,
                変更前_適用,
                変更前_型番型式,
                変更前_機器情報,
                Revit情報を変更_適用,
                Revit情報を変更_型番型式,
                Revit情報を変更_機器情報,
                能力再選定_適用,
                能力再選定_型番型式,
                能力再選定_機器情報
            }

            /// <summary>
            /// 名前と列の辞書データを初期化する。
            /// </summary>
            protected override void InitDic()
            {
                // Each column index is bound to the AcAppliance property whose name is given, for
                // example 機器番号 to MachineNumber.
                var dic = GridColInfo.Dictionary;
                var type = typeof(AcAppliance);

                dic.Add((int)ApplianceCols.区分, new GridValueColInfo("Classification", type));
                dic.Add((int)ApplianceCols.階, new GridValueColInfo("Floor", type));
                dic.Add((int)ApplianceCols.室番号, new GridValueColInfo("Number", type));
                dic.Add((int)ApplianceCols.室名, new GridValueColInfo("Name", type));
                dic.Add((int)ApplianceCols.機器番号, new GridValueColInfo("MachineNumber", type));

                dic.Add((int)ApplianceCols.変更前_適用, new GridValueColInfo("SeacdApply", type));
                dic.Add((int)ApplianceCols.変更前_型番型式, new GridValueColInfo("SeacdApplianceModel", type));
                dic.Add((int)ApplianceCols.変更前_機器情報, new GridValueColInfo("SeacdApplianceCapacity", type));

                dic.Add((int)ApplianceCols.Revit情報を変更_適用, new GridValueColInfo("RevitApply", type));
                dic.Add((int)ApplianceCols.Revit情報を変更_型番型式, new GridValueColInfo("RevitApplianceModel", type));
                dic.Add((int)ApplianceCols.Revit情報を変更_機器情報, new GridValueColInfo("RevitApplianceCapacity", type));

                dic.Add((int)ApplianceCols.能力再選定_適用, new GridValueColInfo("SelectionApply", type));
                dic.Add((int)ApplianceCols.能力再選定_型番型式, new GridValueColInfo("SelectionApplianceModel", type));
                dic.Add((int)ApplianceCols.能力再選定_機器情報, new GridValueColInfo("SelectionApplianceCapacity", type));

            }

        }
        /// <summary>
        /// The declaration order is also the index into each row's spec set list: 0, 1 and 2.
        /// </summary>
        public enum ApplianceChangeType
        { 変更前, Revit情報を反映, 能力再選定}
        /// <summary>
        /// One grid row; holds the three candidate spec sets and the user's current choice among
        /// them.
        /// </summary>
        public abstract class AcAppliance
        {
            public AcAppliance(AcSystem acSystem, ApplianceInfo applianceInfo, string number, IList<ApplianceSpecSet> appSpecList, bool isReadOnly)
            {
                // New rows default to applying the Revit information.
                ChangeType = ApplianceChangeType.Revit情報を反映;
                AcSystem = acSystem;
                ApplianceInfo = applianceInfo;
                MachineNumber = number;
                this.appSpecList = appSpecList;
                IsReadOnly = isReadOnly;
            }
            /// <summary>
            /// Expected to hold three entries in ApplianceChangeType order; the model and capacity
            /// getters index 0, 1 and 2 directly.
            /// </summary>
            private IList<ApplianceSpecSet> appSpecList;

            public bool IsReadOnly { get; }

            public AcSystem AcSystem { get; }

            public abstract ModelConstants.AcConfigurationTypes AcConfigurationType { get; }

            public string MachineNumber { get; set; }

            public abstract string Classification { get; }

            public abstract string Floor { get; }

            public abstract string Number { get; }

            public abstract string Name { get; }

            public ApplianceChangeType ChangeType { get; set; }

            public ApplianceInfo ApplianceInfo { get; }

            /// <summary>
            /// The three apply properties act like radio buttons: any assignment, true or false,
            /// selects that option, and the getters report which one is current.
            /// </summary>
            public virtual bool SeacdApply { get { return ChangeType == ApplianceChangeType.変更前; } set { ChangeType = ApplianceChangeType.変更前; } }
            public string SeacdApplianceModel { get { return appSpecList[0].Model; } }
            public string SeacdApplianceCapacity { get { return appSpecList[0].Capacity; } }

            public virtual bool RevitApply { get { return ChangeType == ApplianceChangeType.Revit情報を反映; } set { ChangeType = ApplianceChangeType.Revit情報を反映; } }
            public string RevitApplianceModel { get { return appSpecList[1].Model; } }
            public string RevitApplianceCapacity { get { return appSpecList[1].Capacity; } }

            public virtual bool SelectionApply { get { return ChangeType == ApplianceChangeType.能力再選定; } set { ChangeType = ApplianceChangeType.能力再選定; } }
            public string SelectionApplianceModel { get { return appSpecList[2].Model; } }
            public string SelectionApplianceCapacity { get { return appSpecList[2].Capacity; } }
            public ApplianceSpecSet GetSelectedApplianceSet()
            {
                // Returns the spec set for the chosen option, which OkExecute then applies.
                return appSpecList[(int)ChangeType];
            }

        }

        /// <summary>
        /// Outdoor-unit row; owns its indoor rows so that a selection can cascade to them.
        /// </summary>
        public class AcOutdoorAppliance : AcAppliance
        {
            public AcOutdoorAppliance(AcSystem acSystem, ApplianceInfo applianceInfo, string number, IList<ApplianceSpecSet> appSpecList, bool isReadOnly) :
                base(acSystem, applianceInfo, number, appSpecList, isReadOnly) { }

            /// <summary>
            /// Filled by the grid right after construction with the indoor rows of the same system.
            /// </summary>
            public IList<AcIndoorAppliance> AcIndoorApplianceList = new List<AcIndoorAppliance>();

            public override ModelConstants.AcConfigurationTypes AcConfigurationType { get { return ModelConstants.AcConfigurationTypes.空調系統; } }

            public override string Classification { get { return "室外機"; } }

            /// <summary>
            /// Floor comes from the system's outdoor floor, not from a room.
            /// </summary>
            public override string Floor { get { return AcSystem.OutdoorFloor?.Name; } }

            /// <summary>
            /// Outdoor rows have no room number.
            /// </summary>
            public override string Number { get { return null; } }

            public override string Name { get { return AcSystem?.Name; } }

            // 変更前
            public override bool SeacdApply
            {
                get
                {
                    return base.SeacdApply;
                }
                set
                {
                    // Sets the outdoor row's choice first and then copies it to every child, so
                    // the whole group switches together.
                    ChangeType = ApplianceChangeType.変更前;
                    // 子である室内機も同じ値を入れる
                    foreach(var indoorApp in AcIndoorApplianceList)
                    {
                        indoorApp.ChangeType = ChangeType;
                    }
                }
            }

            // Revit情報を反映
            public override bool RevitApply
            {
                get
                {
                    return base.RevitApply;
                }
                set
                {
                    // Same cascade for the Revit option.
                    ChangeType = ApplianceChangeType.Revit情報を反映;
                    // 子である室内機も同じ値を入れる
                    foreach (var indoorApp in AcIndoorApplianceList)
                    {
                        indoorApp.ChangeType = ChangeType;
                    }
                }
            }
            // 能力再選定
            public override bool SelectionApply
            {
                get
                {
                    return base.SelectionApply;
                }
                set
                {
                    // Same cascade for capacity reselection; OkExecute still skips this option for
                    // the outdoor row itself.
                    ChangeType = ApplianceChangeType.能力再選定;
                    // 子である室内機も同じ値を入れる
                    foreach (var indoorApp in AcIndoorApplianceList)
                    {
                        indoorApp.ChangeType = ChangeType;
                    }
                }
            }
        }

        /// <summary>
        /// Indoor-unit row bound to one room; floor, number and name come from that room.
        /// </summary>
        public class AcIndoorAppliance : AcAppliance
        {
            public AcIndoorAppliance(AcSystem acSystem, Seacd.Model.Room room, ApplianceInfo applianceInfo, string number, IList<ApplianceSpecSet> appSpecList, bool isReadOnly) : base(acSystem, applianceInfo, number, appSpecList, isReadOnly) { Room = room; }

            /// <summary>
            /// Used by OkExecute to create appliance records and to flag the room after
            /// reselection.
            /// </summary>
            public Seacd.Model.Room Room { get; }

            public override ModelConstants.AcConfigurationTypes AcConfigurationType { get { return ModelConstants.AcConfigurationTypes.室内機; } }

            public override string Classification { get { return "室内機"; } }

            public override string Floor { get { return Room?.Floor?.Name; } }

            public override string Number { get { return Room?.Number; } }

            public override string Name { get { return Room?.Name; } }
        }

        /// <summary>
        /// Decides per cell whether the grid locks it or hides its value, based on the row and the
        /// ApplianceCols index.
        /// </summary>
        public class AcApplianceGridCellView : ICellView
        {
            private AcApplianceGrid viewModelGrid;

            public AcApplianceGridCellView(AcApplianceGrid viewModelGrid)
            {
                this.viewModelGrid = viewModelGrid;
            }

            public bool? IsLocked(int row, int col)
            {
                // Looks up the row for this grid row index through the grid.
                var rowItem = viewModelGrid.GetRowItem(row);
                // The pre-change and Revit apply columns are locked for read-only rows, which are
                // the indoor rows under an outdoor unit.
                if(col == (int)AcApplianceGrid.ApplianceCols.変更前_適用 || col == (int)AcApplianceGrid.ApplianceCols.Revit情報を変更_適用)
                {
                    if(rowItem.IsReadOnly)
                    {
                        return true;
                    }
                }
                // The reselection apply column is locked when the row has no appliance record or
                // its Revit model text is "削除".
                if (col == (int)AcApplianceGrid.ApplianceCols.能力再選定_適用)
                {
                    if (rowItem.ApplianceInfo == null || rowItem.RevitApplianceModel == "削除")
                    {
                        return true;
                    }
                }
                // Returns null for every other cell, which leaves the lock state undecided here.
                return default;
            }

            public bool IsValueVisible(int row, int col)
            {
                var rowItem = viewModelGrid.GetRowItem(row);
                // Hides the reselection checkbox on rows whose Revit model text is "削除", matching
                // the lock above.
                if (col == (int)AcApplianceGrid.ApplianceCols.能力再選定_適用 && rowItem.RevitApplianceModel == "削除")
                {
                    return false;
                }
                return true;
            }
        }
    }
}
