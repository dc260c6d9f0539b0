using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 共通メソッド：イベント
    /// </summary>
    public static class EventUtilities
    {
        /// <summary>
        /// イベントをサブスクライブ
        /// </summary>
        /// <param name="value">イベントを持つオブジェクト</param>
        /// <param name="definition">イベント定義</param>
        /// <returns>購読の解除用</returns>
        public static IDisposable AddEvent(object value, EventDefinition definition)
        {
            return EventUtility.AddEvent(value, definition);
        }
    }
}
