/*
 * Routes exceptions to replaceable handlers: ProcessException and DebugException pass an exception
 * and a message to an action that by default logs at error or debug level through log4net. The Try
 * helpers run code and report failures at debug level. IsProcessException switches off both routes
 * unless a call passes isForce.
 */
using log4net;
using log4net.Core;
using System;
using AlriDex.Common;

namespace AlriDex.Common
{
    /// <summary>
    /// 例外処理に関するメソッド群
    /// </summary>
    public static class ExceptionUtility
    {
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Exceptionを出力するか
        /// </summary>
        public static bool IsProcessException { get; set; } = true;
        /// <summary>
        /// Exceptionの際の処理
        /// </summary>
        public static Action<Exception, string> ProcessExceptionDefaultAction { get; set; } = ProcessExceptionDefault;
        /// <summary>
        /// Debugログの時にの処理
        /// </summary>
        public static Action<Exception, string> DebugExceptionDefaultAction { get; set; } = DebugExceptionDefault;
        /// <summary>
        /// Exceptionをエラーログに出力する
        /// </summary>
        /// <param name="ex"></param>
        public static void ProcessExceptionDefault(Exception ex, string message = "申し訳ございません。予期せぬエラーが発生しました。")
        {
            // Null exceptions are ignored here, whereas DebugExceptionDefault passes them on to
            // the logger.
            if (ex == null)
            {
                return;
            }
            logger.Error(message, ex);
        }
        /// <summary>
        /// Exceptionをデバッグログに出力する
        /// </summary>
        /// <param name="ex"></param>
        public static void DebugExceptionDefault(Exception ex, string message = "■■■Exception Information■■■\r\n")
        {
            logger.Debug(message, ex);
        }

        #region エクセプション処理関連
        /// <summary>
        /// エクセプション処理
        /// </summary>
        /// <param name="ex"></param>
        public static void ProcessException(Exception ex, string message = "申し訳ございません。予期せぬエラーが発生しました。", bool isForce = false, Action<Exception, string> customAction = null)
        {
            if (!IsProcessException && !isForce)
            {
                return;
            }
            // A customAction replaces the default for this call only; with no customAction and a
            // null default action, the call does nothing.
            var action = customAction ?? ProcessExceptionDefaultAction;
            action?.Invoke(ex, message);
        }
        /// <summary>
        /// Debug用エクセプション処理
        /// </summary>
        /// <param name="ex"></param>
        public static void DebugException(Exception ex, string message = "■■■Exception Information■■■\r\n", bool isForce = false, Action<Exception, string> customAction = null)
        {
            if (!IsProcessException && !isForce)
            {
                return;
            }
            var action = customAction ?? DebugExceptionDefaultAction;
            action?.Invoke(ex, message);
        }

        /// <summary>
        /// Exceptions from the action are logged at debug level and reported as false, and a null
        /// action counts as success.
        /// </summary>
        public static bool Try(Action action)
        {
            try
            {
                action?.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                DebugException(ex);
                return false;
            }
        }
        /// <summary>
        /// The result is the function's own value, so false can mean either a failure or a normal
        /// false return; a null function gives false.
        /// </summary>
        public static bool Try(Func<bool> func)
        {
            if (func == null)
            {
                return false;
            }

            try
            {
                return func.Invoke();
            }
            catch (Exception ex)
            {
                DebugException(ex);
                return false;
            }
        }
        #endregion
    }
}
