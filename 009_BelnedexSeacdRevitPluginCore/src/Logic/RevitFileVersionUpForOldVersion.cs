/*
 * Upgrades a Revit document and the project model loaded with it from older plugin versions by
 * re-stamping levels, spaces, families, family types and family instances with identifiers and
 * entity data taken from the project. Convert builds a list of converters, each pairing a
 * threshold version with a step delegate, and runs every step whose threshold is newer than the
 * project's version, in list order. The first step finds elements by stored UniqueId, falls back
 * to names rebuilt from selection info, and writes joined-string entities. The second step writes
 * structured entities, renames families, rewrites instance parameters and types, then deletes
 * families and types whose stored key no longer deserializes. GetRugFamilyFileMaster and
 * GetOldFamilyTypeName rebuild lookup keys that both steps share.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Holds no state between calls: each Convert call builds a fresh converter list, and each step
    /// re-queries the document for the elements it needs.
    /// </summary>
    public static class RevitFileVersionUpForOldVersion
    {
        /// <summary>一つ前のバージョンのリビジョンファイルをこのバージョンにアップグレードします。
        /// このメソッドはプロジェクトの読み込み直後、プロジェクトの情報を取得するより前に呼び出されることが前提です。
        /// </summary>
        public static bool Convert(Project project, Version projectVersion, Autodesk.Revit.DB.Document revitDocument)
        {
            //コンバートが必要な場合は、新しい順に書くようにしてください！
            var converterCollection = new List<Converter>();
            converterCollection.Add(new Converter(Belnedex.Seacd.Model.Project.Version1_0_9_0, Convert_1_0_7_0_To_1_0_9_0));
            converterCollection.Add(new Converter(Belnedex.Seacd.Model.Project.Version1_0_12_0, Convert_1_0_9_0_To_1_0_12_0));

            // Starts false, so a project already at or past every threshold reports no upgrade.
            var isUpgraded = false;
            foreach (var converter in converterCollection)
            {
                // Each converter is wrapped in its own ExceptionUtilities.Try call, separate from
                // the other converters.
                ExceptionUtilities.Try(() =>
                {
                    // The comparison is strict: a project whose version equals the threshold is
                    // treated as already converted.
                    if (converter.CheckVersion > projectVersion)
                    {
                        // A null Execute yields null through ?. and then false through ??, so it
                        // counts as no upgrade. The |= keeps the flag true once any step has
                        // returned true.
                        isUpgraded |= converter.Execute?.Invoke(project, revitDocument) ?? false;
                    }
                });
            }
            // True when at least one step ran and returned true; both steps shown end with return
            // true, so any step that completes makes this true.
            return isUpgraded;
        }

        /// <summary>
        /// Immutable pair of a threshold version and the step that brings a project up to it; both
        /// are set only by the constructor.
        /// </summary>
        private class Converter
        {
           public Converter(Version checkVersion,Func<Project,Autodesk.Revit.DB.Document,bool> execute )
           {
                CheckVersion=checkVersion;
                Execute = execute;
            }
            public Version CheckVersion { get; }
            public Func<Project, Autodesk.Revit.DB.Document,bool> Execute { get; }

        }

        #region コンバータ名の付け方
        // Convert_[RfaOrDwgOrRvtOrIfcVersion]_[Conv-target-Version]_To_[RfaOrDwgOrRvtOrIfcVersion]_[Convert-dest-Version]
        // ～_To_～については、もし移行先に該当するものが存在しない場合（たとえば、プロジェクトだけコンバータを用意したい場合）は、省略可能
        #endregion

        #region バージョンごとのコンバート処理
        #region Revit 1.0.7.0 → 1.0.9.0

        private static bool Convert_1_0_7_0_To_1_0_9_0(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            #region 階層
            {
                // A floor whose RevitUID matches no level's UniqueId is skipped; a matched level
                // gets the floor's Uid written as its string entity.
                var allLevels = RevitUtilities.GetOrderedLevels(revitDocument);
                foreach (var floor in project.FloorContainer.Items)
                {
                    var level = allLevels.FirstOrDefault(item => item.UniqueId == floor.RevitUID);
                    if (level != null)
                    {
                        level.SetStringEntity(floor.Uid.ToString());
                    }
                }
            }
            #endregion
            #region 部屋
            {
                // Same matching as for levels: a room with no space whose UniqueId equals its
                // RevitUID is skipped.
                var allSpaces = RevitUtilities.GetSpaces(revitDocument);
                foreach (var room in project.RoomContainer.Items)
                {
                    var space = allSpaces.FirstOrDefault(item => item.UniqueId == room.RevitUID);
                    if (space != null)
                    {
                        space.SetStringEntity(room.Uid.ToString());
                    }
                }
            }
            #endregion
            #region 機器 - マスタファイル

            // Fetched once and reused by the family-type step below to find each selection's
            // family.
            var allFamilies = FamilyUtilities.GetFamilies(revitDocument);
            {
                foreach (var selectionInfo in project.ApplianceContainer.SelectionInfos)
                {
                    // Key parts in a fixed order: maker key, catalog type key, catalog issued
                    // date, group key. Parts M, T, D, G produce "M{sep}T{sep}D{sep}G", where {sep}
                    // is SefrConstants.Separator.
                    var stringKeys = new[]
                    {
                        SefrMaster.ToMakerKey(selectionInfo.MakerUid),//Maker
                        selectionInfo.CatalogEqTypeKey,//CatalogTypeKey
                        selectionInfo.CatalogIssuedDate,//CatalogIssuedDate
                        selectionInfo.Group.Key,//groupKey
                    };

                    var entity = string.Join(SefrConstants.Separator, stringKeys);

                    // The first lookup is by the UniqueId stored on the selection info; when that
                    // finds nothing, the family is searched by its name instead.
                    var famimily = allFamilies.FirstOrDefault(item => item.UniqueId == selectionInfo.RevitUID);
                    if (famimily == null)
                    {
                        var familyName = selectionInfo.MakerTitle;
                        // Blank group names are dropped and repeats collapsed before joining.
                        // MakerTitle "A" with group names X, "", X, Y gives the name
                        // "A{sep}X{sep}Y".
                        var groupNames = selectionInfo.Group.GroupNames.Where(name => !string.IsNullOrWhiteSpace(name)).Distinct();
                        var groups = string.Join(SefrConstants.Separator, groupNames);

                        familyName = string.Join(SefrConstants.Separator, new[] { familyName, groups });

                        famimily = allFamilies.FirstOrDefault(item => item.Name == familyName);

                    }
                    if (famimily != null)
                    {
                        // A selection that matches no family by UniqueId or by name is skipped
                        // without error.
                        famimily.SyncId(selectionInfo);
                        famimily.SetStringEntity(entity);
                    }
                }
            }


            #endregion
            #region 機器 - 型ファイル
            var allFamilySymbols = FamilyUtilities.GetFamilySymbols(revitDocument);
            var allFamilyInstances = FamilyUtilities.GetFamilyInstances(revitDocument);
            {

                // Appliances flagged IsAddedAppliance are excluded here and in both placement
                // sections below.
                foreach (var applianceInfo in project.ApplianceContainer.AppInfos.Where(info => !info.IsAddedAppliance))
                {
                    var selectionInfo = project.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);
                    var makerKey = SefrMaster.ToMakerKey(selectionInfo.MakerUid);
                    var familyTypeEntity = string.Join(SefrConstants.Separator, new string[] { makerKey, applianceInfo.Spec.Key });
                    // Computed before the UniqueId check because the fallback type name at the
                    // next lookup depends on the file master's key.
                    var fileMaster = GetRugFamilyFileMaster(selectionInfo);

                    var familySymbol = allFamilySymbols.FirstOrDefault(item => item.UniqueId == applianceInfo.RevitUID);

                    //設定されているUIDが正しくない場合は
                    if (familySymbol == null)
                    {
                        // Fallback: find the family through the selection's RevitUID, then a type
                        // whose name equals the rebuilt old type name and whose FamilyName equals
                        // that family's name. If no family is found, family?.Name is null and only
                        // types with a null FamilyName can match.
                        var familyTypeName = GetOldFamilyTypeName(fileMaster.Key, applianceInfo);
                        var family = allFamilies.FirstOrDefault(item => item.UniqueId == selectionInfo.RevitUID);
                        familySymbol = allFamilySymbols.FirstOrDefault(item => item.Name == familyTypeName && item.FamilyName == family?.Name);

                    }


                    if (familySymbol != null)
                    {
                        familySymbol.SyncId(applianceInfo);
                        familySymbol.SetStringEntity(familyTypeEntity);
                    }
                }
            }
            #endregion

            #region 野外機置き場
            {
                // For each system, the outdoor appliance is the first entry in
                // OutdoorApplianceInfoUids that resolves to an existing appliance info not flagged
                // IsAddedAppliance.
                foreach (var acSystem in project.AcContainer.Systems)
                {
                    var outdoorApplianceInfo = acSystem.OutdoorApplianceInfoUids
                        .Select(uid => project.ApplianceContainer.AppInfos.TryItem(uid))
                        .FirstOrDefault(info => info != null && !info.IsAddedAppliance);

                    if (outdoorApplianceInfo != null)
                    {
                        // Instances are selected by the ApplianceGuid in their custom parameters
                        // being the AC system's Uid, and are re-stamped with the appliance info's
                        // Uid, the system's outdoor floor and no room.
                        var outdoorInstances = allFamilyInstances.Where(instance => FamilyCustomParameter.GetFamilyCustomParamsFromFamilyInstance(instance)?.ApplianceGuid == acSystem.Uid);
                        foreach (var instance in outdoorInstances)
                        {
                            var osParam = new ApplianceCustomParameter(outdoorApplianceInfo.Uid, acSystem.OutdoorFloorUid, null);
                            instance.SetEntity(osParam);
                        }
                    }
                }
            }
            #endregion
            #region 室内機置き場
            {
                foreach (var roomAppliance in project.ApplianceContainer.RoomApps)
                {
                    // A virtual room entry redirects to its real room; otherwise the
                    // room-appliance Uid is itself used as the room Uid.
                    var vRoom = project.VContainer.Rooms.TryItem(roomAppliance.Uid);
                    var actualRoomUid = vRoom != null ? vRoom.RoomUid : roomAppliance.Uid;

                    var room = project.RoomContainer.Items.TryItem(actualRoomUid);
                    var floor = project.FloorContainer.Items.TryItem(room.FloorUid);

                    foreach (var roomApplianceInfo in roomAppliance.Infos)
                    {
                        var appInfo = project.ApplianceContainer.AppInfos.TryItem(roomApplianceInfo.ApplianceInfoUid);

                        if (appInfo != null && !appInfo.IsAddedAppliance)
                        {
                            // Instances are matched by ApplianceGuid being the appliance info's
                            // Uid. The entity written records the floor found through the actual
                            // room, but passes roomAppliance.Uid rather than actualRoomUid as the
                            // third argument.
                            var indoorInstances = allFamilyInstances.Where(instance => FamilyCustomParameter.GetFamilyCustomParamsFromFamilyInstance(instance)?.ApplianceGuid == appInfo.Uid);

                            foreach (var instance in indoorInstances)
                            {
                                var indoorParam = new ApplianceCustomParameter(appInfo.Uid, floor?.Uid, roomAppliance.Uid);
                                instance.SetEntity(indoorParam);
                            }
                        }

                    }
                }
            }
            #endregion
            // Returns true whether or not any element was matched.
            return true;
        }

        /// <summary>
        /// Resolves the family file map for a selection. It first looks for a group map under the
        /// selection's maker key and catalog with the same group key. When none is found, it falls
        /// back to the generic entry keyed by generalGenericFamilyFileKey, picks that entry's group
        /// by the selection's category code, and copies that group's FamilyFileKey into a new group
        /// map. The resolved FamilyFileKey then selects the returned file map.
        /// </summary>
        private static GenericFamilyFileMaster GetRugFamilyFileMaster(ApplianceSelectionInfo selectionInfo)
        {
            // Key of the fallback entry in GenericFamilyMapCollection that is used when the maker
            // has no specific group map.
            var generalGenericFamilyFileKey = "ISP";
            // Translates a category code to the group key used inside the fallback entry; several
            // codes share one group key. A code missing from this dictionary makes the indexer
            // throw KeyNotFoundException in the fallback branch.
            var cateNameDictionary = new Dictionary<Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes, string>
            {
                [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.Central000] = ""
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.ACPackage_Outdoor_Air1000] = "AcOutdoor"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.Outdoor_Air1010] = "AcOutdoor"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.ACPackage_Outdoor_Water1020] = "AcOutdoor"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.ACPackage_Indoor1100] = "AcIndoor"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.Vent2000] = "V"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.VentOA2010] = "V"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.VentFan3000] = "V"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.VentFanIndoor3010] = "V"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.VentAccessories4000] = "V"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.VentAccessories4010] = "V"
                , [Belnedex.Seacd.Model.ModelConstants.ApplianceCategoryCodes.VentAccessories4020] = "V"
            };
            var makerKey = SefrMaster.ToMakerKey(selectionInfo.MakerUid);
            var applianceGroupMap = SefrMaster.Current.FamilyMap.GenericFamilyMapCollection.TryItem(makerKey).FamilyApplianceMapCollection.TryItem(selectionInfo.Group.CatalogUid).FirstOrDefault(item => item.GroupKey == selectionInfo.Group.Key);
            if (applianceGroupMap == null)
            {
                var generalGenericFamilyFileMap = SefrMaster.Current.FamilyMap.GenericFamilyMapCollection.TryItem(generalGenericFamilyFileKey);
                var groupKey = cateNameDictionary[selectionInfo.Group.CategoryCode];
                // Only the first catalog collection of the fallback entry is searched for the
                // group key.
                var generalGenericFamilyFileGroupMap = generalGenericFamilyFileMap.FamilyApplianceMapCollection.FirstOrDefault().FirstOrDefault(item => item.GroupKey == groupKey);
                // Of the new map, only FamilyFileKey is read afterwards, when choosing the file
                // map to return.
                applianceGroupMap = new GenericFamilyApplianceGroupMap(makerKey, generalGenericFamilyFileGroupMap.CatalogUid, selectionInfo.Group.Key);
                applianceGroupMap.FamilyFileKey = generalGenericFamilyFileGroupMap.FamilyFileKey;
            }
            return SefrMaster.Current.FamilyMap.GetRugFamilyFileMap(applianceGroupMap.FamilyFileKey);
        }

        /// <summary>
        /// Rebuilds the type name used by older versions. It takes the spec keys registered for the
        /// file key plus Rate, keeps those with a non-blank value, appends each key's unit name,
        /// and joins the results. For keys P="5" (unit "kW") and ADConductor="10" (unit "mm") with
        /// Rate blank, the result is "5kW{sep}#10mm".
        /// </summary>
        private static string GetOldFamilyTypeName(string familyFileKey, ApplianceInfo applianceInfo)
        {
            // Rate is appended after the file's keys, so when it has a value it is always the last
            // segment.
            var items = SefrMaster.Current.FamilyMap.GetFamilySpecKeys(familyFileKey).Concat(new[] { ApplianceSpecItemKeys.Rate }).Where(item => !string.IsNullOrWhiteSpace(applianceInfo.Spec.GetStringValue(item)));
            var getValueFromALine = new List<string>();
            foreach (var item in items)
            {
                var value = applianceInfo.Spec.GetStringValue(item);
                // ADConductor values get a leading "#" only when one is not already there, so
                // "#10" and "10" both become "#10".
                if (item == ApplianceSpecItemKeys.ADConductor && value.FirstOrDefault() != '#')
                {
                    value = "#" + value;
                }
                // The unit name is appended to every kept value, after any "#" prefix has been
                // added.
                value += ApplianceSpecItemCollection.Current[item].UnitName;
                getValueFromALine.Add(value);
            }
            return string.Join(SefrConstants.Separator, getValueFromALine);
        }

        #endregion
        #region Revit 1.0.9.0 → 1.0.12.0
        /// <summary>
        /// The order matters: ConvertFamilies writes structured entities onto every element it can
        /// match, and only afterwards does DeleteFamilies remove elements whose non-blank key still
        /// fails to deserialize.
        /// </summary>
        private static bool Convert_1_0_9_0_To_1_0_12_0(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            ConvertFamilies(project, revitDocument);
            DeleteFamilies(project, revitDocument);
            return true;
        }


        private static void ConvertFamilies(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            var allFamilies = FamilyUtilities.GetFamilies(revitDocument);

            #region 機器マスタ
            var newDataList = new Dictionary<Guid, string>();
            var nameList = new Dictionary<Guid, string>();
            foreach (var selectionInfo in project.ApplianceContainer.SelectionInfos)
            {
                var stringKeys = new[]
                {
                    SefrMaster.ToMakerKey(selectionInfo.MakerUid),//Maker
                    selectionInfo.CatalogEqTypeKey,//CatalogTypeKey
                    selectionInfo.CatalogIssuedDate,//CatalogIssuedDate
                    selectionInfo.Group.Key,//groupKey
                };

                var entity = string.Join(SefrConstants.Separator, stringKeys);

                newDataList.Add(selectionInfo.Uid, entity);

                var famimilyName = string.Empty;
                var stringList = new List<string>();
                stringList.Add(selectionInfo.MakerTitle);

                // The issued date becomes part of the name only when it is not blank and is
                // neither "-" nor its full-width form. MakerTitle "A", date "D1" and groups X and
                // Y give "A{sep}D1{sep}X{sep}Y"; with date "-" the name is "A{sep}X{sep}Y".
                if (!string.IsNullOrWhiteSpace(selectionInfo.CatalogIssuedDate) && selectionInfo.CatalogIssuedDate != "-" && selectionInfo.CatalogIssuedDate != "－")
                {
                    stringList.Add(selectionInfo.CatalogIssuedDate);
                }

                var groupNames = selectionInfo.Group.GroupNames.Where(name => !string.IsNullOrWhiteSpace(name)).Distinct();
                var groups = string.Join(SefrConstants.Separator, groupNames);

                stringList.Add(groups);
                famimilyName = string.Join(SefrConstants.Separator, stringList);

                nameList.Add(selectionInfo.Uid, famimilyName);
            }
            // Families that carry a key are matched by their old joined-string key. Families with
            // no key are matched by their current name against the names built above.
            foreach (var family in allFamilies)
            {
                var familyKey = family.GetEntityStringKey();
                if (!string.IsNullOrWhiteSpace(familyKey))
                {
                    //重複登録バグ対策
                    if (newDataList.Any(item => item.Value == familyKey))
                    {
                        // If several selections produce the same key, the first entry found by
                        // FirstOrDefault wins.
                        var keyValue = newDataList.FirstOrDefault(item => item.Value == familyKey);
                        var selectionInfoUid = keyValue.Key;
                        var selectionInfo = project.ApplianceContainer.SelectionInfos.TryItem(selectionInfoUid);
                        family.SyncId(selectionInfo);
                        var selectionInfoKits = new SelectionInfoKit(SefrMaster.ToMakerKey(selectionInfo.MakerUid), selectionInfo.MakerCatalog.VAcType, selectionInfo.CatalogEqTypeKey, selectionInfo.CatalogIssuedDate, selectionInfo.Group.Key);

                        var fileMaster = GetRugFamilyFileMaster(selectionInfo);

                        var setFamilyEntity = nameList[selectionInfoUid];

                        // The family is renamed to the name built above, so the FamilyEntity
                        // written next records the new name. The type matching further down also
                        // relies on this renaming.
                        if (family.Name != setFamilyEntity)
                        {
                            family.Name = setFamilyEntity;
                        }

                        var familyEntityValue = new FamilyEntity(family.Name, selectionInfo.Group.CategoryCode, selectionInfoKits, fileMaster.Key);
                        family.SetEntity(familyEntityValue);
                    }
                }
                else
                {
                    // Here the name already equals the expected one, so only the id sync and the
                    // structured entity are applied.
                    if (nameList.Any(item => item.Value == family.Name))
                    {
                        var keyValue = nameList.FirstOrDefault(item => item.Value == family.Name);
                        var selectionInfoUid = keyValue.Key;
                        var selectionInfo = project.ApplianceContainer.SelectionInfos.TryItem(selectionInfoUid);
                        family.SyncId(selectionInfo);
                        var selectionInfoKits = new SelectionInfoKit(SefrMaster.ToMakerKey(selectionInfo.MakerUid), selectionInfo.MakerCatalog.VAcType, selectionInfo.CatalogEqTypeKey, selectionInfo.CatalogIssuedDate, selectionInfo.Group.Key);
                        var fileMaster = GetRugFamilyFileMaster(selectionInfo);

                        var familyEntityValue = new FamilyEntity(family.Name, selectionInfo.Group.CategoryCode, selectionInfoKits, fileMaster.Key);
                        family.SetEntity(familyEntityValue);
                    }
                }
            }
            #endregion
            #region 型ファイル
            var allFamilySymbols = FamilyUtilities.GetFamilySymbols(revitDocument);
            var appInfoStringList = new Dictionary<Guid, string>();
            foreach (var applianceInfo in project.ApplianceContainer.AppInfos.Where(info => !info.IsAddedAppliance))
            {
                var makerKey = SefrMaster.ToMakerKey(project.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid).MakerUid);
                var stringKeys = string.Join(SefrConstants.Separator, new string[] { makerKey, applianceInfo.Spec.Key });
                appInfoStringList.Add(applianceInfo.Uid, stringKeys);
            }
            // Types are matched through their FamilyName, which now reflects the renames above.
            // This includes appliances flagged IsAddedAppliance. When several appliance infos
            // rebuild the same old type name, each one re-syncs and rewrites the entity, so the
            // last match is what remains.
            foreach (var familySymbol in allFamilySymbols)
            {
                if (nameList.Any(keyValue => keyValue.Value == familySymbol.FamilyName))
                {
                    var selectionInfoUid = nameList.FirstOrDefault(keyValue => keyValue.Value == familySymbol.FamilyName).Key;
                    var selectionInfo = project.ApplianceContainer.SelectionInfos.TryItem(selectionInfoUid);
                    var fileMaster = GetRugFamilyFileMaster(selectionInfo);
                    foreach (var applianceInfo in project.ApplianceContainer.AppInfos.Where(info => info.SelectionInfoUid == selectionInfoUid))
                    {
                        if (GetOldFamilyTypeName(fileMaster.Key, applianceInfo) == familySymbol.Name)
                        {
                            familySymbol.SyncId(applianceInfo);
                            var jointInfo = new ApplianceInfoKit(SefrMaster.ToMakerKey(selectionInfo.MakerUid), applianceInfo.Spec.Key);
                            var familyTypeEntity = new FamilySymbolEntity(familySymbol.Name, jointInfo);
                            familySymbol.SetEntity(familyTypeEntity);
                        }
                    }

                }
            }
            #endregion

            #region 野外機置き場
            // Instances are fetched after families and types have been re-stamped, so the lookups
            // below see the updated elements.
            var allFamilyInstances = FamilyUtilities.GetFamilyInstances(revitDocument);
            // Parameter entry for the appliance number; its value is set on each matched instance
            // from the appliance info's Number.
            var _parameterMap = Belnedex.Seacd.Revit.Plugin.Core.Model.SefrMaster.Current.ParameterMap.FamilyParameterKeyCollection.TryItem(Belnedex.Seacd.Revit.Document.Model.SefrConstants.FamilyParameterKeys.ApplianceNumber);
            {
                foreach (var acSystem in project.AcContainer.Systems)
                {
                    var outdoorApplianceInfo = acSystem.OutdoorApplianceInfoUids.Select(uid => project.ApplianceContainer.AppInfos.TryItem(uid)).FirstOrDefault(info => info != null && !info.IsAddedAppliance);
                    if (outdoorApplianceInfo != null)
                    {
                        // This is the target type for the appliance; when it is null, instances
                        // keep their current type.
                        var familySymbol = allFamilySymbols.FirstOrDefault(item => item.UniqueId == outdoorApplianceInfo.RevitUID);

                        // Instances are now matched by the appliance Uid stored in their
                        // ApplianceCustomParameter. The previous step wrote that Uid as the first
                        // constructor argument.
                        var outdoorInstances = allFamilyInstances.Where(instance => ApplianceCustomParameter.GetApplianceUid(instance) == outdoorApplianceInfo.Uid);
                        // A single parameter object is built once and applied to every matched
                        // instance of this system.
                        var osParam = new ApplianceCustomParameter(outdoorApplianceInfo.Uid, acSystem.OutdoorFloorUid, null);
                        foreach (var instance in outdoorInstances)
                        {
                            _parameterMap.ParameterValue.SetValue(instance, outdoorApplianceInfo.Number);
                            instance.SetEntity(osParam);
                            // The type is reassigned only when it differs, which avoids a needless
                            // change to the instance's type.
                            if (familySymbol != null && instance.Symbol.UniqueId != familySymbol.UniqueId)
                            {
                                instance.Symbol = familySymbol;
                            }
                        }
                    }
                }
            }
            #endregion
            #region 室内機



            foreach (var roomAppliance in project.ApplianceContainer.RoomApps)
            {
                // Same virtual-room redirection as in the earlier step, but here the resolved
                // actualRoomUid is what gets stored on instances.
                var vRoom = project.VContainer.Rooms.TryItem(roomAppliance.Uid);
                var actualRoomUid = vRoom != null ? vRoom.RoomUid : roomAppliance.Uid;

                var room = project.RoomContainer.Items.TryItem(actualRoomUid);

                foreach (var roomApplianceInfo in roomAppliance.Infos)
                {
                    var appInfo = project.ApplianceContainer.AppInfos.TryItem(roomApplianceInfo.ApplianceInfoUid);
                    if (appInfo != null && !appInfo.IsAddedAppliance)
                    {
                        var familySymbol = allFamilySymbols.FirstOrDefault(item => item.UniqueId == appInfo.RevitUID);
                        var indoorInstances = allFamilyInstances.Where(instance => ApplianceCustomParameter.GetApplianceUid(instance) == appInfo.Uid);
                        // The selection is looked up through roomApplianceInfo.SelectionInfoUid.
                        // Its group decides the layout of the entity: AC indoor units store floor
                        // and room, while other appliances store two room Uids read from the spec.
                        if (project.ApplianceContainer.SelectionInfos.TryItem(roomApplianceInfo.SelectionInfoUid).Group.IsAcIndoorAppliance)
                        {
                            var indoorParam = new ApplianceCustomParameter(appInfo.Uid, room.FloorUid, actualRoomUid);
                            foreach (var instance in indoorInstances)
                            {
                                _parameterMap.ParameterValue.SetValue(instance, appInfo.Number);
                                instance.SetEntity(indoorParam);
                                if (familySymbol != null && instance.Symbol.UniqueId != familySymbol.UniqueId)
                                {
                                    instance.Symbol = familySymbol;
                                }
                            }
                        }
                        else
                        {
                            // A blank spec value leaves the Uid null; a non-blank value that is
                            // not a valid Guid string makes new Guid throw FormatException.
                            Guid? secondaryRoomUid = default(Guid?);
                            {
                                string secondaryRoomUidString = appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.SecondaryRoomUid);
                                if (!string.IsNullOrWhiteSpace(secondaryRoomUidString))
                                {
                                    secondaryRoomUid = new Guid(secondaryRoomUidString);
                                }
                            }
                            Guid? exRoomUid = default(Guid?);
                            {
                                string exRoomUidString = appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.ExRoomUid);
                                if (!string.IsNullOrWhiteSpace(exRoomUidString))
                                {
                                    exRoomUid = new Guid(exRoomUidString);
                                }
                            }
                            // The second and third arguments hold the secondary and ex room Uids
                            // here, whereas the AC indoor branch uses those positions for floor
                            // and room.
                            var otherParam = new ApplianceCustomParameter(appInfo.Uid, secondaryRoomUid, exRoomUid);

                            foreach (var instance in indoorInstances)
                            {
                                _parameterMap.ParameterValue.SetValue(instance, appInfo.Number);
                                instance.SetEntity(otherParam);
                                if (familySymbol != null && instance.Symbol.UniqueId != familySymbol.UniqueId)
                                {
                                    instance.Symbol = familySymbol;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Collects the ids of families whose stored key is non-blank but cannot be read as a
        /// FamilyEntity, then deletes them after the loop so the collection being scanned is not
        /// changed while it is read. Families with a blank key are kept. Each delete runs in its
        /// own ExceptionUtilities.Try call.
        /// </summary>
        private static void DeleteFamilies(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            var allFamilies = FamilyUtilities.GetFamilies(revitDocument);
            List<ElementId> deleteOtherFamilies = new List<ElementId>();
            foreach (var family in allFamilies)
            {
                var familyKey = family.GetEntityStringKey();
                if (!string.IsNullOrWhiteSpace(familyKey))
                {
                    // Any deserialization exception is caught and treated the same as a null
                    // result: the family is queued for deletion.
                    FamilyEntity familyEntity = null;
                    try
                    {
                        familyEntity = EntityBase.DeserializeJsonString<FamilyEntity>(familyKey);
                    }
                    catch
                    {
                        familyEntity = null;
                    }
                    if (familyEntity == null)
                    {
                        deleteOtherFamilies.Add(family.Id);
                    }
                }
            }
            foreach (var item in deleteOtherFamilies)
            {
                ExceptionUtilities.Try(() => revitDocument.Delete(item));
            }

            // Types are fetched again after the family deletions, because deleting a Revit family
            // also removes its types.
            var allFamilySymbols = FamilyUtilities.GetFamilySymbols(revitDocument);

            List<ElementId> deleteOtherFamilySymbols = new List<ElementId>();
            foreach (var familySymbol in allFamilySymbols)
            {
                var familyTypeKey = familySymbol.GetEntityStringKey();
                if (!string.IsNullOrWhiteSpace(familyTypeKey))
                {
                    FamilySymbolEntity familyTypeEntity = null;
                    try
                    {
                        familyTypeEntity = EntityBase.DeserializeJsonString<FamilySymbolEntity>(familyTypeKey);
                    }
                    catch
                    {
                        familyTypeEntity = null;
                    }
                    if (familyTypeEntity == null)
                    {
                        deleteOtherFamilySymbols.Add(familySymbol.Id);
                    }
                }
            }
            // The same collect-then-delete pattern as for families: only types with a non-blank
            // key that is not a FamilySymbolEntity are removed.
            foreach (var item in deleteOtherFamilySymbols)
            {
                ExceptionUtilities.Try(() => revitDocument.Delete(item));
            }

        }

        #endregion
        #endregion
    }
}
