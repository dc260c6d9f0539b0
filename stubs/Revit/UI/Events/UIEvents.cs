// スタブ: Revit API (RevitAPIUI.dll) の Autodesk.Revit.UI.Events (ApplicationClosingEventArgs, ViewActivatedEventArgs) の代わり。
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public class ApplicationClosingEventArgs : EventArgs
    {
    }

    public class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }
}
