// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Mechanical.Space と SpaceFilter の代わり。
namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space : SpatialElement
    {
        public Level UpperLimit { get; set; }

        public double BaseOffset { get; set; }

        public double LimitOffset { get; set; }

        public double Volume { get; set; }
    }

    public class SpaceFilter : ElementFilter
    {
        public override bool PassesFilter(Element element) => element is Space;
    }
}
