using Common.Process;
using Logging.Api;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Common.ProductExecutable
{
    public class MainAppClient
    {
        /// <summary>
        /// Asks the app to close through its main window first, and kills the process tree only if
        /// it is still found afterwards.
        /// </summary>
        public void KillProcess()
        {
            var existsProcessInComputer = new ProcessExistsComputer();
            const string procName = "breachsim.exe";
            if (existsProcessInComputer.ExistsProcess(procName))
            {
                var gentlyClose = new WindowsGuiApp_GentleCloser();
                gentlyClose.TryCloseApp(procName);
            }

            // An app that has not exited within the wait after the close request is killed.
            if (existsProcessInComputer.ExistsProcess(procName))
            {
                var killer = new ProcessKiller();
                killer.KillProcessTree_UsingTaskkillexe(procName);
            }
        }
    }

    public class WindowsGuiApp_GentleCloser
    {
        public void TryCloseApp(string process_FileName)
        {
            try
            {
                // GetProcessesByName expects the name without ".exe".
                var processes = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(process_FileName));
                foreach (var proc in processes)
                {
                    Logger.Information($"Closing process {proc.Id}.");
                    var result = proc.CloseMainWindow();
                    // CloseMainWindow only asks, so the app gets up to 5 s to exit on its own. HasExited
                    // is polled, as Mono's WaitForExit returns at once for a process it did not start.
                    for (int i = 0; i < 50 && result && !proc.HasExited; i++) System.Threading.Thread.Sleep(100);
                    // Releases only the Process handle and does not end the process.
                    proc.Close();
                    Logger.Information($"Done closing process. Result of close {result}.");
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, so KillProcess still goes on to the kill step.
                Logger.Error(e);
            }
        }


        private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
