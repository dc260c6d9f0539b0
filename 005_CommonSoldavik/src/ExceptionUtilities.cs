/*
 * Sends exceptions to logging through replaceable delegates. ProcessException uses
 * ProcessExceptionDefaultAction and DebugException uses DebugExceptionDefaultAction, each unless a
 * per-call customAction is given; both defaults write to the class logger. The static
 * IsProcessException switch turns both paths off unless a call passes isForce. The Try overloads
 * run a delegate, catch any exception, pass it to DebugException and report the outcome as a bool.
 */
using AlriDex.Common.Logging;
using AlriDex.Common.Logging.Microsoft.Extensions.Logging;
using System;
using System.Reflection;

namespace AlriDex.Common
{
    /// <summary>
    /// 例外ユーティリティ
    /// </summary>
    public static class ExceptionUtilities
    {
        /// <summary>
        /// Logger named after the declaring type, ExceptionUtilities; it is set when the class
        /// initializes, before any method here can run.
        /// </summary>
        private static ILogger logger = CustomLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);

        /// <summary>
        /// メッセージ付き例外処理の可否
        /// </summary>
        public static bool IsProcessException { get; set; } = true;

        /// <summary>
        /// メッセージを表示する場合の処理（デフォルト）
        /// </summary>
        public static Action<Exception, string> ProcessExceptionDefaultAction { get; set; }
                                                        = ProcessExceptionDefault;

        /// <summary>
        /// デバッグ用のExceptionの表示処理（デフォルト）
        /// </summary>
        public static Action<Exception, string> DebugExceptionDefaultAction { get; set; }
                                                        = DebugExceptionDefault;

        /// <summary>
        /// 例外処理のデフォルト処理
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="message"></param>
        public static void ProcessExceptionDefault(Exception ex
                                                     , string message = "申し訳ございません。予期せぬエラーが発生しました。")
        {
            // A null exception produces no log entry on this path; DebugExceptionDefault has no
            // such check.
            if (ex == null)
            {
                return;
            }

            logger.LogError(ex, message);
        }

        public static void DebugExceptionDefault(Exception ex
                                                , string message = "■■■Exception Informration■■■" + CommonParams.CRLF)
        {
            logger.LogError(ex, message);
        }

        /// <summary>
        /// メッセージを表示する例外処理
        /// </summary>
        /// <param name="ex"></param>        
        /// <param name="message"></param>
        /// <param name="isForce">強制的に出力するか。</param>
        public static void ProcessException(Exception ex
            , string message = "申し訳ございません。予期せぬエラーが発生しました。"
            , bool isForce = false
            , Action<Exception, string> customAction = null)
        {
            // Output is skipped only when the global switch is off and the caller did not force
            // it, so isForce true logs even when IsProcessException is false.
            if (IsProcessException == false
                 && isForce == false)
            {
                return;
            }

            // A per-call action takes precedence over the property; the property can be set to
            // null, and the check below then returns silently.
            var action = customAction ?? ProcessExceptionDefaultAction;

            if(action == null)
            {
                return;
            }

            action(ex, message);
        }

        /// <summary>
        /// デバッグ用のException表示処理
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="message"></param>
        /// <param name="isForce">強制的に出力するか。</param>
        public static void DebugException(this Exception ex
                                            , string message = "■■■Exception Information■■■" + CommonParams.CRLF
                                            , bool isForce = false
                                            , Action<Exception, string> customAction = null)
        {
            // The same IsProcessException switch governs debug output, so turning it off silences
            // both paths.
            if (IsProcessException == false
                 && isForce == false)
            {
                return;
            }

            var action = customAction ?? DebugExceptionDefaultAction;

            if (action == null)
            {
                return;
            }

            action(ex, message);
        }

        /// <summary>
        /// A null action runs nothing and counts as success, so this overload returns true.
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
                // Called with the default message and isForce false, so when IsProcessException is
                // off the exception is dropped silently; false is still returned.
                DebugException(ex);
                return false;
            }
        }

        public static bool Try(Func<bool> func)
        {
            // Unlike Try(Action), a null delegate is reported as failure.
            if(func == null)
            {
                return false;
            }

            try
            {
                // The delegate's own result is returned, so a false from func cannot be told apart
                // from a caught exception.
                return func();
            }
            catch (Exception ex)
            {
                DebugException(ex);
                return false;
            }
        }
    }
}
