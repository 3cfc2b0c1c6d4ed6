/*
 * Turns members of ProductPathSymbolicName into absolute directory paths, file paths and bare
 * names by parsing each member's text. The text before the first underscore names a root
 * (INSTALLDIR or DATADIR), which is resolved directly. Each further underscore-separated part
 * becomes a nested folder, and "DOT" marks a file name and stands for a period. Directory lookups
 * recurse on the root and pass the remaining parts to UnderscoredPathToPath; file lookups split at
 * the last underscore and reuse the directory lookup for the prefix. A new path needs only a new
 * enum member spelled this way.
 */
using System;
using System.IO;
using Logging.Shared;

namespace BrandingNS
{
    // Usage:

    // var productPaths = new ProductPaths();
    // productPaths.GetDirectoryPath(ProductPathSymbolicName. DATADIR_Cache);
    // productPaths.GetDirectoryPath(ProductPathSymbolicName. INSTALLDIR_TestFiles);
    internal enum ProductPathSymbolicName
    {
        ///////////////////////////////////////////////////////////////////////////////////////
        // Folder Paths
        ///////////////////////////////////////////////////////////////////////////////////////
        INSTALLDIR, // This is also a file path prefix.
        DATADIR,    // This is also a file path prefix.
        INSTALLDIRINPROGRAMFILES,
        /// <summary>
        /// Each part after the root becomes a folder name exactly as written, so DATADIR_Cache
        /// resolves to the data folder plus "Cache" and a separator.
        /// </summary>
        DATADIR_Cache,
        DATADIR_DebugLogs,
        DATADIR_Dictionaries,
        DATADIR_General,
        DATADIR_Recurrences,
        DATADIR_Storage,

        ///////////////////////////////////////////////////////////////////////////////////////
        // File Paths
        // Note the DOT (NOT dot), which means a period.
        // Replace DOT with a dot to get to an actual valid file name.
        ///////////////////////////////////////////////////////////////////////////////////////
        DATADIR_kb4ucconfigDOTxml,
        /// <summary>
        /// File members split at their last underscore, so the file part cannot contain an
        /// underscore and the part before it must itself be a member; here that is
        /// DATADIR_Recurrences, giving .../Recurrences/scheduledScanRecurrencev1.json.
        /// </summary>
        DATADIR_Recurrences_scheduledScanRecurrencev1DOTjson,
        DATADIR_Recurrences_scheduledScanRecurrencev1DOTcron,
        DATADIR_scanResultDOTjson,
        DATADIR_proxyDOTtxt,
        DATADIR_apitokenDOTtxt,
        DATADIR_custompwdsDOTtxt,
        DATADIR_lastScanTimestampDOTtxt,
        DATADIR_scheduledScanDOTjson,
        DATADIR_licenseDOTtxt,
        DATADIR_General_domainControllerDOTtxt,
        /// <summary>
        /// This member has no DOT, so every method treats it as a directory: GetDirectoryPath gives
        /// the install folder plus "TestFiles" and a separator, and GetFilePath throws.
        /// </summary>
        INSTALLDIR_TestFiles,
        INSTALLDIR_dataDOTbin,
        INSTALLDIR_passwordiqDOTexe,
        INSTALLDIR_bsimtroubleshooterDOTexe,
        DATADIR_scanSummaryv1DOTjson,
        DATADIR_customaddomaincontrollerDOTtxt,
        DATADIR_customouDOTjson,
        DATADIR_ignorevulnerabilitiesDOTtxt,
        DATADIR_supportedprotocolsDOTjson,
        DATADIR_tokenDOTdat,
    }

