/*
 * Resolves the install directory. When the host process is rundll32, powershell or the installer
 * handler, it returns the fixed Program Files location; otherwise it returns the folder of the
 * loaded module. The process name is fetched once and cached in a static field shared by all
 * callers.
 */
using System;
using Logging.Shared;
using System.IO;
using System.Diagnostics;

namespace BrandingNS
{
    internal class InstallDirOrBinariesDir
    {
        public string GetInstallDirOrBinariesDir()
        {
            if (ShouldPreferInstallDir())
            {
                return GetInstallDir_InProgramFiles();
            }
            else
            {
                return GetBinariesDir();
            }
        }

        public string GetInstallDir_InProgramFiles()
        {
            string programFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // SpecialFolder.ProgramFiles follows process bitness, so a 32-bit process on 64-bit
            // Windows gets the x86 folder.
            return Path.Combine(programFilesDir, "QuadaVia", "BreachSim") + Path.DirectorySeparatorChar;
        }

        public bool ShouldPreferInstallDir()
        {
            // ProcessName omits the extension, hence the comparison with InstallerHandler rather
            // than InstallerHandler.exe; all three checks ignore case.
            return (CurrentProcessName_Cached.Get().Equals("rundll32", StringComparison.OrdinalIgnoreCase))
                || (CurrentProcessName_Cached.Get().Equals("powershell", StringComparison.OrdinalIgnoreCase))
                || CurrentProcessName_Cached.Get().Equals(Path.GetFileNameWithoutExtension(ProductFileName.InstallerHandlerExe), StringComparison.OrdinalIgnoreCase);
        }

        public string GetBinariesDir()
        {
            return new DirectoryOfThisModule().GetDirectoryOfThisModule();
        }
    }

    internal class CurrentProcessName_Cached
    {
        private static string currentProcessName;

        internal static string Get()
        {
            if (currentProcessName == null)
            {
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    currentProcessName = currentProcess.ProcessName;
                }
            }

            return currentProcessName;
        }
    }
}
