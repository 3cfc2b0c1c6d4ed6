/*
 * Turns ProductPathSymbolicName members into directory paths, file paths and bare names by parsing
 * each member's text. Three root members resolve directly; others split at an underscore, resolve
 * the prefix recursively through GetDirectoryPath and append folder or file parts. Names
 * containing DOT are files and the rest directories. Each method throws ArgumentException for the
 * wrong kind, and the path methods return an empty string when a prefix isn't a member.
 */
using System;
using System.IO;

namespace BrandingNS
{
    public class ProductPaths
    {
        public string GetDirectoryPath(ProductPathSymbolicName productPathSymbolicName)
        {
            // Stays empty for a name that is neither a root nor contains an underscore, for
            // example an undefined numeric value cast to the enum.
            string directoryPath = string.Empty;

            if (productPathSymbolicName == ProductPathSymbolicName.INSTALLDIR)
            {
                directoryPath = new InstallDirOrBinariesDir().GetInstallDirOrBinariesDir();
            }
            else if (productPathSymbolicName == ProductPathSymbolicName.INSTALLDIRINPROGRAMFILES)
            {
                directoryPath = new InstallDirOrBinariesDir().GetInstallDir_InProgramFiles();
            }
            else if (productPathSymbolicName == ProductPathSymbolicName.DATADIR)
            {
                string commonApplicationDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                directoryPath = Path.Combine(commonApplicationDataFolderPath, "QuadaVia", "BreachSim") + Path.DirectorySeparatorChar;
            }
            else if (productPathSymbolicName.ToString().Contains("_"))
            {
                string productPathSymbolicNameString = productPathSymbolicName.ToString();

                if (productPathSymbolicNameString.Contains("DOT")) // Only directories.
                {
                    throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a directory.", nameof(productPathSymbolicName));
                }

                // Only directories below this point

                int position = productPathSymbolicNameString.IndexOf("_", StringComparison.OrdinalIgnoreCase);
                // Splits at the first underscore, so DATADIR_General gives prefix DATADIR and
                // remainder General; a deeper name's remainder keeps its inner underscores for
                // UnderscoredPathToPath.
                string prefix = productPathSymbolicNameString.Substring(0, position);
                productPathSymbolicNameString = productPathSymbolicNameString.Substring(position + 1);

                if (Enum.TryParse(prefix, out ProductPathSymbolicName productPathPrefix))
                {
                    // Recursion ends at a root member, so the example yields <data dir>\General\
                    // with a trailing separator. If the prefix doesn't parse, the empty string is
                    // returned.
                    directoryPath = new UnderscoredPathToPath().ConvertUnderscoredPathToPath(GetDirectoryPath(productPathPrefix), productPathSymbolicNameString);
                }
            }

            return directoryPath;
        }

        public string GetFilePath(ProductPathSymbolicName productPathSymbolicName)
        {
            string filePath = string.Empty;

            string productPathSymbolicNameString = productPathSymbolicName.ToString();

            if (productPathSymbolicNameString.Contains("DOT") == false) // Only files.
            {
                throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a file.", nameof(productPathSymbolicName));
            }

            // Only files below this point

            int lastIndexOfSeparator = productPathSymbolicNameString.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);

            // Splits at the last underscore so the prefix can be a nested directory member:
            // DATADIR_General_domainControllerDOTtxt gives prefix DATADIR_General and file part
            // domainControllerDOTtxt.
            if (lastIndexOfSeparator >= 0)
            {
                string prefix = productPathSymbolicNameString.Substring(0, lastIndexOfSeparator);
                productPathSymbolicNameString = productPathSymbolicNameString.Substring(lastIndexOfSeparator + 1);

                // The prefix must itself be a member, and this TryParse overload is
                // case-sensitive; a prefix with no matching member leaves the result empty.
                if (Enum.TryParse(prefix, out ProductPathSymbolicName productPathPrefix))
                {
                    string directoryPath = GetDirectoryPath(productPathPrefix);
                    // Every DOT is replaced, so domainControllerDOTtxt becomes
                    // domainController.txt, joined to <data dir>\General\.
                    string fileName = productPathSymbolicNameString.Replace("DOT", ".");
                    filePath = Path.Combine(directoryPath, fileName);
                }
            }

            return filePath;
        }

        public string GetFileName(ProductPathSymbolicName productPathSymbolicName)
        {
            string fileName = string.Empty;

            string productPathSymbolicNameString = productPathSymbolicName.ToString();

            if (productPathSymbolicNameString.Contains("DOT") == false) // Only files.
            {
                throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a file.", nameof(productPathSymbolicName));
            }

            // Only files below this point

            int lastIndexOfSeparator = productPathSymbolicNameString.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);

            // Only the file part is converted, and unlike GetFilePath the prefix isn't checked
            // against the enum; DATADIR_kb4ucconfigDOTxml gives kb4ucconfig.xml.
            if (lastIndexOfSeparator >= 0)
            {
                productPathSymbolicNameString = productPathSymbolicNameString.Substring(lastIndexOfSeparator + 1);
                fileName = productPathSymbolicNameString.Replace("DOT", ".");
            }

            return fileName;
        }

        public string GetDirectoryName(ProductPathSymbolicName productPathSymbolicName)
        {
            string directoryName = string.Empty;

            string productPathSymbolicNameString = productPathSymbolicName.ToString();

            if (productPathSymbolicNameString.Contains("DOT")) // Only directories.
            {
                throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a directory.", nameof(productPathSymbolicName));
            }

            // Only directories below this point

            int lastIndexOfSeparator = productPathSymbolicNameString.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);

            // Named directories return their last segment directly, so DATADIR_General gives
            // General. A root resolves its path and takes the last folder, so the result for
            // INSTALLDIR depends on the host process.
            if (lastIndexOfSeparator >= 0)
            {
                directoryName = productPathSymbolicNameString.Substring(lastIndexOfSeparator + 1);
            }
            else
            {
                directoryName = Path.GetFileName(GetDirectoryPath(productPathSymbolicName).TrimEnd(Path.DirectorySeparatorChar));
            }

            return directoryName;
        }
    }
}
