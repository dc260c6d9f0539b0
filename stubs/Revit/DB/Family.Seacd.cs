// スタブ: Revit API (RevitAPI.dll) の Family.GetFamilySymbolIds, FamilySymbol.Activate, Definition.ParameterGroup,
// Reference.ElementId, FilteredElementCollector.OfCategory の代わり。
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        /// <summary>このファミリのタイプ (同じドキュメントでファミリが一致するもの) の ID を返します。</summary>
        public ISet<ElementId> GetFamilySymbolIds()
        {
            var ids = Document?.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id) ?? Enumerable.Empty<ElementId>();
            return new HashSet<ElementId>(ids);
        }
    }

    public partial class FamilySymbol
    {
        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsActive = true;
        }
    }

    public abstract partial class Definition
    {
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;
    }

    public partial class Reference
    {
        public Reference(ElementId elementId)
        {
            ElementId = elementId;
        }

        public ElementId ElementId { get; }
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
    }
}
