/*
 * Shorthand methods that call ILogger.Append with a fixed level, with or without an exception.
 */
using System;

namespace Seldavio.Toolbox.Logging
{
    public static class LoggerExtensions
    {
        public static void Fatal(this ILogger logger, string msg, Exception ex)
            => logger.Append(LogLevel.Fatal, msg, ex);
        /// <summary>
        /// Passes an empty message, which Logger keeps as empty rather than replacing it with the
        /// exception message. FileLogTarget then writes "(no message)", and the exception text
        /// still appears in the body.
        /// </summary>
        public static void Error(this ILogger logger, Exception ex)
            => logger.Append(LogLevel.Error, string.Empty, ex);
        public static void Error(this ILogger logger, string msg, Exception ex)
            => logger.Append(LogLevel.Error, msg, ex);
        public static void Warning(this ILogger logger, string msg, Exception ex)
            => logger.Append(LogLevel.Warning, msg, ex);
        /// <summary>
        /// Without an exception, Logger gives an empty body, which FileLogTarget writes as "(no
        /// body)".
        /// </summary>
        public static void Warning(this ILogger logger, string msg)
            => logger.Append(LogLevel.Warning, msg, null);
        public static void Error(this ILogger logger, string msg)
            => logger.Append(LogLevel.Error, msg, null);
        public static void Info(this ILogger logger, string msg)
            => logger.Append(LogLevel.Info, msg, null);
        public static void Debug(this ILogger logger, string msg)
            => logger.Append(LogLevel.Debug, msg, null);
        public static void Trace(this ILogger logger, string msg)
            => logger.Append(LogLevel.Trace, msg, null);
    }
}
