/*
 * Logging contract: a level check, a scope hook for struct states, and a log call with a
 * caller-supplied formatter.
 */
using System;

namespace AlriDex.Common.Logging.Microsoft.Extensions.Logging
{
    public interface ILogger
    {
        IDisposable BeginScope<TState>(TState state)
             where TState : struct;

        bool IsEnabled(LogLevel logLevel);

        void Log<TState>(LogLevel logLevel, int eventId, TState state, Exception exception, Func<TState, Exception, string> formatter);
    }

}
