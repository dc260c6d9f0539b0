/*
 * Level-named shortcuts over ILogger.Log: each fills its message template with its arguments, then
 * passes the text as state with event id 0 and a shared formatter that appends the exception text,
 * if any, on its own line.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace AlriDex.Common.Logging.Microsoft.Extensions.Logging
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// Built once and shared by every shortcut, with the object and Exception signature that
        /// Log&lt;object&gt; expects.
        /// </summary>
        private static readonly Func<object, Exception, string> _messageFormatter = (state, exception) =>
        {
            return MessageFormatter(state, exception);
        };

        private static string MessageFormatter(object state, Exception error)
        {
            var sb = new System.Text.StringBuilder();
            var msg = state?.ToString() ?? string.Empty;
            // Both the message and the exception end with a newline, and ConsoleLogger adds
            // another through WriteLine, so each console entry ends in a blank line.
            sb.AppendLine(msg);
            if (error != null)
            {
                sb.AppendLine(error.ToString());
            }
            return sb.ToString();
        }

        private static string FormatMessage(string message, object[] args)
        {
            // With no arguments the template is returned untouched, so literal braces in a plain
            // message never reach string.Format.
            if (message == null || args == null || args.Length == 0) return message;
            try
            {
                return string.Format(message, args);
            }
            catch (FormatException)
            {
                // Fallback for templates string.Format rejects, such as named holes: each brace
                // group is filled in order from args and extra groups stay as written; "{0} {1}"
                // with the single argument a throws on index 1 and becomes "a {1}".
                int i = 0;
                return Regex.Replace(message, @"\{[^{}]+\}", m => i < args.Length ? Convert.ToString(args[i++]) : m.Value);
            }
        }

        public static void LogDebug(this ILogger logger, string message, params object[] args)
        {
            logger.Log<object>(LogLevel.Debug, 0, FormatMessage(message, args), null, _messageFormatter);
        }
        public static void LogInformation(this ILogger logger, string message, params object[] args)
        {
            logger.Log<object>(LogLevel.Information, 0, FormatMessage(message, args), null, _messageFormatter);
        }
        public static void LogWarning(this ILogger logger, string message, params object[] args)
        {
            logger.Log<object>(LogLevel.Warning, 0, FormatMessage(message, args), null, _messageFormatter);
        }
        public static void LogWarning(this ILogger logger, Exception exception, string message, params object[] args)
        {
            logger.Log<object>(LogLevel.Warning, 0, FormatMessage(message, args), exception, _messageFormatter);
        }
        public static void LogError(this ILogger logger, Exception exception, string message, params object[] args)
        {
            logger.Log<object>(LogLevel.Error, 0, FormatMessage(message, args), exception, _messageFormatter);
        }
        public static void LogCritical(this ILogger logger, Exception exception, string message, params object[] args)
        {
            logger.Log<object>(LogLevel.Critical, 0, FormatMessage(message, args), exception, _messageFormatter);
        }

    }

}
