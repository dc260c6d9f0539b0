// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content.*) の 7 つのページ
// (設計条件・地区データ・屋内データ・窓ガラス・構造体・室登録・系統登録・負荷確認) の代わり。
// 各ページは呼び出し側が名前で探す要素を持ち、物件データの一覧をグリッドに表示する。
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.DesignCondition
{
    /// <summary>設計条件ページ</summary>
    public partial class DesignConditionPage : ContentPage
    {
        public DesignConditionPage(AppWindowManager wm) : base(wm)
        {
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "建物名" });
            var txt = Named(Constant.BLoopControlName(BLoopControl.BuildingNameTextBox), new TextBox());
            txt.SetBinding(TextBox.TextProperty, new Binding("DesignCondition.Property.Subject") { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            panel.Children.Add(txt);
            Content = panel;
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.DistrictData
{
    /// <summary>地区データページ</summary>
    public partial class DistrictDataPage : ContentPage
    {
        public DistrictDataPage(AppWindowManager wm) : base(wm)
        {
            Content = new Grid();
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.IndoorData
{
    /// <summary>屋内データページ</summary>
    public partial class IndoorDataPage : ContentPage
    {
        public IndoorDataPage(AppWindowManager wm) : base(wm)
        {
            Content = new Grid();
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure
{
    /// <summary>窓ガラス・構造体ページ (構造体の種類ごとのタブ)</summary>
    public partial class GlassStructurePage : ContentPage
    {
        private static readonly KeyValuePair<string, ComponentTypes?>[] tabs =
        {
            new KeyValuePair<string, ComponentTypes?>("窓・天窓", ComponentTypes.Window),
            new KeyValuePair<string, ComponentTypes?>("ガラス", null),
            new KeyValuePair<string, ComponentTypes?>("外壁", ComponentTypes.OuterStructure),
            new KeyValuePair<string, ComponentTypes?>("屋根", ComponentTypes.RoofStructure),
            new KeyValuePair<string, ComponentTypes?>("ピロティ", ComponentTypes.PilotiStructure),
            new KeyValuePair<string, ComponentTypes?>("内壁", ComponentTypes.InnerStructure),
            new KeyValuePair<string, ComponentTypes?>("天井・床", ComponentTypes.CeilingOrFloorStructure),
            new KeyValuePair<string, ComponentTypes?>("地下外壁", ComponentTypes.GroundWallStructure),
            new KeyValuePair<string, ComponentTypes?>("地下床", ComponentTypes.GroundFloorStructure),
        };

        private readonly Dictionary<ComponentTypes, C1.WPF.FlexGrid.C1FlexGrid> grids = new Dictionary<ComponentTypes, C1.WPF.FlexGrid.C1FlexGrid>();

        public GlassStructurePage(AppWindowManager wm) : base(wm)
        {
            var dock = new DockPanel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(Named("btnAddGlass", new Button { Content = "ガラス追加" }));
            buttons.Children.Add(Named("btnAddMaterial", new Button { Content = "材料追加" }));
            DockPanel.SetDock(buttons, Dock.Top);
            dock.Children.Add(buttons);

            var tabControl = Named("tabItem", new TabControl());
            foreach (var tab in tabs)
            {
                var grid = tab.Value.HasValue
                    ? Named("c1grd" + tab.Value.Value, new C1.WPF.FlexGrid.C1FlexGrid())
                    : NamedGrid(Constant.BLoopControlName(BLoopControl.Glass), "GlassStructure.Glass.NameListItemSource");
                if (tab.Value.HasValue) grids.Add(tab.Value.Value, grid);
                tabControl.Items.Add(new TabItem { Header = tab.Key, Content = grid });
            }
            dock.Children.Add(tabControl);
            Content = dock;
        }

        public override void SetDataContext(BindManager bm)
        {
            base.SetDataContext(bm);
            foreach (var pair in grids)
            {
                pair.Value.ItemsSource = bm.PageData.GlassStructure.GetNameListItemSource(pair.Key);
            }
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist
{
    /// <summary>室登録ページ (室一覧・室情報・系統と、選択した室の部位)</summary>
    public partial class RoomRegistPage : ContentPage
    {
        public RoomRegistPage(AppWindowManager wm) : base(wm)
        {
            var grid = Named("grdRoom", new Grid());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Name = "clmDefSheet", Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var left = new StackPanel();
            left.Children.Add(NamedGrid("c1grdRoomSheet", "DocData.Rooms"));
            left.Children.Add(NamedGrid("c1grdRoomInfo", "DocData.Rooms"));
            left.Children.Add(NamedGrid("c1grdZone", "DocData.Zones"));
            grid.Children.Add(left);

            var room = Named("Room", new Room());
            Grid.SetColumn(room, 1);
            grid.Children.Add(room);
            Content = grid;
        }

        public override void SetDataContext(BindManager bm)
        {
            DataContext = bm;
        }
    }

    /// <summary>室の部位の表示 (室登録ページの右側)</summary>
    public partial class Room : UserControl
    {
        private readonly C1.WPF.FlexGrid.C1FlexGrid structureGrid;

        public Room()
        {
            structureGrid = new C1.WPF.FlexGrid.C1FlexGrid { Name = "c1grdStructure" };
            Content = structureGrid;
        }

        /// <summary>指定の室の部位を表示して選択します。</summary>
        public void SelectRoomStructure(List<Belnedex.Brarerex.AcLoad6.Model.Entity.Room> rooms, List<RoomStructure> roomStructures)
        {
            var roomIds = rooms.Select(r => r.ID).ToList();
            var bm = DataContext as BindManager;
            var all = bm?.DocData.RoomStructures ?? new List<RoomStructure>();
            structureGrid.ItemsSource = all.Where(rs => roomIds.Contains(rs.RoomID) || roomStructures.Contains(rs)).ToList();
            foreach (var row in structureGrid.Rows)
            {
                row.Selected = roomStructures.Contains(row.DataItem as RoomStructure);
            }
        }
    }

    /// <summary>室登録の共通処理</summary>
    public static partial class RoomRegist
    {
        /// <summary>一覧に同じ名前があるか</summary>
        public static bool isExistName(Dictionary<int, string> names, string name)
        {
            return names.ContainsValue(name);
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.ZoneRegist
{
    /// <summary>系統登録ページ</summary>
    public partial class ZoneRegistPage : ContentPage
    {
        public ZoneRegistPage(AppWindowManager wm) : base(wm)
        {
            var panel = new StackPanel();
            var tree = Named("trvZoneTree", new TreeView { ContextMenu = new ContextMenu() });
            tree.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DocData.Zones"));
            tree.DisplayMemberPath = "Name";
            panel.Children.Add(tree);
            panel.Children.Add(Named("lstRoomOfZone", new ListBox { ContextMenu = new ContextMenu() }));
            Content = panel;
        }

        public override void SetDataContext(BindManager bm)
        {
            DataContext = bm;
        }
    }

    /// <summary>系統登録の共通処理</summary>
    public static partial class ZoneRegist
    {
        /// <summary>室登録ページで選んでいる系統 (null は未選択)</summary>
        public static Zone RoomRegistZone { get; private set; }

        /// <summary>室登録ページで選ぶ系統を設定します。</summary>
        public static void SetRoomRegistZone(Zone zone)
        {
            RoomRegistZone = zone;
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.LoadCheck
{
    /// <summary>負荷確認ページ</summary>
    public partial class LoadCheckPage : ContentPage
    {
        public LoadCheckPage(AppWindowManager wm) : base(wm)
        {
            Content = NamedGrid("c1grdLoadCheck", "DocData.Rooms");
        }

        public override void SetDataContext(BindManager bm)
        {
            DataContext = bm;
        }
    }
}
