// スタブ: Revit API (RevitAPIUI.dll) の RibbonItem, RibbonButton, ButtonData の共通メンバー (AcLoad アドインが使うもの) の代わり。
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    public abstract partial class RibbonItem
    {
        public string Name { get; internal set; }

        public string ItemText { get; set; }

        public string ToolTip { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        /// <summary>項目データからリボン項目を作ります (Revit 本体がパネルに項目を加えるときに行うこと)。</summary>
        internal static RibbonItem Create(RibbonItemData itemData)
        {
            RibbonItem item;
            if (itemData is PushButtonData push)
            {
                item = new PushButton { AssemblyName = push.AssemblyName, ClassName = push.ClassName, AvailabilityClassName = push.AvailabilityClassName };
            }
            else if (itemData is SplitButtonData)
            {
                item = new SplitButton();
            }
            else
            {
                item = new PulldownButton();
            }

            item.Name = itemData.Name;
            if (itemData is ButtonData button)
            {
                item.ItemText = button.Text;
                item.ToolTip = button.ToolTip;
                ((RibbonButton)item).LargeImage = button.LargeImage;
                ((RibbonButton)item).Image = button.Image;
            }

            return item;
        }
    }

    public partial class RibbonButton
    {
        public ImageSource Image { get; set; }
    }

    public abstract partial class ButtonData
    {
        public string ToolTip { get; set; }

        public ImageSource Image { get; set; }
    }
}
