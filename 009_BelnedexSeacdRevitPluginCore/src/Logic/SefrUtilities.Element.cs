/*
 * Helpers that link Revit document elements to the project model. They find the Space or Level for
 * a model room or floor by its stored Revit unique id, and pick a parameter delegater for a
 * project. They also find rooms by guid, move four-slot load values to and from semicolon strings,
 * and fetch appliance selection and spec data from the master data. The only shared state is the
 * delegater list, which is built on the first GetParameterDelegater call and reused after that.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Model;
using AlriDex.Revit.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    using MlModel = AlriDex.Revit.Unit.Model;
    using Document = Autodesk.Revit.DB.Document;

    // [0] REVIT [1] 総合設定 [2] SEFR [3] 配管・ダクト [4] 図形 [5] テキスト
    public static partial class SefrUtilities
    {
        /// <summary>
        /// Created once and then reused. List order is also priority order, because the first
        /// delegater that accepts a project wins.
        /// </summary>
        private static IList<SpaceParameterDelegaterBase> spaceParameterDelegaterList;

        #region [SEFR] 総合設定

        public static Space GetSpaceFromRoom(this Document revitDocument, Belnedex.Seacd.Model.Room room)
        {
            // A null room or a blank RevitUID returns null without asking the document. The cast
            // also gives null when the id resolves to an element that is not a Space.
            if (string.IsNullOrWhiteSpace(room?.RevitUID)) return null;
            return revitDocument.GetElement(room.RevitUID) as Space;
        }

        public static Level GetLevelFromFloor(this Document revitDocument, Belnedex.Seacd.Model.Floor floor)
        {
            if (string.IsNullOrWhiteSpace(floor?.RevitUID)) return null;
            return revitDocument.GetElement(floor.RevitUID) as Level;
        }



        public static SpaceParameterDelegaterBase GetParameterDelegater(Project project)
        {
            if (spaceParameterDelegaterList == null)
            {
                spaceParameterDelegaterList = new List<SpaceParameterDelegaterBase>()
                {
                    new DetailModeLoadDelegaterR03(),
                    new DetailModeLoadDelegaterH30(),
                    new DetailModeLoadDelegaterH27(),
                    new SimpleModeLoadDelegater(),
                    new SimpleModeLoadDelegaterPerUnitArea(),
                };
            }
            // The detail-mode delegaters come before the simple ones, so they are tried first.
            // Returns null when no delegater is valid for the project.
            return spaceParameterDelegaterList.FirstOrDefault(delegater => delegater.IsValid(project));
        }

        #endregion



        #region [SEFR] 木構造  [0] 建物情報 [1] 見付け系統 [2] 系統 [3] 部屋  [4] 部材【室】 [5] 部材【木】

        /// <summary>
        /// Looks up the room container first, then falls back to a viewer room that refers to a
        /// room by RoomUid.
        /// </summary>
        public static Belnedex.Seacd.Model.Room GetRoom(this Project project, Guid guid)
        {
            // 室のコンテナ内に同一内容があれば室を返す
            var room = project.RoomContainer.Items.TryItem(guid);
            if (room != null) return room;

            // 室のビューアコンテナ内に同一内容があれば、その室を返す
            var vRoom = project.VContainer.Rooms.TryItem(guid);
            if (vRoom != null)
            {
                // If the viewer room's RoomUid is not in the room container, room is still null
                // and null is returned.
                room = project.RoomContainer.Items.TryItem(vRoom.RoomUid);
            }
            return room;
        }

        #endregion



        #region 単位変換　[0] 荷重 [1] 動力

        public static void SetLoadTimeValue(string loadValue, LoadTimeValue timeValue)
        {
            if (string.IsNullOrWhiteSpace(loadValue)) return;
            // Parsing uses the current culture. Decimal.Parse throws on a non-numeric segment,
            // such as an empty one from "1;;2".
            Decimal[] values = loadValue.Split(';').Select(x => Decimal.Parse(x)).ToArray();
            // With fewer than four values, timeValue is left unchanged, and values after the
            // fourth are ignored. For example, "1;2;3;4" sets Value9=1, Value12=2, Value14=3 and
            // Value16=4.
            if (values.Length < 4) return;
            timeValue.Value9 = values[0];
            timeValue.Value12 = values[1];
            timeValue.Value14 = values[2];
            timeValue.Value16 = values[3];
        }



        public static string LoadTimeValueStringFormat(LoadTimeValue loadTimeValue)
        {
            // Covers every TimeTypes member in ascending order of its underlying value. A missing
            // value is written as 0, so the string always has one slot per member.
            var loads = Enum.GetValues(typeof(ModelConstants.TimeTypes)).Cast<ModelConstants.TimeTypes>().Select(timetype => loadTimeValue.GetValue(timetype).GetValueOrDefault());
            return string.Join(";", loads);
        }

        public static string LoadTimeValueStringFormat(Decimal loadValue)
        {
            // Repeats the single value in four slots, the count SetLoadTimeValue reads back. For
            // example, 2.5 gives "2.5;2.5;2.5;2.5".
            Decimal[] loads = new decimal[] { loadValue, loadValue, loadValue, loadValue };
            return string.Join(";", loads);
        }



        public static ModelConstants.TimeTypes GetPeakTime(LoadTimeValue loadTimeValue)
        {
            var timetypeArray = Enum.GetValues(typeof(ModelConstants.TimeTypes)).Cast<ModelConstants.TimeTypes>();
            var loads = timetypeArray.Select(timetype => loadTimeValue.GetValue(timetype).GetValueOrDefault());
            // Pairs each time type with its load (null counts as 0) and returns the time with the
            // largest load. For example, loads 3, 5, 4, 1 return the second time type.
            return timetypeArray.Zip(loads, (time, load) => new { time, load }).ToDictionary(kv => kv.time, kv => kv.load).OrderByDescending(kv => kv.Value).FirstOrDefault().Key;
        }
        #endregion



        #region 空調機器仕様の取得　[0]（機種）選定情報 [1] 機器 [2] 機器情報　

        public static ApplianceSelectionInfo GetSelectionInfo(Project project, Model.SelectionInfoKit selectionInfoKit)
        {
            var makerUid = Model.SefrMaster.ToMakerUid(selectionInfoKit.MakerKey);
            var maker = MasterData.Current.ApplianceMakerContainer.Items.TryItem(makerUid);
            // An unknown maker returns null, and nothing is added to the project.
            if (maker == null) return null;
            var selectionInfo = ApplianceSelectionInfo.CreateItem
            (
                maker.Catalogs.FirstOrDefault(item => item.VAcType == selectionInfoKit.VAcType && item.EqTypeKey == selectionInfoKit.EqTypeKey && item.IssuedDate == selectionInfoKit.IssuedDate),
                selectionInfoKit.GroupKey
            );

            // The value returned by the container replaces the created item, so callers get
            // whatever AddSelectionInfo hands back.
            selectionInfo = project.ApplianceContainer.AddSelectionInfo(selectionInfo);

            return selectionInfo;
        }

        public static ApplianceSpec GetApplianceSpecFromSymbolKey(Project project, Model.ApplianceInfoKit appInfoKit, Model.SelectionInfoKit selectionInfoKit)
        {
            // メーカー Uid で、機種一覧を取得
            var makerUid = Model.SefrMaster.ToMakerUid(appInfoKit.MakerKey);

            var maker = MasterData.Current.ApplianceMakerContainer.Items.TryItem(makerUid);
            // Calling GetSelectionInfo also adds the selection info to the project, even when no
            // spec is found below. The maker here comes from appInfoKit, while the selection info
            // uses selectionInfoKit's maker key.
            var selectionInfo = GetSelectionInfo(project, selectionInfoKit);

            // 機種情報を取得
            var appEntity = maker?.GetEntity(selectionInfo.Group.CatalogUid);
            // Returns null when the maker is unknown or it has no entity for the selected catalog.
            if (appEntity == null) return null;

            // ファイルからスペック情報を探す
            return appEntity.ApplianceSpecs.FirstOrDefault(item => item.Key == appInfoKit.SpecKey && item.ContainsPowerSupply(project.BuildingInfo.PowerSupplyFrequency));
        }

        #endregion

        #region 室空調の取得　[0] 機器リスト

        public static RoomAppliance GetRoomApplianceFromAppliance(this Project project, Guid applianceInfoUid)
        {
            // Returns the first room appliance that lists the appliance info, or null if none
            // does.
            return project.ApplianceContainer.RoomApps.FirstOrDefault(roomApp => roomApp.Infos.Any(info => info.ApplianceInfoUid == applianceInfoUid));
        }

        #endregion



        #region 型への変換

        // ElementKeySet
        public static ElementKeySet GetElementKeySet(this Element element)
        {
            // Pairs the stable UniqueId with the session-specific integer id.
            return new ElementKeySet(element.UniqueId, element.Id.IntegerValue);
        }

        // EntityBase からの変換
        public static ElementKeySet GetElementKeySet(this CommonEntity.EntityBase entity)
        {
            // A missing RevitID becomes 0.
            return new ElementKeySet(entity.RevitUID, entity.RevitID.GetValueOrDefault());
        }

        // 電源周波数文字列
        public static int ToIntPowerFrequensy(this ApplianceSpec appSpec, ModelConstants.PowerSupplyFrequencys powerFrequensy)
        {
            Dictionary<ModelConstants.PowerSupplyFrequencys, int> converter = new Dictionary<ModelConstants.PowerSupplyFrequencys, int>()
            {
                { ModelConstants.PowerSupplyFrequencys.データなし, 0 },
                { ModelConstants.PowerSupplyFrequencys.調整できる_50Hz, 50 },
                { ModelConstants.PowerSupplyFrequencys.調整できる_60Hz, 60 },
            };

            // Adjustable specs take the frequency passed in, so 調整できる_60Hz gives 60. A frequency
            // outside the three mapped values makes the dictionary indexer throw
            // KeyNotFoundException.
            if (appSpec.PowerSupplyFrequency == ModelConstants.AppliancePowerSupplyFrequencys.調整できる)
            {
                return converter[powerFrequensy];
            }

            // Fixed-frequency specs convert their own frequency key to an int.
            return AlriDex.Common.ConvertUtilities.ToInt(appSpec.PowerSupplyFrequencyKey);
        }

        // SpecItemUid から SpecItemKeys
        public static ApplianceSpecItemKeys ToSpecItemKey(this Guid specItemUid)
        {
            var appSpecItem = ApplianceSpecItemCollection.Current?.TryItem(specItemUid);
            // A missing collection or unknown uid yields the zero value of ApplianceSpecItemKeys.
            if (appSpecItem == null) return (ApplianceSpecItemKeys)0;
            return appSpecItem.Key;
        }

        // SpecItemKeys から Uid 
        public static Guid ToSpecItemUid(this ApplianceSpecItemKeys specItemKey)
        {
            var appSpecItem = ApplianceSpecItemCollection.Current?[specItemKey];
            // Guid.Empty signals that the key could not be resolved.
            return appSpecItem?.Uid ?? Guid.Empty;
        }

        // 複合単位 から UnitTypeKeys
        public static AlriDex.Revit.Unit.Model.UnitTypeKeys ToUnitTypeKey(this Guid unitUid)
        {
            // The result of TryItem is read directly, so the uid must exist in the unit type
            // collection.
            return Model.SefrMaster.Current.ParameterMap.UnitTypeCollection.TryItem(unitUid).Key;
        }

        #endregion
    }
}