    internal class ProductPaths // Data, cache, executables, random files with customer data or which are accessed by multiple process or programs with different integrity levels.
    {
        // Always get non-special folder paths via this method, instead of by having a symbolic name for each path separately.
        public string GetDirectoryPath(ProductPathSymbolicName productPathSymbolicName)
        {
            // Stays empty, and is returned empty, when the name is not a handled root and has no
            // underscore, or when its prefix is not a member.
            var directoryPath = string.Empty;

            if (productPathSymbolicName == ProductPathSymbolicName.INSTALLDIR)
            {
                var installDirOrBinariesDir = new InstallDirOrBinariesDir();
                directoryPath = installDirOrBinariesDir.GetInstallDirOrBinariesDir();
            }
            else if (productPathSymbolicName == ProductPathSymbolicName.INSTALLDIRINPROGRAMFILES)
            {
                var installDirOrBinariesDir = new InstallDirOrBinariesDir();
                directoryPath = installDirOrBinariesDir.GetInstallDir_InProgramFiles();
            }
            else if (productPathSymbolicName == ProductPathSymbolicName.DATADIR)
            {
                // A fixed two-level folder under the common application data folder, ending with a
                // separator.
                directoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                         "QuadaVia",
                         "BreachSim") + Path.DirectorySeparatorChar;
            }
            else if (productPathSymbolicName.ToString().Contains("_"))
            {
                var symbolicNameOfRemainderPath = productPathSymbolicName.ToString();
                // This check runs before the split; otherwise a file member would be resolved as
                // folders with "DOT" inside a folder name. The test is case-sensitive, so a folder
                // part must never contain the uppercase letters DOT.
                if (symbolicNameOfRemainderPath.Contains("DOT"))
                {
                    throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a directory.", nameof(productPathSymbolicName));
                }

                // Splits at the first underscore: for DATADIR_General, the root "DATADIR" is
                // resolved by a recursive call and "General" is appended as a folder.
                var underscoreIndex = symbolicNameOfRemainderPath.IndexOf("_", StringComparison.OrdinalIgnoreCase);
                var directoryOrFileSymbolicName = symbolicNameOfRemainderPath.Substring(0, underscoreIndex);
                symbolicNameOfRemainderPath = symbolicNameOfRemainderPath.Substring(underscoreIndex + 1);

                // Enum.TryParse is case-sensitive here; a prefix that is not a member leaves the
                // result empty instead of throwing.
                if (Enum.TryParse(directoryOrFileSymbolicName, out ProductPathSymbolicName parsedDirectoryOrFilePathSymbolicName))
                {
                    directoryPath = new UnderscoredPathToPath().ConvertUnderscoredPathToPath(
                                                                   GetDirectoryPath(parsedDirectoryOrFilePathSymbolicName),
                                                                   symbolicNameOfRemainderPath);
                }
            }

            return directoryPath;
        }

        // Always get file paths via this method, instead of by having a symbolic name for each path separately.
        public string GetFilePath(ProductPathSymbolicName productPathSymbolicName)
        {
            var filePath = string.Empty;

            var filePathSymbolicName = productPathSymbolicName.ToString();
            if (!filePathSymbolicName.Contains("DOT"))
            {
                throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a file.", nameof(productPathSymbolicName));
            }

            // The last underscore separates the directory member from the file name:
            // DATADIR_General_domainControllerDOTtxt gives directory member DATADIR_General and
            // file domainController.txt, joined by Path.Combine.
            var lastUnderscoreIndex = filePathSymbolicName.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);
            if (lastUnderscoreIndex >= 0)
            {
                var directorySymbolicName = filePathSymbolicName.Substring(0, lastUnderscoreIndex);
                filePathSymbolicName = filePathSymbolicName.Substring(lastUnderscoreIndex + 1);

                if (Enum.TryParse(directorySymbolicName, out ProductPathSymbolicName directoryPathSymbolicName))
                {
                    var directoryPath = GetDirectoryPath(directoryPathSymbolicName);
                    // Every DOT in the file part becomes a period, not only the one before the
                    // extension.
                    var replacedTextOfProductPathSymbolicName = filePathSymbolicName.Replace("DOT", ".");
                    filePath = Path.Combine(directoryPath, replacedTextOfProductPathSymbolicName);
                }
            }

            return filePath;
        }

        public string GetFileName(ProductPathSymbolicName productPathSymbolicName)
        {
            var fileName = string.Empty;

            var filePathSymbolicName = productPathSymbolicName.ToString();
            if (!filePathSymbolicName.Contains("DOT"))
            {
                throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a file.", nameof(productPathSymbolicName));
            }

            // Uses the same split as GetFilePath without resolving a directory, so
            // DATADIR_tokenDOTdat yields token.dat; a DOT member without an underscore would
            // return an empty string.
            var lastUnderscoreIndex = filePathSymbolicName.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);
            if (lastUnderscoreIndex >= 0)
            {
                filePathSymbolicName = filePathSymbolicName.Substring(lastUnderscoreIndex + 1);
                fileName = filePathSymbolicName.Replace("DOT", ".");
            }

            return fileName;
        }

        public string GetDirectoryName(ProductPathSymbolicName productPathSymbolicName)
        {
            var directoryName = string.Empty;

            var directoryPathSymbolicName = productPathSymbolicName.ToString();
            if (directoryPathSymbolicName.Contains("DOT"))
            {
                throw new ArgumentException("ProductPathSymbolicName contains symbolic names for both directories and files. This method expects the symbolic name of a directory.", nameof(productPathSymbolicName));
            }

            // Underscored members return their last part as written, so DATADIR_DebugLogs gives
            // DebugLogs. Roots have no underscore, so their full path is resolved instead and its
            // last folder name is taken after the trailing separator is removed.
            var lastUnderscoreIndex = directoryPathSymbolicName.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);
            if (lastUnderscoreIndex >= 0)
            {
                directoryName = directoryPathSymbolicName.Substring(lastUnderscoreIndex + 1);
            }
            else
            {
                directoryName = Path.GetFileName(GetDirectoryPath(productPathSymbolicName).TrimEnd(Path.DirectorySeparatorChar));
            }

            return directoryName;
        }
    }
}
