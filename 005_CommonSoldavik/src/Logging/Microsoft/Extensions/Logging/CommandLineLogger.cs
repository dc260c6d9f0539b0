/*
 * Console logger for one category: it drops any message below its minimum level and writes the
 * rest as the category in square brackets followed by the caller's formatted text.
 */
using System;

namespace AlriDex.Common.Logging.Microsoft.Extensions.Logging
{
    /// <summary>
    /// CommandLineヘ向けにログを出力するためのクラスです。
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        //  ロガーの名前
        private string _categoryName;
        private LogLevel _minimumLogLevel;

        public ConsoleLogger(string categoryName, LogLevel minimumLogLevel)
        {
            _categoryName = categoryName;
            _minimumLogLevel = minimumLogLevel;
        }

        public IDisposable BeginScope<TState>(TState state)
         where TState : struct
        {
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Levels compare by enum order, Trace lowest and None highest; with minimum Warning,
            // Debug (1) is below Warning (3) and is skipped, while a minimum of None disables
            // every level up to Critical.
            if (logLevel < _minimumLogLevel)
            {
                return false;
            }
            return true;
        }

        public void Log<TState>(LogLevel logLevel, int eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }
            // ログを出力
            var result = "[" + _categoryName + "]" + formatter(state, exception);
            Console.WriteLine(result);
        }
    }

}
