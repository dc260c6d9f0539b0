// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.ApplicationServices.Application の ProgressChanged イベントの代わり。
using System;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    }
}
