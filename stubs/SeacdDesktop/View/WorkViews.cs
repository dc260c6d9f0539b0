// 代替 (stand-in): SEACD デスクトップ本体の作業画面 (室配置・換気選定・空調選定・負荷結果・空室) と作図ペイン。
// コードで組み立てる WPF ユーザーコントロール。
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Shapes;
using GrapeCity.Windows.SpreadGrid;

namespace Belnedex.Seacd.View
{
    /// <summary>
    /// 室配置画面
    /// </summary>
    public class RoomElementView : UserControl
    {
        /// <summary>室の表</summary>
        public GcSpreadGrid roomGrid = new GcSpreadGrid();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomElementView()
        {
            Content = roomGrid;
        }
    }

    /// <summary>
    /// 負荷結果画面
    /// </summary>
    public class LoadResultView : UserControl
    {
    }

    /// <summary>
    /// 空室画面 (何も表示しない作業画面)
    /// </summary>
    public class EmptyView : UserControl
    {
    }

    /// <summary>
    /// 機器の表の画面
    /// </summary>
    public class ApplianceGridView : UserControl
    {
        /// <summary>機器の表</summary>
        public GcSpreadGrid itemGrid = new GcSpreadGrid();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ApplianceGridView()
        {
            Content = itemGrid;
        }
    }

    /// <summary>
    /// 換気機器の表の画面
    /// </summary>
    public class VSelectionApplianceGridView : ApplianceGridView
    {
    }

    /// <summary>
    /// 空調機器の表の画面
    /// </summary>
    public class AcSelectionApplianceGridView : ApplianceGridView
    {
    }

    /// <summary>
    /// 作図ペイン
    /// </summary>
    public class DrawingView : UserControl
    {
        /// <summary>ドロップで追加したか否か</summary>
        public bool isDrop;

        /// <summary>作図ページの表示</summary>
        public Canvas drawingPageView = new Canvas { Focusable = true };

        /// <summary>ガイド図形</summary>
        public List<Shape> WpfGuideShapeList = new List<Shape>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrawingView()
        {
            Content = drawingPageView;
        }
    }

    /// <summary>
    /// 空調の室一覧
    /// </summary>
    public class AcSelectionRoomListView : UserControl
    {
        /// <summary>階の一覧</summary>
        public ListBox floorListBox = new ListBox();

        /// <summary>室の一覧</summary>
        public ListView roomListView = new ListView();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AcSelectionRoomListView()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(floorListBox, Dock.Top);
            panel.Children.Add(floorListBox);
            panel.Children.Add(roomListView);
            Content = panel;
        }
    }

    /// <summary>
    /// 換気選定画面
    /// </summary>
    public class VSelectionView : UserControl
    {
        /// <summary>換気機器の表</summary>
        public VSelectionApplianceGridView applianceGridView = new VSelectionApplianceGridView();

        /// <summary>作図ペイン</summary>
        public DrawingView drawingView = new DrawingView();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VSelectionView()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(applianceGridView, Dock.Bottom);
            panel.Children.Add(applianceGridView);
            panel.Children.Add(drawingView);
            Content = panel;
        }
    }

    /// <summary>
    /// 空調選定画面
    /// </summary>
    public class AcSelectionView : UserControl
    {
        /// <summary>空調機器の表</summary>
        public AcSelectionApplianceGridView applianceGridView = new AcSelectionApplianceGridView();

        /// <summary>作図ペイン</summary>
        public DrawingView drawingView = new DrawingView();

        /// <summary>室一覧</summary>
        public AcSelectionRoomListView roomListView = new AcSelectionRoomListView();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AcSelectionView()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(roomListView, Dock.Left);
            DockPanel.SetDock(applianceGridView, Dock.Bottom);
            panel.Children.Add(roomListView);
            panel.Children.Add(applianceGridView);
            panel.Children.Add(drawingView);
            Content = panel;
        }
    }
}
