/*
 * Chooses the folder that counts as the install directory. It is the fixed Program Files location
 * when the current process is rundll32, powershell or the installer handler, and otherwise the
 * folder returned by DirectoryOfThisModule. ProductPaths resolves INSTALLDIR through this class.
 */
using System;
using System.IO;
using Logging.Shared;

namespace BrandingNS
{
    class InstallDirOrBinariesDir
    {
        public string GetInstallDirOrBinariesDir()
        {
            if (ShouldPreferInstallDir())
            {
                return GetInstallDir_InProgramFiles();
            }

            return GetBinariesDir();
        }

        public string GetInstallDir_InProgramFiles()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                "QuadaVia",
                "BreachSim") + Path.DirectorySeparatorChar;
        }

        public bool ShouldPreferInstallDir()
        {
            // ProcessName has no extension, so the handler's file name is compared without ".exe";
            // all three checks ignore case.
            return CurrentProcessName_Cached.Get().Equals("rundll32", StringComparison.OrdinalIgnoreCase)
                   || CurrentProcessName_Cached.Get().Equals("powershell", StringComparison.OrdinalIgnoreCase)
                   || CurrentProcessName_Cached.Get().Equals(Path.GetFileNameWithoutExtension(ProductFileName.InstallerHandlerExe), StringComparison.OrdinalIgnoreCase)
                   ;
        }

        public string GetBinariesDir()
        {
            return new DirectoryOfThisModule().GetDirectoryOfThisModule();
        }
    }
}
