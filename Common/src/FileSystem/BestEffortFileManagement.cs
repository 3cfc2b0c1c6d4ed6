/*
 * Wraps file deletion and copying so that each failure is logged and turned into false instead of
 * an exception. TryDeleteDirectoryRecursive first refuses dangerous targets, then retries while
 * deletion keeps failing. TryCopyFilesInDirectoryRecursive copies file by file through
 * TryCopyFile, so one failed file makes the result false while the other files are still copied.
 */
using BrandingNS;
using Logging.Api;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Common.FileSystem
{
    /// <summary>
    /// Each call does what it can: a failure is logged and reported as false, never thrown.
    /// </summary>
    public class BestEffortFileManagement
    {
        public bool TryDeleteFile(string filePath)
        {
            try
            {
                // A missing file counts as success, so deleting the same file twice returns true
                // both times.
                if (File.Exists(filePath))
                    File.Delete(filePath);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Could not delete file '" + filePath + "'.", ex);
                return false;
            }
        }

        /// <summary>
        /// Refuses an empty path, a root and the system's special folders; tries up to
        /// countOfTries times, a second apart, while files are still in use.
        /// </summary>
        public bool TryDeleteDirectoryRecursive(string directoryPath, int countOfTries)
        {
            try
            {
                // A blank path becomes empty and ends with false, through the checks below or the
                // outer catch. The same trimming is applied to the special folders so both sides
                // compare alike.
                var fullPath = string.IsNullOrWhiteSpace(directoryPath) ? string.Empty : DirectoryPathEndSeparator.TrimEnd(Path.GetFullPath(directoryPath));
                // Enum.GetValues yields every SpecialFolder member, so profile, desktop, Windows,
                // program and similar folders are all refused; the comparison ignores case as
                // Windows paths do.
                var specialFolders = Enum.GetValues(typeof(Environment.SpecialFolder)).Cast<Environment.SpecialFolder>()
                    .Select(f => DirectoryPathEndSeparator.TrimEnd(Environment.GetFolderPath(f)));
                // A root such as C:\ is refused because the full path is no longer than its root,
                // while C:\Temp\x has 9 characters against a 3-character root and passes.
                if (fullPath.Length <= Path.GetPathRoot(fullPath).Length || specialFolders.Contains(fullPath, StringComparer.OrdinalIgnoreCase))
                {
                    Logger.Error("Refused to delete directory '" + directoryPath + "'.");
                    return false;
                }

                // The loop ends only by return or by an exception escaping the filter. With
                // countOfTries 3, tries 1 and 2 log a warning and wait a second, and a failure on
                // try 3 reaches the outer catch and gives false. A countOfTries of 0 or 1 gives a
                // single try.
                for (int i = 1; ; i++)
                {
                    try
                    {
                        // A directory that is already gone counts as success.
                        if (Directory.Exists(fullPath))
                            Directory.Delete(fullPath, true);
                        return true;
                    }
                    catch (Exception ex) when (i < countOfTries)
                    {
                        Logger.Warning("Try " + i + " to delete directory '" + fullPath + "' failed: " + ex.Message);
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Could not delete directory '" + directoryPath + "'.", ex);
                return false;
            }
        }

        public bool TryCopyFile(string sourceFilePath, string destinationFilePath)
        {
            try
            {
                // The true argument replaces an existing destination file.
                File.Copy(sourceFilePath, destinationFilePath, true);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Could not copy file '" + sourceFilePath + "' to '" + destinationFilePath + "'.", ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the files that match searchPattern in directoryPath and its subfolders into the
        /// same relative folders below destinationDirectoryPath.
        /// </summary>
        public bool TryCopyFilesInDirectoryRecursive(string directoryPath, string searchPattern, string destinationDirectoryPath)
        {
            var result = true;
            try
            {
                var sourceFullPath = Path.GetFullPath(directoryPath);
                foreach (var filePath in Directory.GetFiles(sourceFullPath, searchPattern, SearchOption.AllDirectories))
                {
                    // Paths from GetFiles start with sourceFullPath, so cutting that prefix and
                    // the leading separator leaves the relative path: C:\s\sub\a.log below C:\s
                    // becomes sub\a.log below the destination.
                    var destinationFilePath = Path.Combine(destinationDirectoryPath, filePath.Substring(sourceFullPath.Length).TrimStart(Path.DirectorySeparatorChar));
                    // A failure here, unlike a failed copy, leaves the loop and skips the
                    // remaining files.
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationFilePath));
                    // &= keeps copying after a failed file but still reports false at the end.
                    result &= TryCopyFile(filePath, destinationFilePath);
                }
            }
            catch (Exception ex)
            {
                // A missing source folder ends up here, as GetFiles throws.
                Logger.Error("Could not copy directory '" + directoryPath + "' to '" + destinationDirectoryPath + "'.", ex);
                result = false;
            }
            return result;
        }

        private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
