/*
 * Mirrors the rooms a user picks in the plugin's work views into the Revit UI selection.
 * OnPageInitialized picks a helper by view key and control type. Each helper builds
 * EventDefinitions whose ExecuteAction delegates gather the picked rooms, and maps each definition
 * to the object whose event it listens to (a grid, a drawing view model or a list box). loadEvent
 * subscribes those entries on the control's first Loaded event, and unloadEvent disposes them on
 * its first Unloaded event. Every handler ends in SelectRevitElemement, which acts only while the
 * ribbon toggle is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.Revit.Logic;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.ViewModel;

namespace Belnedex.Seacd.Revit.Plugin.Core
{
    /// <summary>
    /// RevitElement室IDを選択する。
    /// </summary>
    public class RoomElementChanged : PluginBase
    {
        /// <summary>
        /// Creates the ribbon toggle whose checked state gates every selection sync below; its
        /// label and tooltip come from message resources.
        /// </summary>
        public RoomElementChanged()
        {
            logger.Info(LogUtilities.GetStartLog(""));

            IsSelectRevitRoomButton = new System.Windows.Controls.Ribbon.RibbonToggleButton()
            {
                Label = StringUtilities.GetMessage(RevitMessage.Seacdリボン_室のRevitで確認_タイトル),
                ToolTip = StringUtilities.GetMessage(RevitMessage.Seacdリボン_室のRevitで確認_ツールチップ)
            };

            logger.Info(LogUtilities.GetEndLog(""));
        }

        public System.Windows.Controls.Ribbon.RibbonToggleButton IsSelectRevitRoomButton { get; private set; }

        /// <summary>
        /// 選択した室をRevitで選択状態にする
        /// </summary>
        /// <param name="selectedObjects"></param>
        public void SelectRevitElemement(IEnumerable<Belnedex.CommonEntity.EntityBase> selectedObjects)
        {
            logger.Info(LogUtilities.GetStartLog("selectObjects:{0}", selectedObjects));

            ExceptionUtilities.Try(() =>
            {
                logger.DebugFormat("IsSelectRevitRoomButton.IsChecked：{0}", IsSelectRevitRoomButton.IsChecked);
                // IsChecked is a nullable bool, so both false and the indeterminate null state
                // count as off and skip the Revit selection.
                if (IsSelectRevitRoomButton.IsChecked != true)
                {
                    return;
                }

                var selectedRevitElementIds = new List<Autodesk.Revit.DB.ElementId>();
                // Drops null entries, including rooms that TryItem did not find in the grid
                // handler, keeps only Room, VRoom and AcRoom instances, and skips rooms without a
                // RevitID so that RevitID.Value below cannot be read on an empty value.
                var SelectedRoomObjects = from value in selectedObjects
                                          where value != null
                                          where value is Room || value is VRoom || value is AcRoom
                                          where value.RevitID != null
                                          select value;

                foreach (var selectedObject in SelectedRoomObjects)
                {
                    // The stored Revit id becomes an ElementId; for example, a RevitID of 12345
                    // gives ElementId(12345) for the same Revit element.
                    Autodesk.Revit.DB.ElementId elementId = new Autodesk.Revit.DB.ElementId(selectedObject.RevitID.Value);
                    selectedRevitElementIds.Add(elementId);
                }

                // The list is passed even when the filter left it empty; each call sends the whole
                // current pick at once.
                RevitUIUtilities.TrySelectRevitElements(Application.RevitUIDocument, selectedRevitElementIds);
            });

            logger.Info(LogUtilities.GetEndLog("selectObjects:{0}", selectedObjects));
        }
        /// <summary>
        /// Gridで選択した行の室をRevitで選択するアクションを作成する。
        /// </summary>
        /// <param name="roomUids"></param>
        private System.Action<object, object> RegisterGridEvents(IList<Guid> roomUids)
        {
            // The returned handler captures the roomUids list built at registration time, so grid
            // row i always maps to roomUids[i]. Rows added or reordered later are not reflected in
            // this mapping.
            return (sender, e) =>
            {
                logger.Info(LogUtilities.GetStartLog("sender:{0} - e:{1}", sender, e));

                ExceptionUtilities.Try(() =>
                {
                    // Grid events that arrive while the plugin's document is not the current one
                    // are ignored.
                    if (Belnedex.Seacd.Revit.Document.Model.SefrDocument.IsCurrent == false)
                    {
                        return;
                    }

                    var roomGrid = sender as GrapeCity.Windows.SpreadGrid.GcSpreadGrid;
                    logger.DebugFormat("roomGrid.ActiveRowIndex：{0}", roomGrid.ActiveRowIndex);
                    logger.DebugFormat("roomUids.Count：{0}", roomUids.Count);

                    // Needs an active row (index 0 or more) and at least one captured uid;
                    // otherwise no Revit selection is attempted.
                    if (roomGrid.ActiveRowIndex >= 0 && roomUids.Count > 0)
                    {
                        var selectedObjects = new List<Belnedex.CommonEntity.EntityBase>();
                        // roomUids.Count is the row limit, so selected rows past the end of the
                        // captured list are left out rather than indexing past it.
                        var rows = getGridSelectRow(roomGrid.SelectedRanges, roomUids.Count);
                        foreach (var row in rows)
                        {
                            //関係ない室も作図されているので、ありえない場合はスルーする
                            selectedObjects.Add(SefrDocument.Current.SeacdDocument.RoomContainer.Items.TryItem(roomUids[row]));
                        }

                        SelectRevitElemement(selectedObjects);
                    }
                });

                logger.Info(LogUtilities.GetEndLog("sender:{0} - e:{1}", sender, e));
            };
        }

        /// <summary>
        /// 選択範囲に含まれる行番号を取得する。
        /// </summary>
        /// <param name="selectRange"></param>
        /// <param name="maxCount"></param>
        /// <returns></returns>
        private IList<int> getGridSelectRow(IReadOnlyCollection<GrapeCity.Windows.SpreadGrid.CellRange> selectRange, int maxCount)
        {            
            // Flattens every selected range into row indices. For example, a range with Row 3 and
            // RowCount 4 and a maxCount of 5 yields 3 and 4. The break ends only that range, and
            // the next range is still read. Overlapping ranges add the same row twice.
            var result = new List<int>();
            foreach (var item in selectRange)
            {
                for (var i = 0; i < item.RowCount; i++)
                {
                    if (item.Row + i >= maxCount)
                    {
                        break;
                    }
                    result.Add(item.Row + i);
                }
            }

            return result;
        }

        /// <summary>
        /// 接続する室配置のGridにEventを登録
        /// </summary>
        /// <param name="eventDefinition"></param>
        /// <param name="userControl"></param>
        /// <param name="edDic"></param>
        private void addActionRoomElementView(EventDefinition eventDefinition, System.Windows.Controls.UserControl userControl, Dictionary<EventDefinition, object> edDic)
        {
            // The casts rely on OnPageInitialized having checked the control type. Uids are taken
            // from the grid rows present now, in row order.
            var roomElementView = (Belnedex.Seacd.View.RoomElementView)userControl;
            eventDefinition.ExecuteAction = RegisterGridEvents(((RoomElementViewModel)userControl.DataContext).RoomElementsGrid.RowItems.Select(val => val.Room.Uid).ToList());
            edDic[eventDefinition] = roomElementView.roomGrid;

        }

        /// <summary>
        /// VSelectionViewの室選択に、Gridの選択した室のObjejct選択とbindingを登録する
        /// </summary>
        /// <param name="eventDefinition"></param>
        /// <param name="userControl"></param>
        /// <param name="edDic"></param>
        /// <param name="throttoleDuMilSec"></param>
        private void addActionVSelectionView(EventDefinition eventDefinition, System.Windows.Controls.UserControl userControl, Dictionary<EventDefinition, object> edDic, int throttoleDuMilSec)
        {
            // Registers two sources: the appliance grid's SelectionChanged, and ObjectSelected on
            // the drawing view model for shapes picked in the diagram.
            var acSelectionView = (Belnedex.Seacd.View.VSelectionView)userControl;
            eventDefinition.ExecuteAction = RegisterGridEvents(((Belnedex.Seacd.ViewModel.VSelectionApplianceGridViewModel)(acSelectionView.applianceGridView.DataContext)).VApplianceGrid.RowItems.Select(val => val.RoomUid).ToList());
            edDic[eventDefinition] = acSelectionView.applianceGridView.itemGrid;

            //作図でObjectを選択したときのイベント登録
            var selectObjEventDefinition = new EventDefinition()
            {
                EventName = "ObjectSelected",
                ThrottleDueMilliseconds = throttoleDuMilSec
            };

            // The view model is captured once, but ActivePageInfo is read on each event, so the
            // handler always uses the page active at that moment.
            var viewModel = ((Belnedex.Seacd.ViewModel.VSelectionDrawingViewModel)acSelectionView.drawingView.DataContext);
            selectObjEventDefinition.ExecuteAction = (sender, e) =>
            {
                logger.Info(LogUtilities.GetStartLog("sender:{0} - e:{1}", sender, e));
                // Only shapes tagged with a VRoom count, and the room linked to that VRoom is what
                // is sent to Revit.
                var pageShapes = from shape in viewModel.ActivePageInfo.SelectedShapes
                                 where shape.Tag is VRoom
                                 select (shape.Tag as VRoom).Room;

                SelectRevitElemement(pageShapes);

                logger.Info(LogUtilities.GetEndLog("sender:{0} - e:{1}", sender, e));
            };

            edDic[selectObjEventDefinition] = viewModel;
        }

        /// <summary>
        /// LoadResultViewにはイベントを登録しない
        /// </summary>
        /// <param name="eventDefinition"></param>
        /// <param name="userControl"></param>
        /// <param name="edDic"></param>
        private void addActionLoadResultView(EventDefinition eventDefinition, System.Windows.Controls.UserControl userControl, Dictionary<EventDefinition, object> edDic)
        {
        }

        /// <summary>
        /// 空調能力計算の室選択に、Gridの選択した室のObjejct選択とbindingを登録する
        /// </summary>
        /// <param name="eventDefinition"></param>
        /// <param name="userControl"></param>
        /// <param name="edDic"></param>
        /// <param name="throttoleDuMilSec"></param>
        private void addActionAcSelectionView(EventDefinition eventDefinition, System.Windows.Controls.UserControl userControl, Dictionary<EventDefinition, object> edDic, int throttoleDuMilSec)
        {
            // Wires four sources into the dictionary: the appliance grid, object picks in the
            // drawing, the room list and the floor list.
            var acSelectionView = (Belnedex.Seacd.View.AcSelectionView)userControl;
            eventDefinition.ExecuteAction = RegisterGridEvents(((Belnedex.Seacd.ViewModel.AcSelectionApplianceGridViewModel)(acSelectionView.applianceGridView.DataContext)).AcApplianceGrid.RowItems.Select(val => val.RoomUid).ToList());
            edDic[eventDefinition] = acSelectionView.applianceGridView.itemGrid;

            //作図でObjectを選択したときのイベント登録
            var selectObjEventDefinition = new EventDefinition()
            {
                EventName = "ObjectSelected",
                ThrottleDueMilliseconds = throttoleDuMilSec
            };

            var viewModel = ((Belnedex.Seacd.ViewModel.AcSelectionDrawingViewModel)acSelectionView.drawingView.DataContext);

            selectObjEventDefinition.ExecuteAction = (sender, e) =>
            {
                logger.Info(LogUtilities.GetStartLog("sender:{0} - e:{1}", sender, e));
                // In this view, shapes carry an AcShapeTag instead of a VRoom. Untagged shapes and
                // shapes with other tags are skipped.
                var pageShapes = from shape in viewModel.ActivePageInfo.SelectedShapes
                                where shape.Tag is Belnedex.Seacd.Logic.AcDiagramDrawing.AcShapeTag
                                select (shape.Tag as Belnedex.Seacd.Logic.AcDiagramDrawing.AcShapeTag).Room;

                SelectRevitElemement(pageShapes);

                logger.Info(LogUtilities.GetEndLog("sender:{0} - e:{1}", sender, e));
            };

            edDic[selectObjEventDefinition] = viewModel;

            //ROOM一覧のObjejct選択とbindingを登録する
            bool isSelectedChanged = false;
            var roomListDefinition = new EventDefinition()
            {
                EventName = "SelectionChanged",
                ThrottleDueMilliseconds = throttoleDuMilSec
            };

            roomListDefinition.ExecuteAction = (sender, e) =>
            {
                logger.Info(LogUtilities.GetStartLog("sender:{0} - e:{1}", sender, e));

                ExceptionUtilities.Try(() =>
                {
                    //フロアー変更直後の選択変更は処理しない
                    if (isSelectedChanged)
                    {
                        isSelectedChanged = false;
                        return;
                    }

                    // Reads the room list's DataContext on each event and sends every room
                    // currently marked IsSelected, not just the one that changed.
                    var selectedRooms = from viewRoom in ((Belnedex.Seacd.ViewModel.AcSelectionRoomListViewModel)(acSelectionView.roomListView.DataContext)).ViewRooms
                                        where viewRoom.IsSelected == true
                                        select viewRoom.Room;

                    SelectRevitElemement(selectedRooms);
                });

                logger.Info(LogUtilities.GetEndLog("sender:{0} - e:{1}", sender, e));
            };

            // The handler listens on the inner list control of the room list view.
            edDic[roomListDefinition] = acSelectionView.roomListView.roomListView;

            //フロアー変更時にはイベントを実行しない
            var floorListDefinition = new EventDefinition()
            {
                EventName = "SelectionChanged",
            };

            floorListDefinition.ExecuteAction = (sender, e) =>
            {
                isSelectedChanged = true;
            };

            edDic[floorListDefinition] = acSelectionView.roomListView.floorListBox;
        }

        /// <summary>
        /// 画面のKeyとUserControlに応じて、Gridなどの選択イベントを登録する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="userControl"></param>
        public void OnPageInitialized(ModelConstants.WorkViewKeys key, System.Windows.Controls.UserControl userControl)
        {
            logger.Info(LogUtilities.GetStartLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));

            //Keyと紐づくGridにイベントを登録する
            var edDic = new Dictionary<EventDefinition, object>();
            // One configured delay is shared by every throttled definition built for this page.
            var throttoleDuMilSec = Application.SefrAppConfig.GridSelectionChangedWaitMilliseconds;
            // The helper for the matched view fills in ExecuteAction and chooses this definition's
            // event source. The LoadResult helper leaves it unused.
            var eventDefinition = new EventDefinition()
            {
                EventName = "SelectionChanged",
                ThrottleDueMilliseconds = throttoleDuMilSec
            };

            //--------<室配置>--------
            if (key == ModelConstants.WorkViewKeys.RoomElement && userControl is Belnedex.Seacd.View.RoomElementView)
            {
                addActionRoomElementView(eventDefinition, userControl, edDic);
            }

            //--------<VSelection>--------
            else if (key == ModelConstants.WorkViewKeys.Vselection && userControl is Belnedex.Seacd.View.VSelectionView)
            {
                addActionVSelectionView(eventDefinition, userControl, edDic, throttoleDuMilSec);
            }

            //--------<LoadResult>--------
            else if (key == ModelConstants.WorkViewKeys.LoadResult && userControl is Belnedex.Seacd.View.LoadResultView)
            {
                addActionLoadResultView(eventDefinition, userControl, edDic);
            }

            //--------<AcSelection>--------
            else if (key == ModelConstants.WorkViewKeys.AcSelection && userControl is Belnedex.Seacd.View.AcSelectionView)
            {
                addActionAcSelectionView(eventDefinition, userControl, edDic, throttoleDuMilSec);
            }

            else
            {
                // Unknown views return before any handler is attached and before the end log is
                // written.
                return;
            }

            //画面が開かれたときにイベントを登録、画面のUnLoadedイベントで解放する
            loadEvent(userControl, edDic);
            unloadEvent(userControl, edDic);

            logger.Info(LogUtilities.GetEndLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
        }

        /// <summary>
        /// setup selection changed events of first grid in Tab
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="edDic"></param>
        private static void loadEvent(System.Windows.Controls.UserControl userControl, Dictionary<EventDefinition, object> edDic)
        {
            logger.DebugFormat("loadEvent_UserControl :{0} - Dictionary :{1}", userControl, edDic);
            // The delegate is declared as null first so that the lambda can refer to itself and
            // detach after its first run. A later Loaded event on the same control does not
            // subscribe again.
            System.Windows.RoutedEventHandler loadedAction = null;
            loadedAction = (sender, e) =>
            {
                foreach (var item in edDic)
                {
                    // The subscription is stored on the definition itself, which is the dictionary
                    // key, so unloadEvent can find and dispose it.
                    item.Key.SubscribeResult = EventUtilities.AddEvent(item.Value, item.Key);
                }
                userControl.Loaded -= loadedAction;
            };
            userControl.Loaded += loadedAction;
        }

        /// <summary>
        /// dispose selection changed events of first grid in Tab
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="edDic"></param>
        private static void unloadEvent(System.Windows.Controls.UserControl userControl, Dictionary<EventDefinition, object> edDic)
        {
            logger.DebugFormat("unloadEvent_UserControl :{0} - Dictionary :{1}", userControl, edDic);
            System.Windows.RoutedEventHandler unLoadAction = null;
            unLoadAction = (sender, e) =>
            {
                foreach (var item in edDic)
                {
                    // Definitions that were never subscribed, because Loaded never ran, or whose
                    // AddEvent returned null are skipped.
                    if (item.Key.SubscribeResult != null)
                    {
                        item.Key.SubscribeResult.Dispose();
                    }
                }
                userControl.Unloaded -= unLoadAction;
            };
            userControl.Unloaded += unLoadAction;
        }

        /// <summary>
        /// One logger is shared by all instances and is named after the declaring type, found
        /// through reflection.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
