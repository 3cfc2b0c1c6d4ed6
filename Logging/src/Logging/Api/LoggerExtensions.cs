/*
 * Gives ILogger one method per level, each forwarding to ILogger.Log with the level, the text, an
 * optional exception, and the caller's line, member and file. The compiler fills in those caller
 * values through the Caller attributes. Only the Error overloads carry an exception; the others
 * pass null.
 */
using System;
using System.Runtime.CompilerServices;

namespace Logging.Api
{
    /// <summary>
    /// The level calls that every caller uses; each hands the caller's line, member and file on
    /// to ILogger.Log.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// Callers should leave the trailing parameters out, since passing them replaces the
        /// compiler's caller values.
        /// </summary>
        public static void Debug(this ILogger logger, string text,
            [CallerLineNumber] int callerLineNumber = 0, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "")
        {
            logger.Log(LogLevel.Debug, text, null, callerLineNumber, callerMemberName, callerFilePath);
        }

        public static void Information(this ILogger logger, string text,
            [CallerLineNumber] int callerLineNumber = 0, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "")
        {
            logger.Log(LogLevel.Information, text, null, callerLineNumber, callerMemberName, callerFilePath);
        }

        public static void Warning(this ILogger logger, string text,
            [CallerLineNumber] int callerLineNumber = 0, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "")
        {
            logger.Log(LogLevel.Warning, text, null, callerLineNumber, callerMemberName, callerFilePath);
        }

        /// <summary>
        /// Error with text and an exception binds here, and Error with an exception alone binds to
        /// the next overload.
        /// </summary>
        public static void Error(this ILogger logger, string text, Exception exception = null,
            [CallerLineNumber] int callerLineNumber = 0, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "")
        {
            logger.Log(LogLevel.Error, text, exception, callerLineNumber, callerMemberName, callerFilePath);
        }

        public static void Error(this ILogger logger, Exception exception,
            [CallerLineNumber] int callerLineNumber = 0, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "")
        {
            // The text is the exception's own message, and a null exception gives a null text.
            logger.Log(LogLevel.Error, exception?.Message, exception, callerLineNumber, callerMemberName, callerFilePath);
        }
    }
}
