/*
 * Finds a machine-wide temp directory by trying, in order, the machine-level TMP variable, the
 * machine-level TEMP variable and the Windows folder's TEMP subdirectory, and keeps the first that
 * exists. An empty result means none qualified, and LogFilePathComputer then uses the user temp
 * path.
 */
using System;
using System.IO;

namespace Logging.Backend
{
    public class WindirTempDirectory_Computer
    {
        public string GetWindirTempDirectoryPath()
        {
            string directoryPath = string.Empty;

            // The Machine target reads the system-wide value, not this process's environment
            // block.
            var val = Environment.GetEnvironmentVariable("TMP", EnvironmentVariableTarget.Machine);
            if (!string.IsNullOrEmpty(val) && Directory.Exists(val))
            {
                directoryPath = val;
            }

            if (string.IsNullOrEmpty(directoryPath))
            {
                val = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
                if (!string.IsNullOrEmpty(val) && Directory.Exists(val))
                {
                    directoryPath = val;
                }
            }

            if (string.IsNullOrEmpty(directoryPath))
            {
                val = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"TEMP");
                if (!string.IsNullOrEmpty(val) && Directory.Exists(val))
                {
                    directoryPath = val;
                }
            }

            return directoryPath;
        }
    }
}
