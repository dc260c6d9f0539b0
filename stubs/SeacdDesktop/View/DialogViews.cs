// 代替 (stand-in): SEACD デスクトップ本体のダイアログ (建物概要・階の編集・設計条件)。コードで組み立てる WPF ウィンドウ。
using System.Windows;
using System.Windows.Controls;

namespace Belnedex.Seacd.View
{
    /// <summary>
    /// OK・キャンセルボタンを持つダイアログの基底クラス
    /// </summary>
    public class DialogViewBase : Window
    {
        /// <summary>内容</summary>
        protected readonly StackPanel body = new StackPanel { Margin = new Thickness(10) };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogViewBase()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            var okButton = new Button { Content = "OK", MinWidth = 80, IsDefault = true };
            okButton.Click += (sender, e) => { DialogResult = true; };
            var cancelButton = new Button { Content = "キャンセル", MinWidth = 80, IsCancel = true };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(body);
            Content = root;
        }
    }

    /// <summary>
    /// 建物概要画面
    /// </summary>
    public class BuildingInfoView : DialogViewBase
    {
        /// <summary>構造の選択欄</summary>
        public WrapPanel buildStructure = new WrapPanel();
        /// <summary>RC 床</summary>
        public CheckBox reinforcedConcreteCheckBox = new CheckBox { Content = "RC床" };
        /// <summary>SRC 床</summary>
        public CheckBox steelReinforcedConcreteCheckBox = new CheckBox { Content = "SRC床" };
        /// <summary>鉄骨床</summary>
        public CheckBox steelFrameCheckBox = new CheckBox { Content = "鉄骨床" };
        /// <summary>木質床</summary>
        public CheckBox woodenCheckBox = new CheckBox { Content = "木質床" };
        /// <summary>その他</summary>
        public CheckBox otherCheckBox = new CheckBox { Content = "その他" };
        /// <summary>構造 (その他) の入力欄</summary>
        public TextBox other = new TextBox();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuildingInfoView()
        {
            Title = "建物概要";
            buildStructure.Children.Add(reinforcedConcreteCheckBox);
            buildStructure.Children.Add(steelReinforcedConcreteCheckBox);
            buildStructure.Children.Add(steelFrameCheckBox);
            buildStructure.Children.Add(woodenCheckBox);
            buildStructure.Children.Add(otherCheckBox);
            buildStructure.Children.Add(other);
            body.Children.Add(buildStructure);
        }
    }

    /// <summary>
    /// 階の編集画面
    /// </summary>
    public class FloorEditView : DialogViewBase
    {
        /// <summary>追加</summary>
        public Button addButton = new Button { Content = "追加" };
        /// <summary>削除</summary>
        public Button deleteButton = new Button { Content = "削除" };
        /// <summary>上へ</summary>
        public Button upButton = new Button { Content = "上へ" };
        /// <summary>下へ</summary>
        public Button downButton = new Button { Content = "下へ" };
        /// <summary>結合</summary>
        public Button combineButton = new Button { Content = "結合" };
        /// <summary>選択した階の数</summary>
        public StackPanel selectedFloorCountPanel = new StackPanel();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FloorEditView()
        {
            Title = "階の編集";
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(addButton);
            buttons.Children.Add(deleteButton);
            buttons.Children.Add(upButton);
            buttons.Children.Add(downButton);
            buttons.Children.Add(combineButton);
            body.Children.Add(buttons);
            body.Children.Add(selectedFloorCountPanel);
        }
    }

    /// <summary>
    /// 設計条件画面
    /// </summary>
    public class DesignStandardView : DialogViewBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DesignStandardView()
        {
            Title = "設計条件";
        }
    }
}
