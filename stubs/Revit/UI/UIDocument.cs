// スタブ: Revit API (RevitAPIUI.dll) の Autodesk.Revit.UI.UIDocument の代わり。
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        public Autodesk.Revit.UI.Selection.Selection Selection { get; } = new Autodesk.Revit.UI.Selection.Selection();

        /// <summary>要素をビューに表示します。表示するビューが無いため、引数を確かめるだけです。</summary>
        public void ShowElements(ElementId elementId)
        {
            if (elementId == null)
            {
                throw new ArgumentNullException(nameof(elementId));
            }
        }
    }
}
