// スタブ: Revit API (RevitAPIUI.dll) のリボン パネルとボタン (RibbonPanel, PushButtonData, SplitButtonData, PushButton,
// PulldownButton, SplitButton) の代わり。加えられた項目をそのまま保持します。
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Title { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            var item = RibbonItem.Create(itemData);
            items.Add(item);
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
        {
            return new[] { item1, item2 }.Select(AddItem).ToList();
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
        {
            return new[] { item1, item2, item3 }.Select(AddItem).ToList();
        }

        public void AddSeparator()
        {
        }

        public IList<RibbonItem> GetItems() => items.ToList();
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
            : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public string AvailabilityClassName { get; set; }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text)
            : base(name, text)
        {
        }
    }

    public class PushButton : RibbonButton
    {
        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        private readonly List<PushButton> buttons = new List<PushButton>();

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            var button = (PushButton)Create(buttonData);
            buttons.Add(button);
            return button;
        }

        public void AddSeparator()
        {
        }

        public IList<PushButton> GetItems() => buttons.ToList();
    }

    public class SplitButton : PulldownButton
    {
        public bool IsSynchronizedWithCurrentItem { get; set; } = true;

        public PushButton CurrentButton { get; set; }
    }
}
