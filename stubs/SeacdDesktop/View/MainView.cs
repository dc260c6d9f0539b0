// 代替 (stand-in): SEACD デスクトップ本体のメイン画面 Belnedex.Seacd.View.MainView (コードで組み立てる WPF ウィンドウ)。
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using Belnedex.Seacd.ViewModel;

namespace Belnedex.Seacd.View
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>開いているメイン画面</summary>
        public static MainView Current { get; set; }

        /// <summary>リボン</summary>
        public Ribbon ribbon = new Ribbon();

        /// <summary>補助ペイン</summary>
        public Border auxiliaryPane = new Border();

        /// <summary>作業画面の切り替え</summary>
        public ListBox NaviSelector = new ListBox();

        /// <summary>作業領域</summary>
        public ContentControl WorkArea = new ContentControl();

        /// <summary>
        /// コンストラクタ (ViewModel はメイン画面の ViewModel。開いたプロジェクトはその Project に設定する)
        /// </summary>
        public MainView()
        {
            DataContext = MainViewModel.Current = new MainViewModel();
            var dock = new DockPanel();
            DockPanel.SetDock(ribbon, Dock.Top);
            DockPanel.SetDock(NaviSelector, Dock.Left);
            DockPanel.SetDock(auxiliaryPane, Dock.Right);
            dock.Children.Add(ribbon);
            dock.Children.Add(NaviSelector);
            dock.Children.Add(auxiliaryPane);
            dock.Children.Add(WorkArea);
            Content = dock;
        }

        /// <summary>
        /// ウィンドウの位置と大きさを取得する
        /// </summary>
        public WindowPlacement GetPlacement()
        {
            return new WindowPlacement { Left = Left, Top = Top, Width = Width, Height = Height, WindowState = WindowState };
        }
    }

    /// <summary>
    /// ウィンドウの位置と大きさ
    /// </summary>
    [DataContract]
    public class WindowPlacement
    {
        /// <summary>左端</summary>
        [DataMember] public double Left { get; set; }
        /// <summary>上端</summary>
        [DataMember] public double Top { get; set; }
        /// <summary>幅</summary>
        [DataMember] public double Width { get; set; }
        /// <summary>高さ</summary>
        [DataMember] public double Height { get; set; }
        /// <summary>状態</summary>
        [DataMember] public WindowState WindowState { get; set; }
    }
}
