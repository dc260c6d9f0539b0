/*
 * Static entry point that hands out loggers: it holds one shared ILoggerProvider, by default a
 * console provider at Trace so every level is printed, and GetLogger asks whichever provider is
 * current for a logger of the given category.
 */
using AlriDex.Common.Logging.Microsoft.Extensions.Logging;

namespace AlriDex.Common.Logging
{
    /// <summary>CustomLogManager生成クラス</summary>
    public static class CustomLogManager
    {

        static ILoggerProvider _loggerProvider = new LoggerProvider(LogLevel.Trace);

        /// <summary>
        /// Replacing the provider affects only later GetLogger calls; loggers already handed out
        /// stay as the earlier provider made them.
        /// </summary>
        public static void SetLoggerProvider(ILoggerProvider loggerProvider)
        {
            _loggerProvider = loggerProvider;
        }
        /// <summary>
        /// ロガーを取得する
        /// </summary>
        /// <param name="categoryName">クラス名、メソッド名等
        ///   MethodBase m = MethodBase.GetCurrentMethod();
        ///   必要であれば、型情報　　↑のm.DeclaringType.Nameを入れましょう
        ///   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
        ///   </param>
        public static ILogger GetLogger(string categoryName)
        {
            return _loggerProvider.CreateLogger(categoryName);
        }
    }

}
