/*
 * Drives a dialog where the user picks which Revit family instances to delete for appliances whose
 * Revit instance count is above the count in the SeacD project. The constructor builds a tree of
 * floors, then rooms and outdoor-unit systems, then appliance nodes. Each appliance node holds a
 * count summary and a list of its instances, and that list is also stored in a dictionary keyed by
 * appliance UID. Changing the selected tree node refreshes the bound detail properties, and
 * ticking an instance can mirror the ticks into the Revit UI selection. OK checks every
 * appliance's ticked count against its delete count before it records the ticked element keys in
 * ApplianceFamilyMap.Current.DeleteApplianceInstanceIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using System.Reflection;
using log4net;
using Belnedex.Seacd.ViewModel;
using AlriDex.Common;
using AlriDex.WPF;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// 機器削除ViewModel
    /// </summary>
    public class DeleteFamilyViewModel : ViewModelBase
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared summary shown when no appliance node is selected: floor, room and SeacD count are
        /// null, so DeleteCount falls back to 0. Being a static initializer, it runs the Revit
        /// count query in its constructor when the class is first used, so
        /// ApplianceFamilyMap.Current must already be available then.
        /// </summary>
        private static readonly DeleterApplianceCount emptyDeleteApplianceCount = new DeleterApplianceCount( null, null, null);

        /// <summary>
        /// Revitドキュメント
        /// </summary>
        private Autodesk.Revit.DB.Document revitDocument;

        /// <summary>
        /// SeacDドキュメント
        /// </summary>
        private Belnedex.Seacd.Model.Project seacdDocument;

        /// <summary>
        /// 機器ツリーの一覧
        /// </summary>
        public IList<TreeNodeBase> DeleteApplianceTree { get; }

        /// <summary>
        /// 選択された機器ツリー
        /// </summary>
        private TreeNodeBase selectedTreeNode;

        /// <summary>
        /// 選択されたツリー
        /// </summary>
        public TreeNodeBase SelectedTreeNode
        {
            get
            {
                return selectedTreeNode;
            }
            private set
            {
                selectedTreeNode = value;
                // Each of these four properties is computed from selectedTreeNode, so each is
                // announced for the bound view to re-read.
                OnPropertyChanged(nameof(SelectedDeleteApplianceCount));
                OnPropertyChanged(nameof(DeleteApplianceList));
                OnPropertyChanged(nameof(DeleteCountMessage));
                OnPropertyChanged(nameof(SelectedCountMessage));
            }
        }

        /// <summary>
        /// 選択されたツリー
        /// </summary>
        public DeleterApplianceCount SelectedDeleteApplianceCount
        {
            get
            {
                var node = selectedTreeNode as ApplianceTreeNode;
                // Floor, room and system nodes, and a null selection, all get the shared empty
                // summary.
                return (node == null) ? emptyDeleteApplianceCount : node.ApplianceCount;
            }
        }

        /// <summary>
        /// 機器のUID、機器集計リスト
        /// </summary>
        private IDictionary<Guid, IReadOnlyCollection<DeleteAppliance>> deleteApplianceListDictionary = new Dictionary<Guid, IReadOnlyCollection<DeleteAppliance>>();

        /// <summary>
        /// 機器集計リスト
        /// </summary>
        public IReadOnlyCollection<DeleteAppliance> DeleteApplianceList
        {
            get
            {
                var node = this.SelectedTreeNode as ApplianceTreeNode;
                var uid = (node != null) ? node.Uid : Guid.Empty;
                // The indexer throws if the key is absent; it stays safe because
                // CreateApplianceTree adds a Guid.Empty entry with an empty list, plus one entry
                // for each appliance node it builds.
                return deleteApplianceListDictionary[uid];
            }
        }

        /// <summary>
        /// 削除個数メッセージ
        /// </summary>
        public string DeleteCountMessage
        {
            get
            {
                var node = this.SelectedTreeNode as ApplianceTreeNode;
                if (node == null) { return ""; }
                // Shows the number of instances that must be ticked, taken from the node's
                // DeleteCount.
                return string.Format(SefrMessageConstants.削除台数,this.SelectedDeleteApplianceCount.DeleteCount);
            }
        }

        /// <summary>
        /// 選択状態メッセージ
        /// </summary>
        public string SelectedCountMessage
        {
            get
            {
                var node = this.SelectedTreeNode as ApplianceTreeNode;
                if (node == null) { return ""; }
                return string.Format(SefrMessageConstants.選択台数, node.SelectedCount);
            }
        }

        /// <summary>
        /// 同期
        /// </summary>
        private bool isSynchronize;

        /// <summary>
        /// 同期
        /// </summary>
        public bool IsSynchronize
        {
            get
            {
                return this.isSynchronize;
            }
            set
            {
                this.isSynchronize = value;
                // Pushes the current ticks to Revit on every assignment, including when the flag
                // is set to false.
                this.ApplySelectionToRevit();
            }
        }

        /// <summary>
        /// 確定
        /// </summary>
        public ICommand OkCommand { get; }

        /// <summary>
        /// 取消
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="familyInstanceDeleter">機器削除情報リスト</param>
        public DeleteFamilyViewModel(Autodesk.Revit.DB.Document revitDocument, Belnedex.Seacd.Model.Project seacdDocument, FamilyInstanceDeleter familyInstanceDeleter)
        {
            logger.Info(LogUtilities.GetStartLog("FamilyInstanceDeleter:{0}",familyInstanceDeleter));
            this.revitDocument = revitDocument;
            this.seacdDocument = seacdDocument;

            //Validな機器のみ対象
            this.DeleteApplianceTree = this.CreateApplianceTree(familyInstanceDeleter.DeleteApplianceInfoList);
            // CreateApplianceTree must run first, because this setter's notifications read the
            // dictionary. FirstOrDefault selects the first floor node, or null when no floor has
            // appliances.
            this.SelectedTreeNode = this.DeleteApplianceTree.FirstOrDefault();

            // Both commands can always execute; OK does its own checks when it runs.
            this.OkCommand = new DelegateCommand(()=>true,this.OkExecute);

            this.CancelCommand = new DelegateCommand(() => true, () => this.CancelExecute());

            logger.Info(LogUtilities.GetEndLog("FamilyInstanceDeleter:{0}", familyInstanceDeleter));
        }



        /// <summary>
        /// TreeView
        /// </summary>
        public class TreeViewNode : TreeNodeBase
        {
            private DeleteFamilyViewModel vm;

            public TreeViewNode(DeleteFamilyViewModel vm, string name) : base(name)
            {
                this.vm = vm;
            }

            /// <summary>
            /// 選択
            /// </summary>
            private bool isSelected;

            /// <summary>
            /// 選択
            /// </summary>
            public override bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }
                set
                {
                    this.isSelected = value;
                    // Selecting a floor, room or system node makes it the current node, so the
                    // detail list shows the empty Guid.Empty list. Deselecting it leaves
                    // SelectedTreeNode unchanged.
                    if (value) { vm.SelectedTreeNode = this; }
                }
            }
        }


        /// <summary>
        /// ApplianceTreeNode
        /// </summary>
        public class ApplianceTreeNode : TreeNodeBase
        {
            private DeleteFamilyViewModel vm;

            /// <summary>
            /// UID
            /// </summary>
            public Guid Uid { get; }


            /// <summary>
            /// 選択
            /// </summary>
            private bool isSelected;

            /// <summary>
            /// 選択
            /// </summary>
            public override bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }
                set
                {
                    this.isSelected = value;
                    if (value) { vm.SelectedTreeNode = this; }
                }
            }

            /// <summary>
            /// 個数集計
            /// </summary>
            public DeleterApplianceCount ApplianceCount { get; }

            /// <summary>
            /// 機器集計リスト
            /// </summary>
            public IReadOnlyCollection<DeleteAppliance> DeleteApplianceList { get; }

            /// <summary>
            /// Recounted on every read from the IsSelected flags of this node's own instances.
            /// </summary>
            public int SelectedCount { get { return this.DeleteApplianceList.Count(item => item.IsSelected); } }

            /// <summary>
            /// エラー表示
            /// </summary>
            public bool IsErrorVisible { get { return !(this.SelectedCount == this.ApplianceCount.DeleteCount); } }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ApplianceTreeNode(DeleteFamilyViewModel vm, ApplianceInfo applianceInfo, DeleterApplianceCount applianceCount, IReadOnlyCollection<DeleteAppliance> deleteApplianceList) : base(applianceInfo.Number)
            {
                this.vm = vm;
                this.Uid = applianceInfo.Uid;
                this.ApplianceCount = applianceCount;
                this.DeleteApplianceList = deleteApplianceList;
            }
        }

        /// <summary>
        /// 機器削除モデル
        /// </summary>
        public class DeleterApplianceCount
        {
            /// <summary>
            /// 機器個数取得コンストラクタ
            /// </summary>
            public DeleterApplianceCount(Belnedex.Seacd.Model.Floor floor, Room room,ApplianceInfo appInfo)
            {
                this.floor = floor;
                this.room = room;
                this.applianceInfo = appInfo;
                // Counted once here from the family map's instance list, matching on the appliance
                // UID. Later changes to the map do not update this value.
                revitCount = ApplianceFamilyMap.Current.ApplianceInstances.Count(item => item.ApplianceInfoUid == appInfo?.Uid);
            }

            private Belnedex.Seacd.Model.Floor floor;

            /// <summary>
            /// The null-conditional reads let the empty summary, and the outdoor-system summaries
            /// that have no room, bind as blank text.
            /// </summary>
            public string Floor { get { return this.floor?.Name; } }

            private Room room;

            public string Number { get { return this.room?.Number; } }

            public string Room { get { return this.room?.Name; } }

            private ApplianceInfo applianceInfo;

            /// <summary>
            /// 個数(SeacD)
            /// </summary>
            public int? SeacdCount { get { return (int?)this.applianceInfo?.Count; } }

            /// <summary>
            /// 個数(Revit)
            /// </summary>
            private int? revitCount;

            /// <summary>
            /// 個数(Revit)
            /// </summary>
            public int? RevitCount { get { return revitCount; } }

            /// <summary>
            /// 削除個数
            /// </summary>
            public int DeleteCount { get { return (this.RevitCount- this.SeacdCount) ?? 0; } }
        }

        public class DeleteAppliance
        {
            private DeleteFamilyViewModel vm;
            public DeleteAppliance(DeleteFamilyViewModel vm, ApplianceInfo applianceInfo, FamilyInstance familyInstance)
            {
                this.vm = vm;
                // Keeps both the UniqueId and the integer id. ApplySelectionToRevit rebuilds an
                // ElementId from the integer id, and OK records the whole key.
                ElementKey = new ElementKeySet(familyInstance.UniqueId, familyInstance.Id.IntegerValue) ;
                this.applianceInfo = applianceInfo;
                this.familyInstance = familyInstance;
            }

            /// <summary>
            /// 選択
            /// </summary>
            private bool isSelected;

            /// <summary>
            /// 選択
            /// </summary>
            public bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }
                set
                {
                    this.isSelected = value;
                    // Refreshes the bindings first so that counts, messages and error flags
                    // reflect the new tick before any Revit selection change.
                    vm.OnBindReset();
                    // Mirrors ticks into Revit only while the synchronise option is on.
                    if(vm.IsSynchronize) { vm.ApplySelectionToRevit(); }
                }
            }

            public ElementKeySet ElementKey { get; }

            private ApplianceInfo applianceInfo;

            private FamilyInstance familyInstance;

            public string Number { get { return this.applianceInfo.Number; } }

            public string Family { get { return this.familyInstance.Symbol.FamilyName; } }

            public string FamilyType { get { return this.familyInstance.Symbol.Name; } }
        }

        /// <summary>
        /// 選択をRivitに適用
        /// </summary>
        public void ApplySelectionToRevit()
        {
            // Uses only the list of the currently selected tree node. For a non-appliance node
            // that list is empty, so the Revit selection is cleared.
            var elementIds = this.DeleteApplianceList.Where(item => item.IsSelected).Select(item =>new ElementId(item.ElementKey.Id)).ToList();
            // SetElementIds replaces the whole current UI selection rather than adding to it.
            Application.RevitUIDocument.Selection.SetElementIds(elementIds);
        }

        /// <summary>
        /// 機器削除ツリー作成
        /// </summary>
        private IList<TreeNodeBase> CreateApplianceTree(IEnumerable<ApplianceInfo> deleteApplianceInfoList)
        {
            List<TreeNodeBase> tree = new List<TreeNodeBase>();

            //全て選択の初期値を追加
            this.deleteApplianceListDictionary.Add(Guid.Empty, new List<DeleteAppliance>());

            // Valid instances are fetched once and then filtered per appliance below.
            var appList = SefrFamilyUtilities.GetValidFamilyInstances(this.revitDocument);

            //全ての階
            foreach (var floor in this.seacdDocument.FloorContainer.Items)
            {
                //階
                var floorNode = new TreeViewNode(this, floor.Name);

                //室
                foreach (var room in this.seacdDocument.RoomContainer.Items.Where(item => item.FloorUid == floor.Uid))
                {
                    var roomNode = new TreeViewNode(this, room.Name);

                    var roomApps = this.seacdDocument.ApplianceContainer.RoomApps.Where(item => item.Room.Uid == room.Uid);

                    //機器
                    foreach (var appInfo in deleteApplianceInfoList.Join(roomApps.SelectMany(item => item.Infos), item => item.Uid, roomApp => roomApp.ApplianceInfoUid, (appInfo, roomApp) => appInfo))
                    {
                        var vm = new DeleterApplianceCount(floor, room, appInfo);
                        // Links each instance to its appliance through the UID read from the
                        // instance by FamilyInstanceEntity.GetApplianceUid.
                        var list = appList.Where(item => ((FamilyInstanceEntity.GetApplianceUid(item) == appInfo.Uid)))
                                            .Select(item => new DeleteAppliance(this, appInfo, item)).ToList();
                        var appNode = new ApplianceTreeNode(this, appInfo,vm, list);
                        this.deleteApplianceListDictionary.Add(appNode.Uid, appNode.DeleteApplianceList);
                        roomNode.AddChild(appNode);
                    }

                    // Rooms with no matching appliance are left out of the tree.
                    if (roomNode.HaveChildren) { floorNode.AddChild(roomNode); }
                }

                //室外機系統
                foreach (var kv in this.seacdDocument.AcContainer.Systems.Where(item => item.OutdoorFloorUid == floor.Uid))
                {
                    var systemNode = new TreeViewNode(this, kv.Name);

                    //機器
                    foreach (var appInfo in deleteApplianceInfoList.Join(kv.OutdoorApplianceInfoUids, item => item.Uid, uid => uid, (appInfo, uid) => appInfo))
                    {
                        // Outdoor-system appliances have no room, so their Number and Room columns
                        // bind as null.
                        var vm = new DeleterApplianceCount(floor, null, appInfo);
                        var list = appList.Where(item => ((FamilyInstanceEntity.GetApplianceUid(item) == appInfo.Uid)))
                                            .Select(item => new DeleteAppliance(this, appInfo, item)).ToList();
                        var appNode = new ApplianceTreeNode(this, appInfo, vm, list);
                        this.deleteApplianceListDictionary.Add(appNode.Uid, appNode.DeleteApplianceList);
                        systemNode.AddChild(appNode);
                    }

                    // Systems with no matching appliance are dropped, the same way as rooms.
                    if (systemNode.HaveChildren) { floorNode.AddChild(systemNode); }
                }

                //この階に1つでも機器がある場合、ツリーに追加
                if (floorNode.HaveChildren) { tree.Add(floorNode); }

                //初期状態で拡張表示にしておく
                ExpandChiidrenTreeNode(floorNode);
            }

            return tree;
        }

        /// <summary>
        /// 子供の要素をツリーの状態で拡張する
        /// </summary>
        private static void ExpandChiidrenTreeNode(TreeNodeBase treeNode)
        {
            // Expands the node first, then recurses into each child, so the whole subtree opens.
            treeNode.IsExpanded = true;

            foreach (var node in treeNode.Children)
            {
                ExpandChiidrenTreeNode(node);
            }
        }


        /// <summary>
        /// ApplianceTreeNodeリスト取得
        /// </summary>
        private IList<ApplianceTreeNode> GetApplianceTreeNodes()
        {
            List<ApplianceTreeNode> nodeList = new List<ApplianceTreeNode>();

            // Walks exactly two levels below each floor (room or system, then appliance), which
            // matches the shape CreateApplianceTree builds.
            foreach (var floorNode in this.DeleteApplianceTree)
            {
                foreach (var subNode in floorNode.Children)
                {
                    // The as-cast plus the null filter skips any child that is not an appliance
                    // node.
                    var appNodes = subNode.Children.Select(node=> node as ApplianceTreeNode).Where(node => node != null);
                    nodeList.AddRange(appNodes);
                }
            }

            return nodeList;
        }


        /// <summary>
        ///　確定
        /// </summary>
        private void OkExecute()
        {
            logger.Info(LogUtilities.GetStartLog(""));

            ExceptionUtilities.Try(() =>
            {
                // If the SeacD document is no longer current, the dialog closes without recording
                // anything.
                if (SefrDocument.IsCurrent == false)
                {
                    //エラー
                    this.CloseView();
                    return;
                }

                // One appliance whose ticked count differs from its delete count is enough to
                // block confirmation; the dialog stays open after the warning.
                if (GetApplianceTreeNodes().Any(node=> node.IsErrorVisible))
                {
                    //エラー
                    MessageBoxUtility.WarningMessageBox(StringUtilities.GetMessage(RevitMessage.同期処理_機器削除_エラー), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    return;
                }

                // Gathers ticks from every appliance list in the dictionary, not only the selected
                // node's list. The Guid.Empty entry adds nothing because its list is empty.
                foreach (var item in deleteApplianceListDictionary.Values.SelectMany(item=> item).Where(item => item.IsSelected))
                {
                    ApplianceFamilyMap.Current.DeleteApplianceInstanceIds.Add(item.ElementKey);
                }

                //削除ありを返す
                this.EnterCloseView();
            });

            logger.Info(LogUtilities.GetEndLog(""));
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void CancelExecute()
        {
            logger.Info(LogUtilities.GetStartLog(""));
            // Closes without adding anything to DeleteApplianceInstanceIds.
            this.CloseView();
            logger.Info(LogUtilities.GetEndLog(""));
        }
    }
}
