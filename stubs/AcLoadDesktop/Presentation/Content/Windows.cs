// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content.*) のダイアログ
// (起動画面・バージョン情報・オプション・インポート・印刷・ユーザー構造体の選択) と、その表示データの代わり。
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Microsoft.Win32;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content
{
    /// <summary>OK・キャンセルのあるダイアログ</summary>
    public abstract class DialogWindowBase : Window
    {
        protected DialogWindowBase(string title, UIElement body)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true, Margin = new Thickness(4) };
            ok.Click += (sender, e) => { if (OnOk()) DialogResult = true; };
            var cancel = new Button { Content = "キャンセル", Width = 80, IsCancel = true, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var dock = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            dock.Children.Add(buttons);
            dock.Children.Add(body);
            Content = dock;
        }

        /// <summary>OK を押したときの処理 (false で閉じない)</summary>
        protected abstract bool OnOk();
    }

    /// <summary>印刷ダイアログ (表示中のページを印刷する)</summary>
    public partial class PrintWindow : DialogWindowBase
    {
        public PrintWindow() : base("印刷", new TextBlock { Text = "表示中のページを印刷します。" })
        {
        }

        protected override bool OnOk()
        {
            var page = AppWindowManager.Get(AppWindowManager.InstanceID).NavigatedPage;
            var dialog = new PrintDialog();
            if (page == null || dialog.ShowDialog() != true) return false;
            dialog.PrintVisual(page, Constant.AppTitle);
            return true;
        }
    }

    /// <summary>ユーザー構造体の選択ダイアログ</summary>
    public partial class ReadUserDataWindow : DialogWindowBase
    {
        private readonly ListBox list;
        private readonly AlmUserMaster userData;

        public ReadUserDataWindow(string userDataFilePath) : this(userDataFilePath, ComponentTypes.Null)
        {
        }

        public ReadUserDataWindow(string userDataFilePath, ComponentTypes structureKind)
            : this(new ListBox { DisplayMemberPath = nameof(StructureInfo.Name), MinWidth = 300, MinHeight = 200 })
        {
            userData = File.Exists(userDataFilePath) ? EntityBase.DeserializeJsonFile<AlmUserMaster>(userDataFilePath) : new AlmUserMaster();
            StructureKind = structureKind;
        }

        private ReadUserDataWindow(ListBox list) : base("ユーザー構造体の選択", list)
        {
            this.list = list;
            Loaded += (sender, e) => list.ItemsSource = userData.Structures.Where(s => StructureKind == ComponentTypes.Null || s.StructureKind == StructureKind).ToList();
        }

        /// <summary>データ管理</summary>
        public BindManager BM { get; set; }

        /// <summary>選ぶ構造体の種類</summary>
        public ComponentTypes StructureKind { get; set; }

        /// <summary>選んだ構造体</summary>
        public StructureInfo SelectedStructure { get; private set; }

        /// <summary>選んだ構造体の材料</summary>
        public List<StructureMaterial> SelectedMaterials { get; private set; } = new List<StructureMaterial>();

        protected override bool OnOk()
        {
            SelectedStructure = list.SelectedItem as StructureInfo;
            if (SelectedStructure == null) return false;
            SelectedMaterials = userData.StructureMaterials.Where(m => m.WallID == SelectedStructure.ID).ToList();
            return true;
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.Credit
{
    /// <summary>起動画面</summary>
    public partial class CreditWindow : Window
    {
        public CreditWindow(Window owner)
        {
            Owner = owner;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Content = new TextBlock { Text = Constant.AppTitle, FontSize = 24, Margin = new Thickness(40) };
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.About
{
    /// <summary>バージョン情報の内容 (製品ごとに派生して与える)</summary>
    public abstract partial class AboutBase
    {
        public abstract string AppName { get; set; }
        public abstract string Copyright { get; set; }
        public abstract string LicenseType { get; set; }
        public abstract string LicenseStatus { get; set; }
        public abstract string CompanyName { get; set; }
        public abstract string UserName { get; set; }
        public abstract string ProductKey { get; set; }
    }

    /// <summary>バージョン情報ダイアログ</summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow(AboutBase about)
        {
            Title = "バージョン情報";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            var ok = new Button { Content = "OK", Width = 80, IsCancel = true, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock
            {
                Text = about.AppName + about.Copyright + about.LicenseType + about.LicenseStatus + about.CompanyName + about.UserName + about.ProductKey,
            });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.Option
{
    /// <summary>オプションダイアログの表示データ</summary>
    public partial class Option : SettingInfo
    {
    }

    /// <summary>オプションダイアログ (DataContext の Option を編集する)</summary>
    public partial class OptionWindow : DialogWindowBase
    {
        public OptionWindow() : base("オプション", CreateBody())
        {
        }

        private static UIElement CreateBody()
        {
            var check = new CheckBox { Content = "起動時に最新版を確認する" };
            check.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(SettingInfo.IsStartingUpdateCheck));
            return check;
        }

        protected override bool OnOk()
        {
            return true;
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.Import
{
    /// <summary>インポートダイアログ (物件ファイルを選んで読み込む)</summary>
    public partial class ImportWindow : DialogWindowBase
    {
        private readonly TextBox txtPath;

        public ImportWindow() : this(new TextBox { MinWidth = 360 })
        {
        }

        private ImportWindow(TextBox txtPath) : base("インポート", CreateBody(txtPath))
        {
            this.txtPath = txtPath;
        }

        private static UIElement CreateBody(TextBox txtPath)
        {
            var browse = new Button { Content = "参照...", Margin = new Thickness(4, 0, 0, 0) };
            browse.Click += (sender, e) =>
            {
                var ofd = new OpenFileDialog { Filter = Constant.AppTitle + "ファイル | *" + Constant.AppExtension };
                if (ofd.ShowDialog() == true) txtPath.Text = ofd.FileName;
            };
            var panel = new DockPanel();
            DockPanel.SetDock(browse, Dock.Right);
            panel.Children.Add(browse);
            panel.Children.Add(txtPath);
            return panel;
        }

        protected override bool OnOk()
        {
            return File.Exists(txtPath.Text) && BindManager.Get(BindManager.InstanceID).TryLoad(txtPath.Text);
        }
    }
}

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.DistrictData
{
    /// <summary>外気条件の表示データ</summary>
    public partial class OutdoorConditionBindData
    {
    }
}
