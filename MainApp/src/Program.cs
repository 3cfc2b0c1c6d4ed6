using BrandingNS;
using Common.AssemblyBindingRedirect;
using Common.Dialog;
using Common.Process;
using Common.User;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using Logging.Api;
using Logging.Backend;
using MainApp.Properties;
using MainAppDll;
using static Pinvoke.User32Dll;
using System;
using System.IO;

namespace MainApp
{
    /// <summary>
    /// This application's main program/entrypoint.
    /// </summary>
    class Program
    {
        //==========================================================================================
        #region INITIALIZATION
        //==========================================================================================

        /// <summary>
        /// Presents copyright.
        /// </summary>
        static string GetCopyright()
        {
            return $"Copyright © {DateTime.Now.Year} {"QuadaVia, Inc."}\nAll rights reserved";
        }

        /// <summary>
        /// This application's main method.
        /// </summary>
        /// <remarks>Only to be called from <c>App.xaml.cs</c>.</remarks>
        [STAThread]
        public static void Main()
        {
            try
            {
                // The logger must exist before anything else runs, because both catch blocks below
                // depend on it.
                Logger = InitializeAndGetLogger();

                Logger.Information(">> '" + Environment.CommandLine + "'");

                try
                {
                    // The resolver is attached before Program is constructed so that assembly
                    // loads made by Run() can use it.
                    AppDomain.CurrentDomain.AssemblyResolve += AssemblyBindingRedirect.CurrentDomain_AssemblyResolve;

                    var program = new Program();

                    program.Run();
                }
                catch (Exception x)
                {
                    // Exceptions from Run() are only logged, so Main() still writes the closing
                    // log line and returns normally.
                    Logger.Error("Unhandled exception.", x); // Just log the error, don't show a UI. We're a console-less app, and the User wouldn't know what to do if a console came around.
                }

                // Matches the opening entry logged at startup, so each run's log has both a start
                // and an end line.
                Logger.Information("<< '" + Environment.CommandLine + "'");
            }
            catch (Exception) // Could not open/create log file.
            {
            }
        }

        /// <summary>
        /// Initializes the logging subsystem.
        /// </summary>
        static ILogger InitializeAndGetLogger()
        {
            new LogBackendStore().SetDirectory(new ProductPaths().GetDirectoryPath(ProductPathSymbolicName.DATADIR_DebugLogs));
            return LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        #endregion INITIALIZATION

        //==========================================================================================
        #region RUN
        //==========================================================================================

        void Run()
        {
            bool proceedRunning = true;

            // Without elevated administrator rights the program exits after the message; the
            // single-instance check is never reached.
            if (new ElevatedAdministratorDetection().IsElevatedAdministrator() == false)
            {
                // Show message and don't start application. No point in starting a program if it cannot do its job.

                var programNameOnly = Path.GetFileName(new ExecutableOfThisProcess().GetFullPathOfExecutableOfThisProcess());
                var message = string.Format(Resources.ID_CouldNotRun_NotElevated, programNameOnly);

                // IntPtr.Zero means the message box has no owner window, since no UI exists yet.
                new TopmostMessageBox().Show_Logged(IntPtr.Zero, message, "QuadaVia BreachSim", NativeTypes.MessageBoxType.MB_OK);

                proceedRunning = false;
            }

            // We check if another instance is already running _after_ checking that this process is elevated. This is
            // done to avoid surprises, like if we did it the other way around, and a non-elevated process would make
            // sure only one instance is running, but then the user wonders why the elevated program that he's invoking
            // cannot open a window/UI.

            if (proceedRunning == true)
            {
                var single = new SingleInstanceOfApplication();
                // Runs only for an elevated process, so an unelevated copy never takes the mutex
                // and cannot block a later elevated start.
                single.Main(out bool anotherInstanceRunning);

                if (anotherInstanceRunning == true)
                {
                    proceedRunning = false;
                }
            }

            if (proceedRunning == true)
            {
                // Starting up: show a DevExpress splash screen to the User.
                var splashViewModel = new DXSplashScreenViewModel()
                {
                    Title = "QuadaVia BreachSim",
                    Status = "Starting...",
                    Copyright = GetCopyright(),
                    IsIndeterminate = true
                };
                // The splash screen is shown before ApplicationProgram is created, so it stays
                // visible while the main application starts.
                SplashScreenManager.Create(() => new CustomThemedSplashScreen(), splashViewModel).ShowOnStartup(true);

                var application = new ApplicationProgram();
                // Run() on the application presumably blocks until it exits; the mutex stays held
                // for that whole time.
                application.Run();
            }
        }

        #endregion RUN

        static ILogger Logger;
    }
}
