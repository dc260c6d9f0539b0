// スタブ: Revit API (RevitAPIUI.dll) の UIDocument.Document の代わり。
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }
}
