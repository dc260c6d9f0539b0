using log4net;
using System;

namespace AlriDex.Common
{
    public partial class ExceptionManager
    {
        /// <summary>
        /// 処理を実行し、例外が発生した場合は現在の例外マネージャーに記録する(名前付き引数で呼び出す版)。
        /// </summary>
        /// <typeparam name="TKey">例外の対象の型(同じ並びの引数で呼ぶ場合は非ジェネリック版が優先される)</typeparam>
        /// <param name="logger">ロガー</param>
        /// <param name="logKeyName">callerName を指定した場合はグループ名、指定しない場合は現在のグループのコンテナ名</param>
        /// <param name="keyValue">例外の対象(キーの作成元)</param>
        /// <param name="action">実行する処理</param>
        /// <param name="func">キーの作成処理</param>
        /// <param name="callerName">コンテナ名(呼び出し元の処理名)</param>
        /// <returns>例外が発生しなかった場合 true</returns>
        public static bool Try<TKey>(ILog logger, string logKeyName, TKey keyValue, Action action, Func<object, object> func, string callerName = null)
        {
            if (callerName == null)
            {
                return Try(logger, CurrentGroupName, logKeyName, keyValue, action, func, CurrentExceptionManager);
            }

            return Try(logger, logKeyName, callerName, keyValue, action, func, CurrentExceptionManager);
        }
    }
}
