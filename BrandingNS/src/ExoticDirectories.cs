/*
 * Derives folders next to the product's own paths: a vendor folder under common application data,
 * a .bak sibling of the data directory with no trailing separator, and the install directory's
 * parent.
 */
using System;
using System.IO;

namespace BrandingNS
{
    public class ExoticDirectories
    {
        public string GetDataDir_Parent_Dir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuadaVia") + Path.DirectorySeparatorChar;
        }

        public string GetDataDir_Backup_Dir()
        {
            const string postfix = ".bak";

            return new ProductPaths().GetDirectoryPath(ProductPathSymbolicName.DATADIR).TrimEnd(Path.DirectorySeparatorChar) + postfix;
        }

        public string GetInstallDir_Parent_Dir()
        {
            // Trimming first matters, because Directory.GetParent of "C:\A\B\" returns C:\A\B
            // itself rather than C:\A.
            return Directory.GetParent(DirectoryPathEndSeparator.TrimEnd(new ProductPaths().GetDirectoryPath(ProductPathSymbolicName.INSTALLDIR))).FullName + Path.DirectorySeparatorChar;
        }
    }
}
