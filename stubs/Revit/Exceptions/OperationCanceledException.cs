// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.Exceptions.OperationCanceledException の代わり。
using System;

namespace Autodesk.Revit.Exceptions
{
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException(string message)
            : base(message)
        {
        }
    }
}
