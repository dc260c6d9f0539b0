// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.ApplicationServices.ControlledApplication の代わり。
using System;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        public string VersionNumber { get; set; }

        public string VersionName { get; set; }

        public string VersionBuild { get; set; }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
    }
}
