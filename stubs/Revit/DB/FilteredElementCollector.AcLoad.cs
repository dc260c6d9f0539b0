// スタブ: Revit API (RevitAPI.dll) の FilteredElementCollector.WhereElementIsNotElementType の代わり。
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector
    {
        /// <summary>型要素(ElementType)を除きます。</summary>
        public FilteredElementCollector WhereElementIsNotElementType()
        {
            elements = elements.Where(e => !(e is ElementType)).ToList();
            return this;
        }
    }
}
