/*
 * Formats each entry with LogLineFormatter.DefaultFormat, writes it to standard error and keeps
 * the latest formatted line for GetLastLogLine; every level is written.
 */
using System;
using Logging.Api;

namespace Logging.Backend
{
    internal class StderrLogger : ILogger
    {
        private string logLine;

        public void Log(LogLevel logLevel, string text, Exception exception = null,
            int callerLineNumber = 0, string callerMemberName = "", string callerFilePath = "")
        {
            var logLine = LogLineFormatter.DefaultFormat(logLevel, text, exception, callerLineNumber, callerMemberName, callerFilePath);
            this.logLine = logLine;

            Console.Error.WriteLine(logLine);
        }

        internal string GetLastLogLine()
        {
            return logLine;
        }

    }
}
