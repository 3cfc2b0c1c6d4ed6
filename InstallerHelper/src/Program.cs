/*
 * Entry point of the installer helper: it hides the console window in runs that are neither
 * interactive nor silent, logs the command line, and dispatches to install, stop-processes or
 * uninstall handling based on flags. The exit code is 0 on success and 1 on install failure or any
 * exception caught in Main.
 */
using BrandingNS;
using Common.Console;
using InstallerHelper.OP;
using Logging;
using Logging.Api;
using System;
using System.Reflection;
using System.Windows.Forms;
using Common.AssemblyBindingRedirect;

namespace InstallerHelper
{
    class Program
    {

        [STAThread]
        static int Main()
        {
            // Starts at 1 so an exception before Run returns leaves a failure exit code.
            int result = 1;
            // The outer try ignores exceptions from the final log call or from the inner catch, so
            // Main still returns its exit code.
            try
            {
                string commandLineForLogging = string.Empty;

                try
                {
                    Logger.Debug(">>");

                    CommandLineOfProgram commandLineOfProgram = new CommandLineOfProgram(Environment.CommandLine);

                    // The console stays visible when --AllowConsoleWindow or --Interactive is
                    // present or the run is silent; silent runs later write errors to it.
                    if (false == Environment.CommandLine.Contains("--AllowConsoleWindow") &&
                        false == commandLineOfProgram.Is_Interactive() &&
                        false == commandLineOfProgram.IsSilent())
                    {
                        // conhost is started by msiexec.exe .
                        // We hide it.
                        ConsoleWindowHider consoleWindowHider = new ConsoleWindowHider();
                        consoleWindowHider.HideConsoleWindow();
                    }

                    commandLineForLogging = commandLineOfProgram.GetCommandLineForLogging();
                    Program.Logger.Information("'" + commandLineForLogging + "'");

                    result = new Program().Run();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    Logger.Error("Unhandled exception.", ex);
                }

                Logger.Information(string.Format("<< '{0}' result {1}", commandLineForLogging, result));
            }
            catch (Exception)
            {
            }
            
            return result;
        }

        int Run()
        {
            int result = 0;

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyBindingRedirect.CurrentDomain_AssemblyResolve;

            CommandLineOfProgram commandLineOfProgram = new CommandLineOfProgram(Environment.CommandLine);

            // Flags are checked in this order, so a command line with both --Install and
            // --Uninstall only installs; if none of the three flags is present, the result stays
            // 0.
            if (commandLineOfProgram.Is_Install())
            {
                result = new ProductInstallOP().ActionForCommandLineInstall() ? 0 : 1;
            }
            else if (commandLineOfProgram.Is_StopProductProcesses())
            {
                result = new ProductUninstallOP().ActionForCommandLineStopProductProcesses();
            }
            else if (commandLineOfProgram.Is_Uninstall())
            {
                new ProductUninstallOP().ActionForCommandLineUninstall();
            }

            Logger.Information(string.Format("<< {0}", result));

            return result;
        }
        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
