/*
 * Builds the full log file path for the current process. The file name is a lower-cased,
 * 'cytalin'-prefixed form of the process name, and the directory is the first usable of the
 * caller's directory, the machine temp directory and the user temp path.
 */
using BrandingNS;

using System;

using Logging.Misc;
using System.IO;

namespace Logging.Backend
{
    class LogFilePathComputer
    {
        readonly string directoryWhereToLog_PreferredByCaller;

        public LogFilePathComputer(string directoryWhereToLog_PreferredByCaller)
        {
            this.directoryWhereToLog_PreferredByCaller = directoryWhereToLog_PreferredByCaller;
        }

        public string GetLogFilePath()
        {
            string processName = BrandingNS.CurrentProcessName_Cached.Get();

            // example: processName=setup
            // => logFileName=bsimsetup.log

            // example: processName=bsimwpfmatlabtool
            // => logFileName=bsimwpfmatlabtool.log

            string logFileName = string.Empty;
            // The prefix check is case-sensitive and runs before lower-casing: 'Setup' gives
            // 'cytalinsetup.log', while 'cytalintool' stays 'cytalintool.log'.
            if (processName.StartsWith("cytalin"))
            {
                logFileName = processName + ".log";
            }
            else
            {
                logFileName = "cytalin" + processName + ".log";
            }

            var directory = GetBestDirectory();
            return Path.Combine(directory, logFileName.ToLower());
        }

        /// <summary>
        /// The caller's directory is used only if it already exists; no directory is created here.
        /// </summary>
        string GetBestDirectory()
        {
            var dir = directoryWhereToLog_PreferredByCaller;
            if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
            {
                return dir;
            }

            dir = new WindirTempDirectory_Computer().GetWindirTempDirectoryPath();
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetTempPath();
            }
            return dir;
        }
    }
}
