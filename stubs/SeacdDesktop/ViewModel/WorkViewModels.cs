// 代替 (stand-in): SEACD デスクトップ本体の作業画面の ViewModel (メイン・室配置・換気選定・空調選定・負荷結果)。
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.ViewModel
{
    /// <summary>
    /// メイン画面の ViewModel
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>開いているメイン画面の ViewModel</summary>
        public static MainViewModel Current { get; set; }

        /// <summary>開いているプロジェクト</summary>
        public Project Project { get; set; }

        /// <summary>ステータスバーのメッセージ</summary>
        private object messageStatusBarContent;

        /// <summary>ステータスバーのメッセージ</summary>
        public object MessageStatusBarContent
        {
            get { return messageStatusBarContent; }
            set
            {
                messageStatusBarContent = value;
                OnPropertyChanged(nameof(MessageStatusBarContent));
            }
        }
    }

    /// <summary>
    /// 作業画面の ViewModel の基底クラス
    /// </summary>
    public class WorkViewModelBase : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WorkViewModelBase(Project project)
        {
            Project = project;
        }

        /// <summary>プロジェクト</summary>
        public Project Project { get; }
    }

    /// <summary>
    /// 室配置画面の ViewModel
    /// </summary>
    public class RoomElementViewModel : WorkViewModelBase
    {
        /// <summary>室が使われているかの列を表示するか否か</summary>
        public static bool IsVisibleRoomUsedColumn { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomElementViewModel(Project project) : base(project)
        {
            RoomElementsGrid = new RoomElementGrid(this);
        }

        /// <summary>室の表</summary>
        public RoomElementGrid RoomElementsGrid { get; }

        /// <summary>
        /// 室の表の行
        /// </summary>
        public class RoomElementRow
        {
            /// <summary>室</summary>
            public Room Room { get; set; }
            /// <summary>室番号</summary>
            public string Number { get { return Room.Number; } set { Room.Number = value; } }
            /// <summary>室名</summary>
            public string Name { get { return Room.Name; } set { Room.Name = value; } }
        }

        /// <summary>
        /// 室の表 (プロジェクトの室を並べる)
        /// </summary>
        public class RoomElementGrid : AbstractGrid<RoomElementRow>
        {
            /// <summary>ViewModel</summary>
            private readonly RoomElementViewModel vm;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public RoomElementGrid(RoomElementViewModel vm)
            {
                this.vm = vm;
            }

            /// <inheritdoc/>
            public override IList<RoomElementRow> RowItems
            {
                get
                {
                    if (rowItemList == null)
                    {
                        rowItemList = vm.Project.RoomContainer.Items.Select(room => new RoomElementRow { Room = room }).ToList();
                    }
                    return rowItemList;
                }
            }

            /// <inheritdoc/>
            public override void Redraw()
            {
                rowItemList = null;
                vm.OnBindReset();
            }

            /// <inheritdoc/>
            public override void RedrawRow()
            {
                vm.OnBindReset();
            }

            /// <inheritdoc/>
            protected override void InitDic()
            {
                GridColInfo.Dictionary.Add(0, new GridValueColInfo(nameof(RoomElementRow.Number), typeof(RoomElementRow)));
                GridColInfo.Dictionary.Add(1, new GridValueColInfo(nameof(RoomElementRow.Name), typeof(RoomElementRow)));
            }
        }
    }

    /// <summary>
    /// 機器の表の行 (室の一つの機器)
    /// </summary>
    public class ApplianceRow
    {
        /// <summary>室の Uid</summary>
        public Guid RoomUid { get; set; }
        /// <summary>室の機器</summary>
        public RoomApplianceInfo Info { get; set; }
        /// <summary>機器番号</summary>
        public string Number { get { return Info.ApplianceInfo?.Number; } }
    }

    /// <summary>
    /// 機器の表 (条件に合う室の機器を並べる)
    /// </summary>
    public class ApplianceGrid : AbstractGrid<ApplianceRow>
    {
        /// <summary>ViewModel</summary>
        private readonly WorkViewModelBase vm;

        /// <summary>表に出す機器の条件</summary>
        private readonly Func<RoomApplianceInfo, bool> filter;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ApplianceGrid(WorkViewModelBase vm, Func<RoomApplianceInfo, bool> filter)
        {
            this.vm = vm;
            this.filter = filter;
        }

        /// <inheritdoc/>
        public override IList<ApplianceRow> RowItems
        {
            get
            {
                if (rowItemList == null)
                {
                    rowItemList = vm.Project.ApplianceContainer.RoomApps
                        .SelectMany(roomApp => roomApp.Infos.Where(filter).Select(info => new ApplianceRow { RoomUid = roomApp.Uid, Info = info }))
                        .ToList();
                }
                return rowItemList;
            }
        }

        /// <inheritdoc/>
        public override void Redraw()
        {
            rowItemList = null;
            vm.OnBindReset();
        }

        /// <inheritdoc/>
        public override void RedrawRow()
        {
            vm.OnBindReset();
        }

        /// <inheritdoc/>
        protected override void InitDic()
        {
            GridColInfo.Dictionary.Add(0, new GridValueColInfo(nameof(ApplianceRow.Number), typeof(ApplianceRow)));
        }
    }

    /// <summary>
    /// 換気機器の表の ViewModel
    /// </summary>
    public class VSelectionApplianceGridViewModel : WorkViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VSelectionApplianceGridViewModel(Project project) : base(project)
        {
            VApplianceGrid = new ApplianceGrid(this, info => info.IsVAppliance || info.IsVAddedAppliance);
        }

        /// <summary>換気機器の表</summary>
        public ApplianceGrid VApplianceGrid { get; }
    }

    /// <summary>
    /// 空調機器の表の ViewModel
    /// </summary>
    public class AcSelectionApplianceGridViewModel : WorkViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AcSelectionApplianceGridViewModel(Project project) : base(project)
        {
            AcApplianceGrid = new ApplianceGrid(this, info => info.IsAcAppliance || info.IsAcAddedAppliance);
        }

        /// <summary>空調機器の表</summary>
        public ApplianceGrid AcApplianceGrid { get; }

        /// <summary>
        /// 空調機器の表の列の表示 (プラグインが列ごとに問い合わせを受ける)
        /// </summary>
        public class AcSelectionApplianceGridColumnVisibility
        {
        }
    }

    /// <summary>
    /// 空調の室一覧の ViewModel
    /// </summary>
    public class AcSelectionRoomListViewModel : WorkViewModelBase
    {
        /// <summary>
        /// コンストラクタ (選んでいる空調系統の室を並べる)
        /// </summary>
        public AcSelectionRoomListViewModel(Project project) : base(project)
        {
            var system = project.AcContainer.ActiveSystem;
            ViewRooms = project.AcContainer.Rooms
                .Where(acRoom => system != null && acRoom.SystemUid == system.Uid && acRoom.Room != null)
                .Select(acRoom => new ViewRoom { Room = acRoom.Room })
                .ToList();
        }

        /// <summary>室一覧</summary>
        public IList<ViewRoom> ViewRooms { get; }

        /// <summary>
        /// 室一覧の項目
        /// </summary>
        public class ViewRoom
        {
            /// <summary>室</summary>
            public Room Room { get; set; }
            /// <summary>選択しているか否か</summary>
            public bool IsSelected { get; set; }
        }
    }

    /// <summary>
    /// 負荷結果画面の ViewModel
    /// </summary>
    public class LoadResultViewModel : WorkViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadResultViewModel(Project project) : base(project)
        {
        }
    }
}
