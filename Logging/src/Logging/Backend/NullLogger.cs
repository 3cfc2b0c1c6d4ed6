/*
 * An ILogger whose Log ignores every argument and writes nothing.
 */
using System;
using Logging.Api;

namespace Logging.Backend
{
    public class NullLogger : ILogger
    {
        public void Log(LogLevel logLevel, string text, Exception exception = null,
            int callerLineNumber = 0, string callerMemberName = "", string callerFilePath = "")
        {
        }
    }
}
