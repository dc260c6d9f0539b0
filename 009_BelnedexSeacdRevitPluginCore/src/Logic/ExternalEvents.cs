/*
 * Holds four Revit ExternalEvent objects with their handlers: open SEACD, close SEACD, transfer to
 * Revit and transfer to Seacd. ExternalEvent lets code outside Revit's API context ask Revit to
 * run a handler later. The handlers are built when the type initializes, but the events exist only
 * after Register has run. So Raise on any event is valid only after Register, and Dispose releases
 * the events when Revit shuts down.
 */
using Autodesk.Revit.UI;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public static class ExternalEvents
    {
        /// <summary>
        /// SEACDを開く
        /// </summary>
        public static ExternalEvent OpenSeacdEvent { get; private set; }
        /// <summary>
        /// SEACDを開く処理を起動できるイベントハンドラ。
        /// </summary>
        public static OpenSeacdExternalEvent OpenSeacdEventHandler { get; private set; } = new OpenSeacdExternalEvent();

        /// <summary>
        /// SEACDを閉じる
        /// </summary>
        public static ExternalEvent CloseSeacdEvent { get; private set; }
        /// <summary>
        /// SEACDを閉じる処理を起動できるイベントハンドラ。
        /// </summary>
        public static CloseSeacdExternalEvent  CloseSeacdEventHandler { get; private set; } = new CloseSeacdExternalEvent();


        /// <summary>
        /// Revitへ転送。
        /// </summary>
        public static ExternalEvent ToRevitEvent { get; private set; }
        /// <summary>
        /// Revitへ転送するイベントハンドラ
        /// </summary>
        public static ToRevitExternalEvent ToRevitEventHandler { get; private set; } = new ToRevitExternalEvent();

        /// <summary>
        /// Seacdへ転送。
        /// </summary>
        public static ExternalEvent ToSeacdEvent { get; private set; }
        /// <summary>
        /// Seacdへ転送するイベントハンドラ
        /// </summary>
        public static ToSeacdExternalEvent ToSeacdEventHandler { get; private set; } = new ToSeacdExternalEvent();

        /// <summary>
        /// 登録。
        /// </summary>
        public static void Register()
        {
            // The four Create calls run inside ExceptionUtilities.Try. If one of them throws, the
            // later ones in the lambda are not reached and those event properties stay unset.
            ExceptionUtilities.Try(() =>
            {
                OpenSeacdEvent = ExternalEvent.Create(OpenSeacdEventHandler);
                CloseSeacdEvent = ExternalEvent.Create(CloseSeacdEventHandler);
                ToRevitEvent = ExternalEvent.Create(ToRevitEventHandler);
                ToSeacdEvent = ExternalEvent.Create(ToSeacdEventHandler);
            });
        }

        /// <summary>
        /// Revit終了時に呼ばれる解放処理。
        /// </summary>
        public static void Dispose()
        {
            // Each event is disposed once, in the order it was created. This relies on Register
            // having set every property.
            ExceptionUtilities.Try(() => {
                OpenSeacdEvent.Dispose();
                CloseSeacdEvent.Dispose();
                ToRevitEvent.Dispose();
                ToSeacdEvent.Dispose();
            });
        }
    }

}
