// スタブ: Revit API (RevitAPIUI.dll) のリボン項目 (RibbonItem, RibbonButton, RibbonItemData, ButtonData, PulldownButtonData) の代わり。
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    public abstract partial class RibbonItem
    {
    }

    public partial class RibbonButton : RibbonItem
    {
        public ImageSource LargeImage { get; set; }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract partial class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text)
            : base(name)
        {
            Text = text;
        }

        public string Text { get; set; }

        public ImageSource LargeImage { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text)
            : base(name, text)
        {
        }
    }
}
