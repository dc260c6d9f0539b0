/*
 * Matches the SEACD project's rooms to the Revit document's spaces and copies space parameters
 * onto those rooms. A space and a room are linked when the GUID stored on the space equals the
 * room's Uid. Execute relies on a fixed order: SynchronizeRooms deletes unmatched rooms with their
 * dependent data, creates rooms for unmatched spaces and renumbers Row. SetParametersToRooms then
 * fills the paired rooms, and appliance numbers are registered last. Both documents come in
 * through the constructor and are shared by every step, along with one parameter delegater
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Model;
using Belnedex.CommonEntity.Extensions;
using System.Reflection;
using log4net;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revit空間とSeacd部屋の変換を行います。
    /// </summary>
    public class SpaceConverter
    {
        // ログ
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Revitドキュメント
        private Autodesk.Revit.DB.Document revitDocument;

        // SEFRドキュメント
        private SefrDocument sefrDocument;

        //　）空間－室のパラメータ読み書き処理
        private SpaceParameterDelegater spaceParameterDelegater = new SpaceParameterDelegater();

        /// <summary>
        /// SpaceConverterを初期化します。
        /// </summary>
        public SpaceConverter(Autodesk.Revit.DB.Document revitDocument, SefrDocument sefrDocument)
        {
            // Null documents are accepted here; CanExecute reports them, so callers should check
            // it before Execute.
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
        }

        /// <summary>
        /// Revit空間とSeacd部屋間の変換を行えるか確認します。
        /// </summary>
        public bool CanExecute()
        {
            // ドキュメントがなければ何もできない
            if (this.revitDocument == null || this.sefrDocument == null)
            {
                // Execute reads sefrDocument without its own null check, so this is the guard
                // callers rely on.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Revit空間とSeacd部屋の変換を行います。
        /// </summary>
        public void Execute()
        {
            // Rooms must exist and be paired before parameters can be set, and numbers are
            // registered only after both steps.
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());

            // 部屋同期用メソッドを呼ぶ
            SynchronizeRooms(this.sefrDocument.SeacdDocument, this.revitDocument);

            // 部屋にパラメータをセットする
            SetParametersToRooms(this.sefrDocument.SeacdDocument, this.revitDocument);

            // 室設備機器用の設備機器番号を登録する
            this.spaceParameterDelegater.RegisterApplianceNumbers(this.sefrDocument.SeacdDocument);

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());
        }

        /// <summary>
        /// 空間GUIDに基づいてSeacd部屋をRevit空間と関連付けします。
        /// このメソッドを呼びだす前に、空間にSeacd部屋のGUIDをセットしておくことが望ましいです。
        /// </summary>
        private void SynchronizeRooms(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            //　）面積算出はRevit側で実施する
            AreaVolumeSettings areaSetting = AreaVolumeSettings.GetAreaVolumeSettings(revitDocument);
            // Setting this changes the Revit document itself, so spaces report volumes computed by
            // Revit.
            areaSetting.ComputeVolumes = true;

            //　）SEACDの自動計算をオフ
            seacdDocument.Properties.IsOutdoorAirLoadManualInput = true;

            //　）RevitのSpaceを検索
            var joinedRooms = AlriDex.Revit.Logic.RevitUtilities.GetSpaces(revitDocument)
                                             .OrderBy(space => space.Level.Elevation)
                                             .OrderBy(space => space.Number, new AlriDex.Common.CompareNumber())
                                             .GroupJoin(
                                                       seacdDocument.RoomContainer.Items,
                                                       s => CustomParameterUtilities.GetEntitiyUid(s),
                                                       r => r.Uid,
                                                       (space, rooms) => new { Space = space, Rooms = rooms }
                                // Roomが紐づいていない場合にNullを与える
                                                        ).SelectMany(query => query.Rooms.DefaultIfEmpty(), (query, room) => new { Space = query.Space, Room = room });

            //　）SEACD部屋の削除対象を抽出
            var deleteRoomUids = seacdDocument.RoomContainer.Items
                                                .Select(room => room.Uid)
                                                .Except(
                                                        joinedRooms.Select(room => room.Room)
                                                                    .Where(item => item != null)
                                                                    .Select(item => item.Uid)
                                                   ).ToList();

            // 削除対象の部屋がある場合はメッセージボックスを出す
            if (deleteRoomUids.Any())
            {
                // A room is marked for deletion when its Uid matches no space's stored GUID. For
                // example, rooms A, B and C with spaces storing A and C remove only B. The warning
                // appears once, before any deletion, however many rooms are affected.
                AlriDex.Common.MessageBoxUtility.MessageBox(SefrMessageConstants.室削除, Application.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Dependent appliance, duct and system data are removed before the room, so nothing is
            // left pointing at a missing room.
            foreach (var deleteRoomUid in deleteRoomUids)
            {
                // 空調系統IDの削除を含めた室-設備情報の削除
                DeleteRoomAppliance(seacdDocument, deleteRoomUid);

                seacdDocument.RoomContainer.Items.Remove(deleteRoomUid);
            }

            // 新規の室を追加する
            foreach (var newSpace in joinedRooms.Where(item => item.Room == null).Select(item => item.Space).ToList())
            {
                // joinedRooms is a deferred query and runs again here. It is sorted by space
                // Number with a numeric comparer, and spaces with equal numbers stay in elevation
                // order because OrderBy is stable. The floor is found through the GUID stored on
                // the space's level, and a space whose level has no matching floor gets no room.
                var floor = seacdDocument.FloorContainer.Items.FirstOrDefault(level => level.Uid == CustomParameterUtilities.GetEntitiyUid(newSpace.Level));

                if (floor != null)
                {
                    // CreateRoom has already added the room to the project's container, so only
                    // the two-way link is set here.
                    Room newRoom = this.CreateRoom(seacdDocument, floor);

                    // IDを同期
                    AlriDex.Revit.Logic.RevitUtilities.SyncId(newSpace, newRoom);

                    // SEACDの部屋のGUIDをRevitの空間に記録する
                    CustomParameterUtilities.SetStringEntity(newSpace, newRoom.Uid.ToString());
                }
            }

            //　）row v3.0.0.3用　rowが連番でないため、念の為連番で入れる
            for (var i = 0; i < seacdDocument.RoomContainer.Items.Count; i++)
            {
                // Renumbers Row to match list position after deletions and inserts. For example,
                // rows 0, 1, 2 with row 1 deleted become 0 and 1.
                seacdDocument.RoomContainer.Items[i].Row = i;
            }
        }

        /// <summary>
        /// 新しいSeacd部屋を作成します。
        /// 生成されたSeacd部屋はProjectに追加されています。
        /// </summary>
        private Room CreateRoom(Project project, Belnedex.Seacd.Model.Floor floor)
        {
            // The current room count is passed in, and the room is later inserted at its Row.
            Room room = Room.CreateRoom(project.RoomContainer.Items.Count);
            room.FloorUid = floor.Uid;

            //　）室内温湿度
            IndoorConditionMaster master = project.BuildingInfo.IndoorCondition;
            room.IndoorCondition.Name = master.Name;
            room.IndoorCondition.Uid = master.Uid;
            room.IndoorCondition.IsDirectInput = master.IsDirectInput;
            // The seasonal conditions are deep-cloned, so editing a room's temperatures leaves the
            // building master unchanged.
            room.IndoorCondition.Summer = master.Summer.DeepClone<AirTemperature>();
            room.IndoorCondition.Winter = master.Winter.DeepClone<AirTemperature>();

            //　）照明
            RoomLightingMaster lighting = project.BuildingInfo.RoomLightingMasterContainer.Items.FirstOrDefault(item => item.IsDirectInput);
            // The first lighting master marked for direct input supplies the defaults, and the
            // code expects such an entry to exist.
            room.Lighting.Name = lighting.Name;
            room.Lighting.IsDirectInput = lighting.IsDirectInput;
            room.Lighting.IsClacByPower = lighting.IsClacByPower;
            room.Lighting.StandardIllumination = lighting.StandardIllumination;

            // The standard power for the room's lighting form type is converted to the project's
            // heat-per-area unit before it is stored as a decimal.
            object stdPower = AlriDex.Revit.Logic.ParameterUtilities.ToProjectUnit(lighting.GetStandardPower(room.Lighting.LightingFormType), AlriDex.Revit.Unit.Model.UnitTypeKeys.単位面積当たりの発熱量);
            room.Lighting.StandardPower = AlriDex.Common.ConvertUtilities.ToDecimal(stdPower);
            // Illumination starts out equal to the standard illumination.
            room.Lighting.Illumination = lighting.StandardIllumination;

            //　）人体発熱量
            RoomHumanMaster human = MasterData.Current.RoomHumanMasterContainer.Items.FirstOrDefault(item => item.IsDirectInput);
            // Human heat defaults come from the global MasterData rather than from the project's
            // building info.
            room.Human.Name = human.Name;
            room.Human.IsDirectInput = human.IsDirectInput;

            //　）その他内部発熱量
            RoomOtherInnerHeatMaster otherInnerHeat = project.BuildingInfo.RoomOtherInnerHeatMasterContainer.Items.FirstOrDefault(item => item.IsDirectInput);
            room.OtherInnerHeat.Name = otherInnerHeat.Name;
            room.OtherInnerHeat.IsDirectInput = otherInnerHeat.IsDirectInput;

            //　）室の追加
            project.RoomContainer.Items.Insert(room.Row, room);
            return room;
        }
        


        /// <summary>
        /// 指定された室依存のデータを削除します
        /// 室削除発生時の、空調系統や室－設備の紐づけ情報をまとめて消す処理の親を作る
        /// </summary>
        /// <param name="project">SEACDプロジェクト</param>
        /// <param name="deleteRoomUid">削除対象となる室のID</param>
        /// <returns>なし</returns>
        private void DeleteRoomAppliance(Project project, Guid deleteRoomUid)
        {
            // When the room has no appliance record, the method returns here, and the later loop
            // over unconnected ducts is skipped too.
            RoomAppliance roomAppliance = project.ApplianceContainer.RoomApps.TryItem(deleteRoomUid);
            if (roomAppliance == null)
            {
                return;
            }

            // 設備機器情報の削除
            // VAV系統を削除する場合は(VAVの空調系統情報も含めて削除する場合は、)参照が消えていないとExceptionが発生する
            for (var index = roomAppliance.Infos.Count - 1; index >= 0; index--)
            {
                // Walking from the end keeps the remaining indexes valid if removing an info
                // shrinks this list.
                RoomApplianceInfo info = roomAppliance.Infos[index];

                // RevitのVAVの場合の処理
                if (info.IsVAppliance)
                {
                    // v3.0.0.13 VAVユニットの給気ダクトの削除処理(室の削除に伴うダクトのGUIDのクリアはグリッド参照しているので後で)
                    if (info.VSystem.IsSupply)
                    {
                        // システムのダクト(GUID)、とVAVダクトリストを確認してGUID一致（室削除された場合はVAVダクトの参照が残っている可能性）するものを消す
                        // ないと参照消えて消しようがないとErrorがでる
                        if (project.VContainer.Ducts.Contains(info.VSystem.SupplyDuctUid.Value))
                        {
                            // The supply duct is removed before its system at 243, so the system
                            // is no longer referenced when it is removed.
                            project.VContainer.Ducts.Remove(info.VSystem.SupplyDuctUid.Value);
                        }
                    }

                    // v3.0.0.13 VAVユニットの排気ダクトの削除
                    if (info.VSystem.IsExhaust)
                    {
                        if (project.VContainer.Ducts.Contains(info.VSystem.ExhaustDuctUid.Value))
                        {
                            project.VContainer.Ducts.Remove(info.VSystem.ExhaustDuctUid.Value);
                        }
                    }

                    // This runs after the supply and exhaust ducts are removed, so only the
                    // now-unreferenced system is taken out.
                    if (project.VContainer.Systems.Contains(info.VSystem))
                    {
                        project.VContainer.Systems.Remove(info.VSystem);
                    }
                }

                // Each info's appliance entry is removed, whether or not it is a VAV.
                project.ApplianceContainer.RemoveAppInfo(info.ApplianceInfo.Uid);
            }

            // v3.0.0.13 RevitのACの場合のAC系統情報の削除
            if (roomAppliance.AcSystem != null && project.AcContainer.Rooms.Contains(deleteRoomUid))
            {
                // The AC container entry is removed only when the room had an AC system and is
                // listed there.
                project.AcContainer.Rooms.Remove(deleteRoomUid);

                // ダクト線図の図面設定も消えるけど、ここは室-設備情報を消してないので実施しない
            }

            // 室-設備情報の削除
            project.ApplianceContainer.RoomApps.Remove(roomAppliance);

            // v3.0.0.13 VAV以外のダクトに関しても削除を行う(特にAC室排気ダクト)
            foreach (Guid ductUidOfUnconnectedVDuct in project.VContainer.Ducts
                                                        .Where(duct => duct.RoomConnections.Any(roomConnection => roomConnection.Uid == deleteRoomUid))
                                                        .Select(duct => duct.Uid).ToList())
            {
                // The duct UIDs are gathered with ToList first, so removing ducts does not change
                // the collection being enumerated. This catches ducts still connected to the room,
                // such as AC room exhaust ducts.
                project.VContainer.Ducts.Remove(ductUidOfUnconnectedVDuct);
            }
        }

        /// <summary>
        /// 部屋にパラメータをセットします。
        /// パラメータの値は後処理用デリゲータ（パラメータデリゲーター）にて行われます。
        /// </summary>
        private void SetParametersToRooms(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            // This is an inner join, so a space with no matching room, such as one on a level with
            // no floor, is skipped. The query is deferred and runs once for each loop below.
            var target = from Space in AlriDex.Revit.Logic.RevitUtilities.GetSpaces(revitDocument)
                         join Room in seacdDocument.RoomContainer.Items on CustomParameterUtilities.GetEntitiyUid(Space) equals Room.Uid
                         select new { Space = Space, Room = Room };

            // Spaceに対して定義済み処理を実行
            foreach (var item in target)
            {
                // The built-in delegater runs first for every pair, so the optional delegater
                // below can overwrite what it set.
                spaceParameterDelegater.SetToRoom(seacdDocument, item.Room, item.Space);
            }

            //　）任意用処理
            SpaceParameterDelegaterBase delegater = SefrUtilities.GetParameterDelegater(seacdDocument);

            // Spaceに対して、後処理用デリゲータ（パラメータデリゲーター）を使用してパラメータをセットする
            foreach (var item in target)
            {
                // A null delegater means the project has no optional handling, and only the
                // built-in values remain.
                if (delegater != null)
                {
                    delegater.SetToRoom(seacdDocument, item.Room, item.Space);
                }
            }
        }

    }
}
