/*
 * Turns one log call into a single comma-separated line, and caches process facts that stay fixed
 * for the whole run. The process id and name are fetched from the OS once, disposing the Process
 * handle right away, and then reused on every line.
 */
using System;
using System.Threading;

using Common.String;
using Logging.Api;

namespace Logging
{
    internal class LogLineFormatter
    {
        private static readonly LogCellFormat LogCellFormat = new LogCellFormat();

        internal static string DefaultFormat(LogLevel logLevel, string text, Exception exception, int callerLineNumber, string callerMemberName, string callerFilePath)
        {
            // Fields in order: UTC time, level, PID, process name, managed thread id, the tail of
            // the caller's file path (40 characters requested), line, member, then the message and
            // exception text, each passed through LogCellFormat; a missing exception is passed as
            // null.
            return string.Format("{0:yyyy/MM/dd HH:mm:ss.fffZ}, {1}, {2}, {3}, {4}, {5}:{6}, {7} - {8}, {9}",
                DateTime.UtcNow,
                logLevel,
                CurrentProcessId_Cached.Get(),
                CurrentProcessName_Cached.Get(),
                Thread.CurrentThread.ManagedThreadId,
                new ExtractorFromString().GetEnd_Nothrow(callerFilePath, 40),
                callerLineNumber,
                callerMemberName,
                LogCellFormat.Format(text),
                LogCellFormat.Format(exception != null ? exception.ToString() : null)
            );
        }
    }

    internal static class CurrentProcessId_Cached
    {
        /// <summary>
        /// Filled lazily without a lock; concurrent first calls may each query the process, but
        /// they store the same id.
        /// </summary>
        private static int? currentProcessId = null;

        internal static int Get()
        {
            if (currentProcessId == null)
            {
                using (System.Diagnostics.Process pr = System.Diagnostics.Process.GetCurrentProcess())
                {
                    currentProcessId = pr.Id;
                }
            }
            return currentProcessId.Value;
        }
    }

    internal static class CurrentProcessName_Cached
    {
        private static string currentProcessName = null;

        internal static string Get()
        {
            if (currentProcessName == null)
            {
                using (System.Diagnostics.Process pr = System.Diagnostics.Process.GetCurrentProcess())
                {
                    currentProcessName = pr.ProcessName;
                }
            }
            return currentProcessName;
        }
    }
}
