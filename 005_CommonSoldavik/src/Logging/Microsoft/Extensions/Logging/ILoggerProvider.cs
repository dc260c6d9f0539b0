/*
 * Disposable factory contract that returns a logger for a given category name.
 */
using System;

namespace AlriDex.Common.Logging.Microsoft.Extensions.Logging
{
    public interface ILoggerProvider : IDisposable
    {
        /// <param name="categoryName">クラス名、メソッド名等</param>
        ILogger CreateLogger(string categoryName);
    }

}
