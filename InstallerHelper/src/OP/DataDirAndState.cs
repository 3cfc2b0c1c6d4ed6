/*
 * Keeps selected data-directory files across an uninstall and reinstall by copying them into a
 * separate backup directory and later reading or restoring them. Uninstall calls
 * BeforeUninstall_BackupState first. Install reads the saved license key with
 * GetLicenseKeyFromDataBakDir, restores files with CopyFromDataBackupDirToDataDir and, only after
 * a valid key, removes the backup with DeleteDataBakDir. Every method recomputes the backup path
 * instead of holding state, and files keep only their file name inside the backup directory, so
 * the backup is flat.
 */
using BrandingNS;
using Common.FileSystem;
using Configuration;
using Logging.Api;
using Logging.OP;
using System.IO;
using System.Reflection;

namespace InstallerHelper.OP
{
    class DataDirAndState
    {
        public void BeforeUninstall_BackupState()
        {
            ExoticDirectories exoticDirectories = new ExoticDirectories();
            string dataDir_Backup_Dir = exoticDirectories.GetDataDir_Backup_Dir();

            BestEffortFileManagement bestEffortFileManagement = new BestEffortFileManagement();
            // Any earlier backup is removed first so files from a previous run cannot carry into
            // this one; deletion is best effort, and the directory is then recreated empty for the
            // copies below.
            bestEffortFileManagement.TryDeleteDirectoryRecursive(dataDir_Backup_Dir, 10);
            Directory.CreateDirectory(dataDir_Backup_Dir);

            // Copy the LicenseKeyApiToken_.store to <DataDirBackup>
            // If not exists, then nothing happens.
            CopyFromDataDirToDataBackupDir_OneFile(ProductPathSymbolicName.DATADIR_licenseDOTtxt);
            CopyFromDataDirToDataBackupDir_OneFile(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson);

            Logger.Debug("<< Copied files from <DataDir> to '" + dataDir_Backup_Dir + "'.");
        }

        public void DeleteDataBakDir()
        {
            ExoticDirectories exoticDirectories = new ExoticDirectories();
            string dataDir_Backup_Dir = exoticDirectories.GetDataDir_Backup_Dir();
            
            if ( Directory.Exists( dataDir_Backup_Dir ) )
            {
                BestEffortFileManagement bestEffortFileManagement = new BestEffortFileManagement();
                bestEffortFileManagement.TryDeleteDirectoryRecursive(dataDir_Backup_Dir, 10);
            }
        }

        public string GetLicenseKeyFromDataBakDir()
        {
            ExoticDirectories exoticDirectories = new ExoticDirectories();
            string dataDir_Backup_Dir = exoticDirectories.GetDataDir_Backup_Dir();

            // Reads the license file by its data-directory name but rooted at the backup
            // directory; the install flow uses this value as its fallback or prefilled key when
            // the command line carries none.
            string result = new StoreInDataDir(dataDir_Backup_Dir, ProductPathSymbolicName.DATADIR_licenseDOTtxt).ReadString();
            Logger.Debug("<< '" + (new StringForLoggingComputer()).GetLicenseKeyOrTokenForLogging(result) + "'");

            return result;
        }

        public void CopyFromDataBackupDirToDataDir()
        {
            Logger.Debug(">>");

            ExoticDirectories exoticDirectories = new ExoticDirectories();
            string dataDir_Backup_Dir = exoticDirectories.GetDataDir_Backup_Dir();

            // Only the protocols file is restored here; the license file is not copied back,
            // because the install flow writes the key it validated to the data directory itself.
            if (Directory.Exists(dataDir_Backup_Dir))
            {
                // Copy the Settings.json from <DataDirBackup>
                CopyFromDataBackupDirToDataDir_OneFile(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson);

                Logger.Debug("Copied files from '" + dataDir_Backup_Dir + "' to <DataDir>.");
            }

            Logger.Debug("<<");
        }

        void CopyFromDataDirToDataBackupDir_OneFile(ProductPathSymbolicName productPathSymbolicName)
        {
            ExoticDirectories exoticDirectories = new ExoticDirectories();
            string dataDir_Backup_Dir = exoticDirectories.GetDataDir_Backup_Dir();

            ProductPaths productPaths = new ProductPaths();
            string pathOfFileInDataDir = productPaths.GetFilePath(productPathSymbolicName);

            if (File.Exists(pathOfFileInDataDir))
            {
                Logger.Information("File '" + pathOfFileInDataDir + "' exists.");

                BestEffortFileManagement bestEffortFileManagement = new BestEffortFileManagement();
                // Only the file name is kept, so the copy lands directly in the backup directory
                // root whatever subfolder the file had in the data directory.
                bestEffortFileManagement.TryCopyFile(pathOfFileInDataDir, Path.Combine(dataDir_Backup_Dir, Path.GetFileName(pathOfFileInDataDir)));
            }
        }

        void CopyFromDataBackupDirToDataDir_OneFile(ProductPathSymbolicName productPathSymbolicName)
        {
            ExoticDirectories exoticDirectories = new ExoticDirectories();
            string dataDir_Backup_Dir = exoticDirectories.GetDataDir_Backup_Dir();

            ProductPaths productPaths = new ProductPaths();
            string pathOfFileInDataDir = productPaths.GetFilePath(productPathSymbolicName);
            // The backup copy is looked up by file name alone, matching how the backup step
            // flattened it.
            string pathOfFileInDataBakDir = Path.Combine(dataDir_Backup_Dir, Path.GetFileName(pathOfFileInDataDir));

            if (File.Exists(pathOfFileInDataBakDir))
            {
                Logger.Information("File '" + pathOfFileInDataBakDir + "' exists.");

                // The target folder is created when missing so the copy has a folder to land in.
                if (false == Directory.Exists(Path.GetDirectoryName(pathOfFileInDataDir)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(pathOfFileInDataDir));
                }

                BestEffortFileManagement bestEffortFileManagement = new BestEffortFileManagement();
                bestEffortFileManagement.TryCopyFile(pathOfFileInDataBakDir, pathOfFileInDataDir );
            }
        }

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
