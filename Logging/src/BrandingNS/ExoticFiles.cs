using System.IO;

namespace BrandingNS
{
    // Some file paths are too exotic to fit in ProductPathSymbolicName/ProductPaths.
    class ExoticFiles
    {
        /// <summary>
        /// Points to the folder above the install directory, not the install directory itself.
        /// </summary>
        public string GetProductOverrideIniFilePath()
        {
            return Path.Combine(new ExoticDirectories().GetInstallDir_Parent_Dir(), "bsimProductOverride.ini");
        }
    }
}
