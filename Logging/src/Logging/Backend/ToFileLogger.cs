/*
 * Writes formatted log lines to a size-rotated file through SafeTextFileAppenderWithRotation,
 * using a minimum level fixed once in the constructor. With a Debug minimum every line is written
 * at once. With a higher minimum, lower-level lines are kept in a per-instance queue of at most
 * the newest 100 and are written only when a Warning or Error arrives. Buffering and writing at a
 * higher minimum happen under one static lock shared by all instances.
 */
using System;
using System.Collections.Generic;
using Logging.Api;
using Logging.Misc;
using Logging.Settings;

namespace Logging.Backend
{
    public class ToFileLogger : ILogger
    {
        private readonly string filePath;
        private readonly SafeTextFileAppenderWithRotation safeTextFileAppenderWithRotation;
        private readonly Queue<string> notWrittenLogLines = new Queue<string>();
        private readonly LogLevel minimumAllowedLoggingLevel;
        private static readonly object ThreadSafeLock = new object();
        private string logLine;

        public ToFileLogger(string filePath)
        {
            this.filePath = filePath;

            // 5 * 1024 * 1024 = 5,242,880 bytes, the size passed to the rotating appender.
            const int maxFileSizeBytes = 5 * 1024 * 1024;
            safeTextFileAppenderWithRotation = new SafeTextFileAppenderWithRotation(this.filePath, maxFileSizeBytes, true);

            // Everything is logged for files outside the common application data folder (a
            // case-sensitive substring test on the path) and when GetIsInstallerPublicRelease
            // returns false; only otherwise is the level read from LoggerSettingsStore.
            if (!filePath.Contains(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)))
            {
                minimumAllowedLoggingLevel = LogLevel.Debug; // Just always log, no limiting at all.
                return;
            }
            if (!new ProductDebug().GetIsInstallerPublicRelease())
            {
                minimumAllowedLoggingLevel = LogLevel.Debug; // Just always log, no limiting at all.
                return;
            }

            var loggerSettingsStore = new LoggerSettingsStore();
            var loggerSettings = loggerSettingsStore.Load();
            minimumAllowedLoggingLevel = loggerSettings.Level;
        }

        public void Log(LogLevel logLevel, string text, Exception exception = null,
            int callerLineNumber = 0, string callerMemberName = "", string callerFilePath = "")
        {
            var logLine = LogLineFormatter.DefaultFormat(logLevel, text, exception, callerLineNumber, callerMemberName, callerFilePath);
            this.logLine = logLine;

            // With a Debug minimum no line is ever buffered, so the write skips the lock.
            if (minimumAllowedLoggingLevel == LogLevel.Debug) // Just log without any buffering.
            {
                WriteOneLogLine(logLine);
                return;
            }

            lock (ThreadSafeLock)
            {
                // Below the minimum, for example Information when the minimum is Warning, the line
                // is only queued.
                if (logLevel < minimumAllowedLoggingLevel)
                {
                    AddToNotWrittenLogLines(logLine);
                    return;
                }

                WriteOneLogLine(logLine);
                // Buffered lines are written after the line that triggered the flush, so in the
                // file they follow it rather than precede it.
                if (logLevel >= LogLevel.Warning) // Flush the skipped lines for Warning and Error log levels
                {
                    WriteSkippedLogLines();
                }
            }
        }

        private void AddToNotWrittenLogLines(string logLine)
        {
            notWrittenLogLines.Enqueue(logLine);
            RotateNotWrittenLogLines();
        }

        private const int MaxLinesCount = 100;

        private void RotateNotWrittenLogLines()
        {
            // Drops the oldest lines first; with 101 queued, the first one is removed.
            while (notWrittenLogLines.Count > MaxLinesCount)
            {
                notWrittenLogLines.Dequeue();
            }
        }

        private void WriteSkippedLogLines()
        {
            if (notWrittenLogLines.Count == 0)
            {
                return;
            }

            // Joins the lines with line breaks into one string so the appender is called only
            // once; WriteOneLogLine adds the final line break.
            var allLinesAsOne = new System.Text.StringBuilder();
            var isFirstIteration = true;
            foreach (string notWrittenLogLine in notWrittenLogLines)
            {
                if (!isFirstIteration)
                {
                    allLinesAsOne.Append(Environment.NewLine);
                }
                allLinesAsOne.Append(notWrittenLogLine);
                isFirstIteration = false;
            }

            WriteOneLogLine(allLinesAsOne.ToString());
            notWrittenLogLines.Clear();
        }

        private void WriteOneLogLine(string logLine)
        {
            safeTextFileAppenderWithRotation.AppendAllText(logLine + Environment.NewLine);
        }

        internal string GetLastLogLine()
        {
            return logLine;
        }

    }
}
