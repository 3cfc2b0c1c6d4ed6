using BrandingNS;
using CallHome;
using CallHome.Enums;
using Common.FileSystem;
using Common.ProductExecutable;
using Logging.Api;
using System.Diagnostics;
using System.Reflection;

namespace InstallerHelper.OP
{
    class ProductUninstallOP
    {

        public void ActionForCommandLineUninstall()
        {
            Logger.Debug(">>");

            (new CallHomeCaller()).Call(null, CallType.PRODUCT_UNINSTALLED, string.Empty);

            using (Watchdog_SelfKiller watchdog_SelfKiller = new Watchdog_SelfKiller(300000))
            {
                watchdog_SelfKiller.Start();

                // Save some relevant data outside <Product> directory
                new DataDirAndState().BeforeUninstall_BackupState();

                // Stop product processes. This logs to install log.
                StopProcesses();

                DoTheRest();

                // Remove the <Product> directory, in case the installer has not removed it.
                // Safety checks are done in TryDeleteDirectoryRecursive.

                ProductPaths productPaths = new ProductPaths();
                BestEffortFileManagement bestEffortFileManagement = new BestEffortFileManagement();
                bestEffortFileManagement.TryDeleteDirectoryRecursive(productPaths.GetDirectoryPath(ProductPathSymbolicName.INSTALLDIR), 10);



                watchdog_SelfKiller.Stop();
            }

            Logger.Debug("<<");
        }

        private void DoTheRest() 
        {
            // The <DataDir>.bak directory is not deleted here, so data can persist between uninstall and install.
        }

        public void StopProcesses()
        {
            Logger.Debug(">>");

            TroubleshooterCaller troubleshooterCaller = new TroubleshooterCaller();
            troubleshooterCaller.StopProcesses();

            Logger.Debug("<<");
        }

        public int ActionForCommandLineStopProductProcesses()
        {
            Logger.Debug(">>");


            int installerResult = 0;

            // We do not need to present the troubleshooter for uninstall, because the installer
            // does not work if there are BS processes.
            // For the UI.exe there is a action at OP that starts a Troubleshooter process in UninstallMode.
            TroubleshooterCaller troubleshooterCaller = new TroubleshooterCaller();
            troubleshooterCaller.StopProcesses();


            Logger.Debug("<<");
            return installerResult;
        }

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
