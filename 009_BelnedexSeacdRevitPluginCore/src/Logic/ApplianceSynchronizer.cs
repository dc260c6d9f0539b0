/*
 * Compares the air-conditioning appliances recorded in a SeACD project with the Revit family
 * instances placed for them, builds per-appliance change sets, and after user confirmation writes
 * the appliance links back onto the instances. Execute calls GetList, which collects the AC family
 * instances and ties them to system appliances through GetApplianceInstanceList. GetList then
 * sends each system to the multi-type or the package-type comparison. Those comparisons return
 * ApplianceInstanceSet records whose ordered ApplianceSpecSet lists describe current, removed,
 * reduced and restore specs, and only sets flagged HasChanged reach the confirmation view.
 * SyncElementIds then rewrites the entity JSON stored on the instances and queues the instance
 * keys of appliances the project no longer holds into ApplianceFamilyMap.Current.
 */
using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Command;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class ApplianceSynchronizer
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// SeACD project whose ApplianceContainer, AcContainer and rooms are read by every
        /// comparison method; set once in the constructor.
        /// </summary>
        private Belnedex.Seacd.Model.Project sefrDocument;
        /// <summary>
        /// Revit document whose family instances are compared; also used to resolve instance
        /// UniqueIds back to elements.
        /// </summary>
        private Autodesk.Revit.DB.Document revitDocument;

        public ApplianceSynchronizer(Autodesk.Revit.DB.Document revitDocument, Belnedex.Seacd.Model.Project sefrDocument)
        {
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
        }

        /// <summary>
        /// Entry point: builds the change sets, stops early when none changed, and otherwise asks
        /// the user before touching Revit.
        /// </summary>
        public void Execute()
        {
            // Only sets flagged HasChanged survive; ToDictionary throws if two of them carry equal
            // ApplianceKey values, so each changed set needs a distinct key.
            var updateDictionary = this.GetList()
                .Where(item => item.HasChanged)
                .ToDictionary(item => item.ApplianceKey, item => item.ApplianceSets);

            // With nothing changed no dialog is shown and neither document is modified.
            if (!updateDictionary.Any())
            {
                // 更新対象無し
                return;
            }

            // SyncElementIds runs only when the confirmation view returns true; on cancel nothing
            // is written and no message appears.
            if (ViewCommands.ShowConfirmToSeacdView(sefrDocument, revitDocument, updateDictionary))
            {
                // 機器情報反映 実行
                SyncElementIds(revitDocument, sefrDocument);
                // Success message is formatted with "SeACD" as its argument and shown only after
                // SyncElementIds has returned.
                MessageBoxUtility.MessageBox(AlriDex.Common.StringUtilities.GetMessage(RevitMessage.同期処理_成功, new[] { "SeACD" }), "", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Makes two passes. The first pass rewrites the stored entity on any instance whose custom
        /// parameter fails IsValid. The second pass walks ApplianceFamilyMap.Current and either
        /// relinks the mapped instances or queues them for deletion. It is static and takes both
        /// documents as arguments, so it needs no synchronizer state.
        /// </summary>
        public static void SyncElementIds(Autodesk.Revit.DB.Document revitDocument, Belnedex.Seacd.Model.Project seacdDocument)
        {
            // ファイド上に存在する対象ファミリインスタンスをループ
            foreach (FamilyInstance familyInstance in SefrFamilyUtilities.GetValidFamilyInstances(revitDocument))
            {
                ExceptionUtilities.Try(() =>
                {
                    var customParameter = CustomParameterUtilities.GetCustomParameter(familyInstance);
                    // Instances whose parameter already passes IsValid are left untouched; only
                    // the others are considered for rewriting.
                    if (customParameter.IsValid(familyInstance))
                        return;
                  
                    // The entity is rewritten from its own JSON only when its ApplianceUid names
                    // an appliance still in the project; a missing ApplianceUid becomes Guid.Empty
                    // through GetValueOrDefault and is checked against the project under that key.
                    var instanceEntity = EntityBase.DeserializeJsonString<FamilyInstanceEntity>(customParameter.EntityJson);

                if (seacdDocument.ApplianceContainer.AppInfos.Contains(instanceEntity.ApplianceUid.GetValueOrDefault()))
                    CustomParameterUtilities.SetEntity(familyInstance, instanceEntity);
                });
            }
            // ApplianceFamilyMapのApplianceSpecSetsで存在しない機器を削除する
            foreach (var keyValue in ApplianceFamilyMap.Current.ApplianceSpecSets)
            {
                // Map entries whose appliance still exists are relinked; entries whose appliance
                // is gone have their instances queued for deletion.
                ExceptionUtilities.Try(() =>
                {
                    // ファイド上に存在する機器情報
                    if (seacdDocument.ApplianceContainer.AppInfos.Contains(keyValue.Key))
                    {
                        // 機器にひも付くファミリインスタンスをループ
                        foreach (var instanceKeys in keyValue.Value.InstanceKeys)
                        {
                            // idからRevitのファミリーインスタンスを取得
                            var familyInstance = revitDocument.GetElement(instanceKeys.UniqueId) as FamilyInstance;
                            var familyInstanceEntity = GetFamilyInstanceEntity(familyInstance);

                            // Instances without stored entity JSON give null here and are skipped.
                            if (familyInstanceEntity != null)
                            {
                                // The new entity takes the appliance Uid from the map key and
                                // keeps the InstallationUid read from the instance, so only the
                                // appliance link changes.
                                var instanceEntity = new Model.FamilyInstanceEntity(keyValue.Key, familyInstanceEntity.InstallationUid);

                                CustomParameterUtilities.SetEntity(familyInstance, instanceEntity);
                            }
                        }
                    }
                    else
                    {
                        foreach (var instanceKeys in keyValue.Value.InstanceKeys)
                        {
                            // Nothing is deleted here: every instance key of the missing appliance
                            // is appended to DeleteApplianceInstanceIds for later processing.
                            ApplianceFamilyMap.Current.DeleteApplianceInstanceIds.Add(instanceKeys);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Gathers the AC family instances, turns them into per-system appliance rows, and asks the
        /// comparison that matches each system's outdoor type for its sets.
        /// </summary>
        private KeyedCollection<Guid, ApplianceInstanceSet> GetList()
        {
            var resultList = new GenericKeyedCollection<Guid, ApplianceInstanceSet>();

            var acapplianceFamilyInstancelist = this.GetValidAcFamilyInstances();
            var applianceInstanceInfoList = this.GetApplianceInstanceList(acapplianceFamilyInstancelist);

            foreach (var system in this.sefrDocument.AcContainer.Systems)
            {
                // システムに紐づく機器
                var applianceInstanceList = applianceInstanceInfoList.Where(instance => instance.Key == system.Uid);

                // A system flagged as multi type is handled by the multi comparison even if it is
                // also flagged as package type; a system flagged neither way adds no sets.
                if (system.IsOutdoorApplianceMultiType == true)
                {
                    foreach (var applianceInstance in this.GetMulutiApplianceList(applianceInstanceList))
                    {
                        resultList.Add(applianceInstance);
                    }
                }
                else if (system.IsOutdoorAppliancePackageType == true)
                {
                    foreach (var applianceInstance in this.GetPackageApplianceDictionaryList(applianceInstanceList))
                    {
                        resultList.Add(applianceInstance);
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Keeps only placed instances whose stored entity points at a project appliance whose
        /// selection group is AC indoor or AC outdoor.
        /// </summary>
        private IList<FamilyInstance> GetValidAcFamilyInstances()
        {
            var result = new List<FamilyInstance>();
            var familyInstanceList = SefrFamilyUtilities.GetValidFamilyInstances(this.revitDocument);

            foreach (var familyInstance in familyInstanceList)
            {
                var instanceEntity = GetFamilyInstanceEntity(familyInstance);
                // A missing entity or ApplianceUid leads to a lookup under Guid.Empty.
                var uid = instanceEntity?.ApplianceUid;
                var appInfo = this.sefrDocument.ApplianceContainer.AppInfos.TryItem(uid.GetValueOrDefault());

                if (appInfo != null)
                {
                    // The selection info is dereferenced without a null check, so every matched
                    // appliance info is expected to reference an existing selection info.
                    var selectionInfo = this.sefrDocument.ApplianceContainer.SelectionInfos.TryItem(appInfo.SelectionInfoUid);

                    if (selectionInfo.Group.IsAcOutdoorAppliance || selectionInfo.Group.IsAcIndoorAppliance)
                    {
                        result.Add(familyInstance);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Row tying one project appliance to its placed instances. Key is the owning system's Uid,
        /// not the appliance's, so many rows share one Key; that is why GetList filters them with
        /// Where instead of a keyed lookup.
        /// </summary>
        private class AcApplianceInstance : IEntityKey<Guid>
        {
            public AcApplianceInstance(AcSystem acSystem, ApplianceKey appKey, ApplianceInfo applianceInfo, ApplianceSelectionInfo selectionInfo,
                IReadOnlyList<FamilyInstance> familyInstanceList)
            {
                this.Key = acSystem.Uid;
                this.ApplianceKey = appKey;

                this.ApplianceInfo = applianceInfo;
                this.SelectionInfo = selectionInfo;
                this.FamilyInstances = familyInstanceList;
            }

            public Guid Key { get; }

            public ApplianceKey ApplianceKey { get; }

            public ApplianceInfo ApplianceInfo { get; }

            public ApplianceSelectionInfo SelectionInfo { get; }

            public IReadOnlyList<FamilyInstance> FamilyInstances { get; }
        }

        /// <summary>
        /// Builds one row per outdoor appliance and per indoor room appliance of every system,
        /// attaching the placed instances whose stored ApplianceUid equals the row's appliance Uid.
        /// </summary>
        private IReadOnlyList<AcApplianceInstance> GetApplianceInstanceList(IList<FamilyInstance> familyInstanceList)
        {
            var resultList = new List<AcApplianceInstance>();
            // Grouping reads each instance's entity again and dereferences it, so the input is
            // expected to be the list from GetValidAcFamilyInstances; an appliance with no placed
            // instances ends up with an empty instance list.
            var familyInstanceGroups = familyInstanceList.GroupBy(instance => GetFamilyInstanceEntity(instance).ApplianceUid);

            foreach (var system in this.sefrDocument.AcContainer.Systems)
            {
                // 室外機分割リスト
                foreach (var outdoorAppInfo in system.OutdoorApplianceInfoUids.Select(uid => this.sefrDocument.ApplianceContainer.AppInfos.TryItem(uid)).Where(info => info != null && info.IsAddedAppliance == false))
                {
                    // Every outdoor row of a system shares the system's single outdoor selection
                    // info, and its key uses the system's outdoor floor with no room.
                    var outdoorSelectionInfo = this.sefrDocument.ApplianceContainer.SelectionInfos.TryItem(system.OutdoorSelectionInfoUid);
                    var appKey = new ApplianceKey(outdoorAppInfo.Uid, system.OutdoorFloorUid, null, outdoorSelectionInfo.Group);
                    // Concatenating the matching groups yields the instances for this appliance;
                    // at most one group can match because group keys are distinct.
                    var familyInstaces = familyInstanceGroups.Where(instance => instance.Key == outdoorAppInfo.Uid).Select(instaces => instaces).ToList();
                    var row = new AcApplianceInstance(system, appKey, outdoorAppInfo, outdoorSelectionInfo, familyInstaces.SelectMany(instaces => instaces).ToList());
                    resultList.Add(row);
                }

                // 室内機分割リスト
                var rooms = this.sefrDocument.ApplianceContainer.RoomApps.Where(room => room.AcSystemUid == system.Uid);

                //室内機は通常機器含む設置数を保持しているため、通常機器に空調機器として抽出されているか否かで分けられている。
                foreach (var roomApp in rooms)
                {
                    // The room is looked up by the room appliance's Uid and supplies the floor and
                    // room Uids of each indoor key.
                    var room = this.sefrDocument.GetRoom(roomApp.Uid);
                    foreach (var roomInfo in roomApp.Infos)
                    {
                        var selectionInfo = this.sefrDocument.ApplianceContainer.SelectionInfos.TryItem(roomInfo.SelectionInfoUid);
                        // Only infos whose selection group is AC indoor become rows; other
                        // appliances in the same room are skipped.
                        if (selectionInfo.Group.IsAcIndoorAppliance)
                        {
                            var appInfo = this.sefrDocument.ApplianceContainer.AppInfos.TryItem(roomInfo.ApplianceInfoUid);
                            var appKey = new ApplianceKey(appInfo.Uid, room.FloorUid, room.Uid, selectionInfo.Group);
                            var addList = familyInstanceGroups.Where(instance => instance.Key == appInfo.Uid).Select(instaces => instaces).ToList();
                            var row = new AcApplianceInstance(system, appKey, appInfo, selectionInfo, addList.SelectMany(instaces => instaces).ToList());
                            resultList.Add(row);
                        }
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Builds baseline sets for every row of a multi-type system, then compares only the first
        /// placed outdoor instance with the registered outdoor appliance. A missing placement or a
        /// family mismatch resets every set; a same-family symbol swap marks only the outdoor set;
        /// otherwise indoor rows are compared and merged in.
        /// </summary>
        private KeyedCollection<Guid, ApplianceInstanceSet> GetMulutiApplianceList(IEnumerable<AcApplianceInstance> applianceInstanceList)
        {
            var result = new GenericKeyedCollection<Guid, ApplianceInstanceSet>();

            var outdoorAppInstance = applianceInstanceList.FirstOrDefault(instance => instance.SelectionInfo.Group.IsAcOutdoorAppliance);
            // Without an outdoor row, or without a maker catalog entity on its selection info, the
            // system contributes no sets at all.
            if (outdoorAppInstance?.SelectionInfo.MakerCatalog?.Entity == null)
                return result;

            // Only the first placed outdoor instance is examined; it is null when none is placed,
            // which the reset path below covers.
            var symboleSourceFamilyInstance = outdoorAppInstance.FamilyInstances.FirstOrDefault();
            bool allEqual;

            foreach (var applianceInstance in applianceInstanceList)
            {
                var set = new ApplianceInstanceSet(applianceInstance.ApplianceKey);
                var info = applianceInstance.ApplianceInfo;
                var keySet = info.GetElementKeySet();
                var spec = info.Spec;
                // Baseline spec set: the registered spec and count, holding every placed instance
                // of this row; HasChanged stays false here.
                var specSet = new ApplianceSpecSet(spec, (int)info.Count.Value);

                foreach (var familyInstance in applianceInstance.FamilyInstances)
                {
                    ElementKeySet instanceKey = familyInstance.GetElementKeySet();

                    specSet.InstanceKeys.Add(instanceKey);
                }

                set.ApplianceSets.Add(specSet);
                result.Add(set);
            }

            // ファミリインスタンスが存在しないか、一つ違っているか
            allEqual = false;

            // 置かれていない場合（存在しない場合）
            if (!outdoorAppInstance.FamilyInstances.Any())
            {
                allEqual = true;
            }
            else
            {
                var entity = FamilySymbolEntity.GetFamilySymbolEntity(symboleSourceFamilyInstance.Symbol);
                var family = FamilyEntity.GetFamilyEntity(symboleSourceFamilyInstance.Symbol.Family);

                if (entity != null && family != null)
                {
                    // ファミリシンボルに格納されているIDとファミリ名
                    var appKeySet = outdoorAppInstance.ApplianceInfo.GetElementKeySet();
                    var appSelectionKeySet = outdoorAppInstance.SelectionInfo.GetElementKeySet();

                    // If the registered appliance matches the placed symbol, the outdoor unit is
                    // unchanged and control falls through to the indoor comparison.
                    if (!appKeySet.Equals(symboleSourceFamilyInstance.Symbol))
                    {
                        // ファミリインスタンス側の機器情報が違うか
                        if (appSelectionKeySet.Equals(symboleSourceFamilyInstance.Symbol.Family))
                        {
                            // ファミリ選定情報は一致
                            var set = result.TryItem(outdoorAppInstance.ApplianceInfo.Uid);
                            set.HasChanged = true;
                            // A spec set rebuilt from the kits stored on the placed symbol and
                            // family, with count 1 and only the source instance, followed by a
                            // spec set with a null argument.
                            var spec = SefrUtilities.GetApplianceSpecFromSymbolKey(this.sefrDocument, entity.ApplianceInfoKit, family.SelectionInfoKit);
                            ElementKeySet keySet = symboleSourceFamilyInstance.Symbol.GetElementKeySet();
                            var specSet = new ApplianceSpecSet(spec, 1);
                            ElementKeySet instanceKey = symboleSourceFamilyInstance.GetElementKeySet();
                            specSet.InstanceKeys.Add(instanceKey);
                            set.ApplianceSets.Add(specSet);
                            var removedSet = new ApplianceSpecSet(null);
                            set.ApplianceSets.Add(removedSet);
                        }
                        else
                        {
                            allEqual = true;
                        }
                    }
                }
                else
                {
                    allEqual = true;
                }
            }

            // 全コピーの場合
            if (allEqual == true)
            {
                // Reset: each row's set is marked changed and gets a "削除" set holding all its
                // placed instances, then a spec set built with null.
                foreach (var applianceInstance in applianceInstanceList)
                {
                    var set = result.TryItem(applianceInstance.ApplianceInfo.Uid);
                    set.HasChanged = true;
                    var removedSet = new ApplianceSpecSet("削除");
                    foreach (var familyInstance in applianceInstance.FamilyInstances)
                    {
                        var instanceKey = familyInstance.GetElementKeySet();
                        removedSet.InstanceKeys.Add(instanceKey);
                    }
                    set.ApplianceSets.Add(removedSet);

                    // 復元処理
                    {
                        var restoreSet = new ApplianceSpecSet(null);
                        set.ApplianceSets.Add(restoreSet);
                    }
                }
                // The indoor comparison is skipped entirely after a reset.
                return result;
            }

            // 室内機一覧
            var indoorApplianceInstanceList = applianceInstanceList.Where(instance => instance.SelectionInfo.Group.IsAcIndoorAppliance).ToList();
            // Indoor sets whose key already exists are appended to the baseline set and mark it
            // changed; sets with new keys, such as added units, are added as they are.
            foreach (var set in this.GetMulutiIndoorApplianceList(indoorApplianceInstanceList))
            {
                var targrtset = result.TryItem(set.Key);
                if (targrtset != null)
                {
                    targrtset.HasChanged = true;
                    foreach (var applianceKeySet in set.ApplianceSets)
                    {
                        targrtset.ApplianceSets.Add(applianceKeySet);
                    }
                }
                else
                {
                    result.Add(set);
                }
            }

            return result;
        }

        private class ApplianceKit : IEntityKey<string>
        {
            public IList<ElementKeySet> InstanceKeys { get; } = new List<ElementKeySet>();

            public ApplianceKit(string key)
            {
                this.Key = key;
            }

            public string Key { get; }

            public SelectionInfoKit SelectionInfoKit { get; set; }

            public ApplianceInfoKit ApplianceInfoKit { get; set; }
        }

        /// <summary>
        /// For each indoor row, groups the placed instances of the selected family by symbol. With
        /// no such instance, the row is reset. When the registered symbol accounts for the full
        /// count, the row is skipped. With two or more symbols, it is split into reduction and
        /// addition sets, and with exactly one symbol it is treated as an exchange.
        /// </summary>
        private KeyedCollection<Guid, ApplianceInstanceSet> GetMulutiIndoorApplianceList(ICollection<AcApplianceInstance> indoorApplianceList)
        {
            var result = new GenericKeyedCollection<Guid, ApplianceInstanceSet>();

            if (!indoorApplianceList.Any())
                return result;

            foreach (var indoorInstance in indoorApplianceList)
            {
                // 室内機機器廃止で復元場合
                {
                    // 顕熱設計値
                    var roomApp = this.sefrDocument.GetRoomApplianceFromAppliance(indoorInstance.ApplianceInfo.Uid);
                    var acRoom = this.sefrDocument.AcContainer.Rooms.TryItem(roomApp.Uid);
                    var room = this.sefrDocument.GetRoom(acRoom.Uid);

                    // 室内機の室あたりの台数
                    var roomApplianceInfoCount = roomApp.Infos.Count(info => info.IsAcAppliance == true);

                    // Splits the room's necessary cooling and heating capacity evenly over its AC
                    // infos; for example, 12 over 3 infos gives 4 each, and a missing value counts
                    // as its default.
                    var capacity = new Seacd.Model.AcCapacity()
                    {
                        Cooling = acRoom.LoadValue.NecessaryCoolingCapacity.GetValueOrDefault() / roomApplianceInfoCount,
                        Heating = acRoom.LoadValue.NecessaryHeatingCapacity.GetValueOrDefault() / roomApplianceInfoCount,
                    };

                    var appElementKey = indoorInstance.ApplianceInfo.GetElementKeySet();
                    var selectionElementKey = indoorInstance.SelectionInfo.GetElementKeySet();
                    // Maps instance UniqueId to symbol for the placed instances whose family
                    // matches this row's selection info; instances of other families are left out.
                    var symbolKeyValue = new Dictionary<string, FamilySymbol>();

                    foreach (var instance in indoorInstance.FamilyInstances)
                    {
                        if (selectionElementKey.Equals(instance.Symbol.Family))
                        {
                            symbolKeyValue.Add(instance.UniqueId, instance.Symbol);
                        }
                    }

                    // ファミリインスタンスが無い場合
                    if (!symbolKeyValue.Any())
                    {
                        // With no instance of the selected family, the row is reset: a "削除" set
                        // holding every placed instance, then a spec set built with null.
                        var set = new ApplianceInstanceSet(indoorInstance.ApplianceKey);
                        set.HasChanged = true;
                        var removedSet = new ApplianceSpecSet("削除");
                        foreach (var familyInstance in indoorInstance.FamilyInstances)
                        {
                            ElementKeySet instanceKey = familyInstance.GetElementKeySet();
                            removedSet.InstanceKeys.Add(instanceKey);
                        }
                        set.ApplianceSets.Add(removedSet);
                        {
                            var restoreSet = new ApplianceSpecSet(null);
                            set.ApplianceSets.Add(restoreSet);
                            result.Add(set);
                        }
                        continue;
                    }

                    // ファミリインスタンスの個数が全台分ある場合,
                    if (symbolKeyValue.Count(keyValue => appElementKey.Equals(keyValue.Value)) == (int)indoorInstance.ApplianceInfo.Count.Value)
                    {
                        // ○全機器同じ機器が入っている場合。
                        continue;
                    }

                    // Groups by symbol UniqueId, so each group holds the instances of one family
                    // type; symbols equal to the appliance's RevitUID are the registered one.
                    var group = symbolKeyValue.GroupBy(item => item.Value.UniqueId);

                    // 既存機器が一部と別機器がある場合
                    if (group.Count() > 1)
                    {
                        // ○別の機器と機器が混じっている場合
                        foreach (var groupValue in group.Where(item => item.Key == indoorInstance.ApplianceInfo.RevitUID))
                        {
                            var set = new ApplianceInstanceSet(indoorInstance.ApplianceKey);
                            set.HasChanged = true;
                            var keyValue = groupValue.FirstOrDefault();
                            var currentSymbol = keyValue.Value;
                            var family = FamilyEntity.GetFamilyEntity(currentSymbol.Family);
                            var entity = FamilySymbolEntity.GetFamilySymbolEntity(currentSymbol);
                            var applianceSet = new ApplianceSpecSet(SefrUtilities.GetApplianceSpecFromSymbolKey(sefrDocument, entity.ApplianceInfoKit, family.SelectionInfoKit), groupValue.Count());
                            foreach (var familyInstance in groupValue)
                            {
                                ElementKeySet instanceKey = this.revitDocument.GetElement(familyInstance.Key).GetElementKeySet();
                                applianceSet.InstanceKeys.Add(instanceKey);
                            }
                            set.ApplianceSets.Add(applianceSet);
                            {
                                var reductionSet = new ApplianceSpecSet(indoorInstance.ApplianceInfo.Spec.GetStringValue(ApplianceSpecItemKeys.HeatType), groupValue.Count());
                                foreach (var familyInstance in groupValue)
                                {
                                    ElementKeySet instanceKey = this.revitDocument.GetElement(familyInstance.Key).GetElementKeySet();
                                    reductionSet.InstanceKeys.Add(instanceKey);
                                }
                                set.ApplianceSets.Add(reductionSet);
                                result.Add(set);
                            }
                        }

                        // 差し替えによる増設の場合
                        foreach (var groupValue in group.Where(item => item.Key != indoorInstance.ApplianceInfo.RevitUID))
                        {
                            var familyKeySet = groupValue.FirstOrDefault();

                            var family = FamilyEntity.GetFamilyEntity(familyKeySet.Value.Family);
                            var entity = FamilySymbolEntity.GetFamilySymbolEntity(familyKeySet.Value);
                            var set = new ApplianceInstanceSet(new ApplianceKey(Guid.NewGuid(), room.FloorUid, room.Uid, indoorInstance.SelectionInfo.Group));
                            set.HasChanged = true;
                            var noneApplianceSet = new ApplianceSpecSet("なし");
                            foreach (var familyInstance in groupValue)
                            {
                                ElementKeySet instanceKey = this.revitDocument.GetElement(familyInstance.Key).GetElementKeySet();
                                noneApplianceSet.InstanceKeys.Add(instanceKey);
                            }
                            set.ApplianceSets.Add(noneApplianceSet);
                            {
                                var currentSet = new ApplianceSpecSet(SefrUtilities.GetApplianceSpecFromSymbolKey(sefrDocument, entity.ApplianceInfoKit, family.SelectionInfoKit), groupValue.Count());
                                foreach (var familyInstance in groupValue)
                                {
                                    ElementKeySet instanceKey = this.revitDocument.GetElement(familyInstance.Key).GetElementKeySet();
                                    currentSet.InstanceKeys.Add(instanceKey);
                                }
                                set.ApplianceSets.Add(currentSet);
                                result.Add(set);

                                var restoreSet = new ApplianceSpecSet(null);
                                set.ApplianceSets.Add(restoreSet);
                            }
                        }
                        // Skips the exchange path, which only applies when a single symbol group
                        // exists.
                        continue;
                    }

                    {
                        // 交換の場合
                        var set = new ApplianceInstanceSet(indoorInstance.ApplianceKey);
                        set.HasChanged = true;
                        {
                            var firstGroup = group.FirstOrDefault();
                            var keyValue = firstGroup.FirstOrDefault();
                            var currentSymbol = keyValue.Value;
                            {
                                var family = FamilyEntity.GetFamilyEntity(currentSymbol.Family);
                                {
                                    var entity = FamilySymbolEntity.GetFamilySymbolEntity(currentSymbol);
                                    {
                                        var currentSet = new ApplianceSpecSet(SefrUtilities.GetApplianceSpecFromSymbolKey(sefrDocument, entity.ApplianceInfoKit, family.SelectionInfoKit), firstGroup.Count());
                                        foreach (var familyInstance in firstGroup)
                                        {
                                            ElementKeySet instanceKey = this.revitDocument.GetElement(familyInstance.Key).GetElementKeySet();
                                            currentSet.InstanceKeys.Add(instanceKey);
                                        }
                                        set.ApplianceSets.Add(currentSet);
                                        {
                                            var reductionSet = new ApplianceSpecSet(indoorInstance.ApplianceInfo.Spec.GetStringValue(ApplianceSpecItemKeys.HeatType),
                                                firstGroup.Count());
                                            foreach (var familyInstance in firstGroup)
                                            {
                                                ElementKeySet instanceKey = this.revitDocument.GetElement(familyInstance.Key).GetElementKeySet();
                                                reductionSet.InstanceKeys.Add(instanceKey);
                                            }
                                            set.ApplianceSets.Add(reductionSet);
                                            result.Add(set);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds baseline sets for a package-type system and resets all of them when any row has
        /// fewer placed instances than its count or any placed instance uses a symbol other than
        /// the registered one.
        /// </summary>
        private KeyedCollection<Guid, ApplianceInstanceSet> GetPackageApplianceDictionaryList(IEnumerable<AcApplianceInstance> applianceInstanceList)
        {
            var result = new GenericKeyedCollection<Guid, ApplianceInstanceSet>();

            foreach (var appInstance in applianceInstanceList)
            {
                var set = new ApplianceInstanceSet(appInstance.ApplianceKey);
                var info = appInstance.ApplianceInfo;
                ApplianceSpecSet specSet = null;

                if (appInstance.SelectionInfo.Group.IsAcOutdoorAppliance)
                {
                    var spec = info.Spec;
                    // Outdoor units use the registered spec directly.
                    specSet = new ApplianceSpecSet(spec, (int)info.Count.Value);
                }
                else if (appInstance.SelectionInfo.Group.IsAcIndoorAppliance)
                {
                    // パッケージエアコンの室内機の場合、エアコンデータの保持値から取ってくると、機器登録に使われた房数分が入っているため、
                    // revitファミリーが参照先としているファミリーのデータを持ってくる
                    var spec = appInstance.SelectionInfo.MakerCatalog?.Entity?.ApplianceSpecs.FirstOrDefault(item => item.Key == appInstance.ApplianceInfo.Spec.Key && item.PowerSupplyFrequency == appInstance.ApplianceInfo.Spec.PowerSupplyFrequency);
                    specSet = new ApplianceSpecSet(spec, (int)info.Count.Value);
                }

                // A row that is neither indoor nor outdoor AC still gets a set, but it has no spec
                // sets.
                if (specSet != null)
                {
                    foreach (var familyInstance in appInstance.FamilyInstances)
                    {
                        ElementKeySet instanceKey = familyInstance.GetElementKeySet();
                        specSet.InstanceKeys.Add(instanceKey);
                    }

                    set.ApplianceSets.Add(specSet);
                }
                result.Add(set);
            }

            // Scans the rows until the first shortfall or symbol mismatch.
            var isRestore = false;
            foreach (var appInstance in applianceInstanceList)
            {
                var instanceCount = appInstance.FamilyInstances.Count;
                var appCount = appInstance.ApplianceInfo.Count;

                //応急処置
                if (instanceCount < appCount)
                {
                    isRestore = true;
                    break;
                }

                {
                    var keySet = appInstance.ApplianceInfo.GetElementKeySet();

                    //個別機器のリスト
                    foreach (var familyInstance in appInstance.FamilyInstances)
                    {
                        if (!keySet.Equals(familyInstance.Symbol))
                        {
                            isRestore = true;
                            break;
                        }
                    }

                    // Leaves the outer loop as well once a mismatching symbol is found.
                    if (isRestore)
                    {
                        break;
                    }
                }
            }

            // 復元処理
            if (isRestore == true)
            {
                // On restore, every set is marked changed and gets a "削除" set with its instances,
                // then a spec set built with null. Without restore, no set is flagged, so Execute
                // drops them all.
                foreach (var appInstance in applianceInstanceList)
                {
                    // The lookup uses ApplianceKey.Key, which is exactly the key each set was
                    // added under.
                    var set = result.TryItem(appInstance.ApplianceKey.Key);
                    set.HasChanged = true;
                    var cleaerSet = new ApplianceSpecSet("削除");
                    foreach (var familyInstance in appInstance.FamilyInstances)
                    {
                        ElementKeySet instanceKey = familyInstance.GetElementKeySet();
                        cleaerSet.InstanceKeys.Add(instanceKey);
                    }
                    set.ApplianceSets.Add(cleaerSet);
                    // 復元処理
                    {
                        var restoreSet = new ApplianceSpecSet(null);
                        set.ApplianceSets.Add(restoreSet);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the element's custom parameter and deserializes its entity JSON; null, empty or
        /// whitespace-only JSON yields null instead of a deserialization attempt.
        /// </summary>
        private static FamilyInstanceEntity GetFamilyInstanceEntity(Element element)
        {
            var customParameter = CustomParameterUtilities.GetCustomParameter(element);

            if (string.IsNullOrWhiteSpace(customParameter.EntityJson))
                return null;

            return EntityBase.DeserializeJsonString<FamilyInstanceEntity>(customParameter.EntityJson);
        }

        /// <summary>
        /// Result record for one appliance key: the ordered spec sets to show and whether they
        /// describe a change.
        /// </summary>
        private class ApplianceInstanceSet : IEntityKey<Guid>
        {
            public ApplianceInstanceSet(ApplianceKey applianceKey)
            {
                this.ApplianceKey = applianceKey;
            }

            /// <summary>
            /// Keyed collections index sets by this value, which comes from the appliance key.
            /// </summary>
            public Guid Key => this.ApplianceKey.Key;

            /// <summary>
            /// Starts false; only sets that a comparison marks true reach the confirmation view.
            /// </summary>
            public bool HasChanged { get; set; }

            public ApplianceKey ApplianceKey { get; }

            /// <summary>
            /// Order matters: the current or registered spec sets come first, then the removal or
            /// reduction sets, and the null-argument restore set is added last where one is used.
            /// </summary>
            public IList<ApplianceSpecSet> ApplianceSets { get; } = new List<ApplianceSpecSet>();
        }
    }
}
