/*
 * Subscribes handlers to events named by string, building a Reactive Extensions pipeline for each
 * EventDefinition: an optional condition filter, optional throttling, then delivery on the
 * caller's synchronization context. AddEvent does the wiring and stores the subscription on the
 * definition. The two extension methods pick the definitions that apply to an object by its
 * runtime type. Disposing the returned IDisposable detaches the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Converter = System.Func<System.Object, System.Object, System.Object>;
using log4net;
using System.Threading;
using System.Reactive;
using AlriDex.Common;

namespace AlriDex.Common
{
    public static class EventUtility
    {
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// イベントをサブスクライブ
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        public static IDisposable AddEvent(object value, EventDefinition definition)
        {
            try
            {
                if (definition == null)
                {
                    return null;
                }
                // FromEventPattern looks up the event by name through reflection; an unknown name
                // throws, and the catch turns that into a null return.
                var observedEvent = Observable.FromEventPattern(value, definition.EventName);
                if (definition.ExecuteCondition != null)
                {
                    observedEvent = observedEvent.Where(ep => definition.ExecuteCondition(ep.Sender, ep.EventArgs));
                }
                if (definition.ThrottleDueMilliseconds != null)
                {
                    // Throttle forwards an event only after the given milliseconds pass with no
                    // newer one, so from a quick burst only the last event reaches the action.
                    observedEvent = observedEvent.Throttle(TimeSpan.FromMilliseconds(definition.ThrottleDueMilliseconds.Value));
                }
                // SynchronizationContext.Current is read on the thread calling AddEvent, and when
                // it is present, actions are marshalled back to it rather than running on the
                // thread the throttle emits on.
                if (SynchronizationContext.Current != null)
                {
                    observedEvent = observedEvent.ObserveOn(SynchronizationContext.Current);
                }
                // Only the latest subscription is kept, so reusing one definition for several
                // objects overwrites SubscribeResult each time.
                definition.SubscribeResult = observedEvent.Subscribe(ep =>
                {
                    logger.DebugFormat("sender:{0,-20} EventName:{1,-20} ExecuteAction:{2,-20} Due(ms):{3,-4}", ep.Sender, definition.EventName, definition.ExecuteAction?.Method.Name, definition.ThrottleDueMilliseconds);
                    definition.ExecuteAction?.Invoke(ep.Sender, ep.EventArgs);
                });
                return definition.SubscribeResult;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex, "■■■Exception Information■■■\r\n");
                return null;
            }
        }

        public static IDisposable AddFirstAssignableEvent(this object value, List<EventDefinition> definitions, List<Type> ignoreTypes = null)
        {
            if (value == null || definitions == null)
            {
                return null;
            }
            // IsAssignableFrom means an object whose type derives from, or implements, an ignored
            // type is skipped as well.
            if (ignoreTypes != null && ignoreTypes.Exists(t => t.IsAssignableFrom(value.GetType())))
            {
                return null;
            }
            // Only the first matching definition in list order is wired; when none matches,
            // AddEvent receives null and returns null.
            var wat = definitions.Where(en => en.TargetType.IsAssignableFrom(value.GetType())).FirstOrDefault();
            return AddEvent(value, wat);
        }

        public static IList<IDisposable> AddAllAssignableEvent(this object value, IList<EventDefinition> definitions)
        {
            // Every matching definition is wired, and the list has one entry per match, which is
            // null where the wiring failed.
            return definitions.Where(en => en.GetType() == value.GetType() || en.TargetType.IsAssignableFrom(value.GetType()))
                .Select(watchEvent => AddEvent(value, watchEvent)).ToList();
        }
    }

    public class EventDefinition
    {
        public EventDefinition() { }
        public Type TargetType { get; set; }
        public string EventName { get; set; }
        public int? ThrottleDueMilliseconds { get; set; }
        public Action<object, Object> ExecuteAction { get; set; }
        /// <summary>
        /// null続行、true続行、false中止。使わないときはnullのまま。
        /// </summary>
        public Func<object, Object, bool> ExecuteCondition { get; set; }
        public IDisposable SubscribeResult { get; set; }
    }
}
