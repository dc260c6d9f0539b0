/*
 * Provider that gives each category a new ConsoleLogger carrying the level threshold set at
 * construction; it caches nothing and Dispose releases nothing.
 */
namespace AlriDex.Common.Logging.Microsoft.Extensions.Logging
{
    public class LoggerProvider : ILoggerProvider
    {
        private LogLevel _minimumLogLevel;

        public LoggerProvider(LogLevel minimumLogLevel)
        {
            _minimumLogLevel = minimumLogLevel;
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new ConsoleLogger(categoryName, _minimumLogLevel);
        }

        public void Dispose()
        {
        }
    }

}
