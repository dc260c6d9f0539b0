// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Events (DocumentOpenedEventArgs, DocumentChangedEventArgs,
// DocumentClosingEventArgs, ProgressChangedEventArgs) の代わり。
using System;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentOpenedEventArgs : EventArgs
    {
        public DocumentOpenedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class DocumentChangedEventArgs : EventArgs
    {
        public DocumentChangedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        public DocumentClosingEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        public bool Cancellable { get; set; } = true;

        public bool IsCancelled { get; private set; }

        public void Cancel()
        {
            if (!Cancellable)
            {
                throw new InvalidOperationException("The event is not cancellable.");
            }

            IsCancelled = true;
        }
    }

    public class ProgressChangedEventArgs : EventArgs
    {
        public string Caption { get; set; }

        public int Position { get; set; }

        public int UpperRange { get; set; }

        public bool Cancellable { get; set; }

        public bool IsCancelled { get; private set; }

        public void Cancel() => IsCancelled = true;
    }
}
