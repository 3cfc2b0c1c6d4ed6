/*
 * Builds directory paths that the symbolic-name scheme of ProductPaths cannot express: the data
 * folder's parent, a backup sibling of it, and the install folder's parent.
 */
using System;
using System.IO;

namespace BrandingNS
{
    // Some directory paths are too exotic to fit in ProductPathSymbolicName/ProductPaths.
    class ExoticDirectories
    {
        public string GetDataDir_Parent_Dir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuadaVia") + Path.DirectorySeparatorChar;
        }

        public string GetDataDir_Backup_Dir()
        {
            // The data folder path ends in a separator, which is trimmed so ".bak" extends the
            // folder name: ".../X/" gives ".../X.bak", with no trailing separator.
            return new ProductPaths().GetDirectoryPath(ProductPathSymbolicName.DATADIR).TrimEnd(Path.DirectorySeparatorChar) + ".bak";
        }

        public string GetInstallDir_Parent_Dir()
        {
            // Trimming first matters, because Directory.GetParent on a path ending in a separator
            // returns that same folder instead of its parent.
            return Directory.GetParent(DirectoryPathEndSeparator.TrimEnd(new ProductPaths().GetDirectoryPath(ProductPathSymbolicName.INSTALLDIR))).FullName + Path.DirectorySeparatorChar;
        }
    }
}
