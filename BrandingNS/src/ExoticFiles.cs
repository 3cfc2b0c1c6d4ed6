/*
 * Builds the path of an override INI file kept in the install directory's parent folder, using the
 * parent path from ExoticDirectories.
 */
using System.IO;

namespace BrandingNS
{
    public class ExoticFiles
    {
        public string GetProductOverrideIniFilePath()
        {
            const string productOverrideIniFileOfPreviousGeneration = "bsimProductOverride.ini";
            return Path.Combine(new ExoticDirectories().GetInstallDir_Parent_Dir(), productOverrideIniFileOfPreviousGeneration);
        }
    }
}
