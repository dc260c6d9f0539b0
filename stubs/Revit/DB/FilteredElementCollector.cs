// スタブ: Revit API (RevitAPI.dll) の要素の検索 (FilteredElementCollector, ElementFilter, ElementClassFilter,
// ElementCategoryFilter, LogicalAndFilter) の代わり。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document)
        {
            elements = document.Elements.ToList();
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            elements = elements.Where(filter.PassesFilter).ToList();
            return this;
        }

        public IList<Element> ToElements() => elements.ToList();

        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;

        public ElementClassFilter(Type type)
        {
            this.type = type;
        }

        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory category;

        public ElementCategoryFilter(BuiltInCategory category)
        {
            this.category = category;
        }

        public override bool PassesFilter(Element element) => element.Category?.Id?.IntegerValue == (int)category;
    }

    public class LogicalAndFilter : ElementFilter
    {
        private readonly ElementFilter filter1;

        private readonly ElementFilter filter2;

        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2)
        {
            this.filter1 = filter1;
            this.filter2 = filter2;
        }

        public override bool PassesFilter(Element element) => filter1.PassesFilter(element) && filter2.PassesFilter(element);
    }
}
