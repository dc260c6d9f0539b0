// スタブ: Revit API (RevitAPIUI.dll) の外部イベント (IExternalEventHandler, ExternalEvent, ExternalEventRequest) の代わり。
// Revit 本体がアイドル時にハンドラを呼ぶ仕組みは無いため、Raise は要求を受け付けたことを返すだけです。
using System;

namespace Autodesk.Revit.UI
{
    public enum ExternalEventRequest
    {
        Accepted,
        Pending,
        Denied,
        TimedOut,
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);

        string GetName();
    }

    public class ExternalEvent : IDisposable
    {
        private ExternalEvent(IExternalEventHandler handler)
        {
            Handler = handler;
        }

        internal IExternalEventHandler Handler { get; private set; }

        public bool IsPending { get; private set; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler ?? throw new ArgumentNullException(nameof(handler)));

        public ExternalEventRequest Raise()
        {
            if (Handler == null)
            {
                return ExternalEventRequest.Denied;
            }

            if (IsPending)
            {
                return ExternalEventRequest.Pending;
            }

            IsPending = true;
            return ExternalEventRequest.Accepted;
        }

        public void Dispose()
        {
            Handler = null;
            IsPending = false;
        }
    }
}
