/*
 * Copies every file of the debug-log directory, including subdirectories, into the Windows temp
 * directory as a best-effort step: any exception is logged and swallowed so the caller continues.
 */
using BrandingNS;
using Common.FileSystem;
using Logging.Api;
using Logging.Backend;
using System;
using System.Reflection;

namespace InstallerHelper.OP
{
    class DebugLogsDirectoryToTemporaryDir_Backup
    {
        public void BackupDebugLogsDirectoryToTemporaryDir()
        {
            try
            {
                BestEffortFileManagement bestEffortFileManagement = new BestEffortFileManagement();
                ProductPaths productPaths = new ProductPaths();

                // The "*" pattern selects all files; the destination path comes from the
                // temp-directory helper, not from the data directory.
                bestEffortFileManagement.TryCopyFilesInDirectoryRecursive(
                    productPaths.GetDirectoryPath(ProductPathSymbolicName.DATADIR_DebugLogs),
                    "*",
                    (new WindirTempDirectory_Computer()).GetWindirTempDirectoryPath());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            Logger.Debug("<<");
        }

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
