/*
 * Lets the user pick Revit space elements and adds the matching project rooms to the active
 * air-conditioning system. SelectSpace is enabled only while the AC work view is active and a
 * system is selected. On execute, SpaceSelectionFilter limits the pick, GetRoomFromReference maps
 * each picked ElementId to a Room through its key "1", AddSelectedRoom writes RoomAppliance and
 * AcRoom entries inside one DoRecorder record, and RefreshAcView redraws the AC drawing with the
 * added rooms selected. All of these read and change the project held by SefrDocument.Current, and
 * a final message box reports whether every matched room could be added.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Belnedex.CommonEntity;
using Belnedex.DoRecord;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.ViewModel;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.View;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// Revitコマンドクラスの中でRevitからリンクするメソッドのコマンドクラス
    /// </summary>
    public static class RevitLinkCommands
    {


        #region フィールド

        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 室を選択を取得
        /// </summary>
        public static ICommand SelectSpace { get; } = new DelegateCommand(CanSelectSpaceExecute, SelectSpaceExecute);


        /// <summary>
        /// Pick filter that lets only space elements be chosen: an element passes when its category
        /// name equals the localized space category name from RevitParams.
        /// </summary>
        class SpaceSelectionFilter : ISelectionFilter
        {
            /// <summary>
            /// A null element or null category gives null on the left, which never equals the name,
            /// so such elements are rejected.
            /// </summary>
            public bool AllowElement(Element elem)
            {
                //スペースカテゴリを登録
                return elem?.Category?.Name ==
                       StringUtilities.GetMessage(RevitParams.スペース_プロパティ_名前);
            }


            /// <summary>
            /// Every reference is accepted, so the element test above is what narrows the pick.
            /// </summary>
            public bool AllowReference(Reference reference, XYZ position)
            {
                return true;
            }
        }

        #endregion

        #region DelegateCommand

        #region 室を選択

        /// <summary>
        /// 室を選択が実行可能かどうかを決定するメソッド
        /// </summary>
        /// <returns>true:実行可能,false:実行不可能</returns>
        private static bool CanSelectSpaceExecute()
        {
            // Without a current project there is no view cache to inspect, so the command is
            // disabled.
            if (!SefrDocument.IsCurrent)
            {
                return false;
            }

            return SefrDocument.Current.SeacdDocument.ViewCache.ActiveWorkViewKey == ModelConstants.WorkViewKeys.AC &&
                   SefrDocument.Current.SeacdDocument.AcContainer.ActiveSystem != null;
        }

        /// <summary>
        /// 室を選択コマンドの実行メソッド
        /// </summary>
        private static void SelectSpaceExecute()
        {
            logger.Info(LogUtilities.GetStartLog());
            try
            {
                var uiDoc = new UIDocument(Application.RevitDocument);
                var filter = new SpaceSelectionFilter();
                // PickObjects is a multi-select pick in Revit; cancelling it raises an exception
                // that ends in the catch below.
                var selectSpaceList = uiDoc.Selection.PickObjects(ObjectType.Element, filter);
                logger.DebugFormat("selectSpaceList:{0} ", selectSpaceList);
                logger.DebugFormat("selectSpaceList.Count:{0} ", selectSpaceList?.Count);
                if (selectSpaceList == null || selectSpaceList.Count == 0)
                {
                    return;
                }

                // Repeats the CanSelectSpaceExecute test after the pick, so rooms are added only
                // while the AC work view is still active and a system is still chosen; otherwise a
                // warning is shown and nothing changes.
                if (SefrDocument.Current.SeacdDocument.ViewCache.ActiveWorkViewKey !=
                        ModelConstants.WorkViewKeys.AC ||
                    SefrDocument.Current.SeacdDocument.AcContainer.ActiveSystem == null)
                {
                    MessageBoxUtility.WarningMessageBox(
                        StringUtilities.GetMessage(RevitMessage.室選択_メッセージ_実行失敗), "",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                var roomList = new List<object>();
                // Fills roomList with the eligible rooms; res becomes false if any picked space
                // matched a room that could not be added.
                bool res = GetRoomFromReference(SefrDocument.Current.SeacdDocument, selectSpaceList, roomList);
                // The additions and the project Update run between BeginRecord and EndRecord, so
                // they are kept as one recorded operation named by the 室を追加 message.
                DoRecorder dr = SefrDocument.Current.SeacdDocument.DoRecordServer.BeginRecord(
                    StringUtilities.GetMessage(RevitParams.室を追加_データ操作));
                AddSelectedRoom(SefrDocument.Current.SeacdDocument, roomList);
                SefrDocument.Current.SeacdDocument.Update();
                SefrDocument.Current.SeacdDocument.DoRecordServer.EndRecord(dr);


                logger.DebugFormat("WorkViewLogic.ActiveWorkViewCache.Key：{0}",
                    WorkViewLogic.ActiveWorkViewCache.Key);
                // RefreshAcView casts the active work view to AcSelectionView, so it is called
                // only while the AC view is the active one.
                if (WorkViewLogic.ActiveWorkViewCache.Key == ModelConstants.WorkViewKeys.AC)
                {
                    RefreshAcView(roomList);
                }

                // Both messages name the active system; the second is used when at least one
                // matched room was skipped.
                if (res)
                {
                    MessageBoxUtility.MessageBox(MainView.Current,
                        StringUtilities.GetMessage(RevitMessage.室選択_メッセージ_完了,
                            SefrDocument.Current.SeacdDocument.AcContainer.ActiveSystem.ToString()), "",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBoxUtility.MessageBox(MainView.Current,
                        StringUtilities.GetMessage(RevitMessage.室選択_メッセージ_完了_エラーあり,
                            SefrDocument.Current.SeacdDocument.AcContainer.ActiveSystem.ToString()), "",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a cancelled pick, is reported here, and the method
                // returns before the end log line.
                ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n", false, null);
                return;
            }

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// スペース選択後に室を取得する
        /// </summary>
        private static bool GetRoomFromReference(Project seacdDocument, IEnumerable<Reference> spaces,
            IList<object> roomList)
        {
            // Starts true and turns false only when a picked space matches a room that fails the
            // checks below; spaces that match no room leave it unchanged. Example: picking spaces
            // A and B, where A's room is new to the AC container and B's room is already in it,
            // adds A's room and returns false.
            bool result = true;

            foreach (Reference space in spaces)
            {
                foreach (Room room in seacdDocument.RoomContainer.Items)
                {
                    string id = "";
                    room.Keys.TryGetValue("1", out id);
                    // A room is matched when its key "1" holds the same text as the picked
                    // element's ElementId; rooms without that key are skipped.
                    if (string.IsNullOrEmpty(id) || !id.Equals(space.ElementId.ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        // Only the first matching room is considered for each space. It is added
                        // if it is enabled by Seacd, is air conditioned and is not yet in the AC
                        // container, which keeps a room from being added twice.
                        if (room.C_IsEnabled.IsBySeacd == true && room.IsAirCondition &&
                            !seacdDocument.AcContainer.Rooms.Contains(room.Uid))
                        {
                            roomList.Add(room);
                            break;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For each selected Room, assigns its appliance to the active system and adds an AcRoom
        /// that links the room's Uid to that system.
        /// </summary>
        private static void AddSelectedRoom(Project seacdDocument, List<object> selectItems)
        {
            logger.Debug(LogUtilities.GetStartLog("selectItems:{0}", selectItems));

            ExceptionUtilities.Try(() =>
            {
                var activeSystem = seacdDocument.AcContainer.ActiveSystem;
                foreach (var selectItem in selectItems)
                {
                    var selectRoom = (Room)selectItem;

                    //室機器の追加
                    AddRoomAppliance(seacdDocument, activeSystem, selectRoom.Uid);
                    logger.DebugFormat("selectRoom.Ventilation.IsSpecialVentilation：{0}",
                        selectRoom.Ventilation.IsSpecialVentilation);
                    // For a specially ventilated room, the appliance of its child ventilation room
                    // is also tied to the active system, but only when it has no system yet.
                    if (selectRoom.Ventilation.IsSpecialVentilation)
                    {
                        // vRoomを取得
                        var vRoom = seacdDocument.VContainer.Rooms.FirstOrDefault(item =>
                            item.RoomUid == selectRoom.Uid && item.IsChild);
                        logger.DebugFormat("vRoom.Uid：{0}", vRoom?.Uid);
                        if (vRoom != null && seacdDocument.ApplianceContainer.RoomApps.Contains(vRoom.Uid))
                        {
                            var roomApp = seacdDocument.ApplianceContainer.RoomApps[vRoom.Uid];
                            logger.DebugFormat("roomApp:{0} ", roomApp);
                            if (!roomApp.AcSystemUid.HasValue)
                            {
                                roomApp.AcSystemUid = activeSystem.Uid;
                            }
                        }
                    }

                    var newRoom = new AcRoom();

                    newRoom.SystemUid = activeSystem.Uid;
                    newRoom.Uid = selectRoom.Uid;
                    seacdDocument.AcContainer.Rooms.Add(newRoom);
                }
            });

            logger.Debug(LogUtilities.GetEndLog("selectItems:{0}", selectItems));
        }

        private static void AddRoomAppliance(Project seacdDocument, AcSystem activeSystem, Guid roomUid)
        {
            logger.Debug(LogUtilities.GetStartLog("roomUid:{0}", roomUid));

            ExceptionUtilities.Try(() =>
            {
                logger.DebugFormat("roomUid:{0} ", roomUid);
                // Appliances are keyed by the room's Uid. A missing appliance is created for the
                // active system, and an existing one gets the system only if it has none, so an
                // assignment to another system is kept.
                if (!SefrDocument.Current.SeacdDocument.ApplianceContainer.RoomApps.Contains(roomUid))
                {
                    //室機器の追加
                    var roomApp = new RoomAppliance();
                    roomApp.Uid = roomUid;
                    roomApp.AcSystemUid = activeSystem.Uid;

                    seacdDocument.ApplianceContainer.RoomApps.Add(roomApp);
                }
                else
                {
                    var roomApp = seacdDocument.ApplianceContainer.RoomApps[roomUid];
                    if (!roomApp.AcSystemUid.HasValue)
                    {
                        roomApp.AcSystemUid = activeSystem.Uid;
                    }
                }
            });

            logger.Debug(LogUtilities.GetEndLog("roomUid:{0}", roomUid));
        }

        /// <summary>
        /// Revit側選択完了後空調VIEWリフレッシュ
        /// </summary>
        /// <param name="roomList"></param>
        private static void RefreshAcView(List<object> roomList)
        {
            // Selects the added rooms in the drawing and redraws it, zooming to fit when
            // DrawingView returns true. It then clears the guide shapes, resets the bindings and
            // raises the selection handling.
            var acView = (AcSelectionView)WorkViewLogic.ActiveWorkViewCache.View;
            var vm = (AcSelectionDrawingViewModel)acView.drawingView.DataContext;
            vm.SelectAddedObjects(-1, roomList);
            acView.drawingView.isDrop = true;
            if (vm.DrawingView())
            {
                vm.ActivePageInfo.Page.ZoomAll();
            }

            WpfShapeTools.ClearWpfGuideShape(acView.drawingView.drawingPageView,
                ref acView.drawingView.WpfGuideShapeList);
            acView.drawingView.drawingPageView.Focus();
            vm.OnBindReset();
            vm.ExecuteOnObjectSelected();
        }

        #endregion

        #endregion

    }

}
