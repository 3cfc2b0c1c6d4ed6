/*
 * Logging contract and severity levels. Levels are compared by numeric order, with Debug lowest,
 * and the Caller* attributes supply the caller's line, member and file on calls made through
 * ILogger.
 */
using System;
using System.Runtime.CompilerServices;

namespace Logging.Api
{
    public enum LogLevel
    {
        Debug = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
    }

    public interface ILogger
    {
        void Log(LogLevel logLevel, string text, Exception exception = null,
                 [CallerLineNumber] int callerLineNumber = 0,
                 [CallerMemberName] string callerMemberName = "",
                 [CallerFilePath] string callerFilePath = "");
    }
}
