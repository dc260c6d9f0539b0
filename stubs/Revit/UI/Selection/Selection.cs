// スタブ: Revit API (RevitAPIUI.dll) の Autodesk.Revit.UI.Selection (Selection, ObjectType, ISelectionFilter) の代わり。
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Nothing,
        Element,
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);

        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        private List<ElementId> elementIds = new List<ElementId>();

        public ICollection<ElementId> GetElementIds() => elementIds.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            this.elementIds = elementIds.ToList();
        }

        /// <summary>画面で要素を選ばせます。選ぶ利用者がいないため、操作の取り消しとして例外を投げます。</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter)
        {
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
        }
    }
}
