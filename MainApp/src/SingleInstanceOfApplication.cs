using Common.Process;
using Logging.Api;
using Logging.Misc;
using static Pinvoke.User32Dll;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace MainApp
{
    /// <summary>
    /// Makes sure there is only a single instance of this application.
    /// </summary>
    /// <remarks>A Windows Kernel object, a mutex in this case, is used to detect whether an instance is already running
    /// or not. The instance name/path is used as scope identifier for this mutex. If another instance of this
    /// application is already running, this running instance is brought to front, and then exited.</remarks>
    class SingleInstanceOfApplication
    {
        static readonly ILogger Logger = LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Process calls this function before it starts operations.
        /// </summary>
        /// <param name="thisProcessShouldStop_AnotherInstanceIsAlreadyRunning">Out. True means that this process must
        /// terminate immediately, because another instance is already running.</param>
        internal void Main(out bool thisProcessShouldStop_AnotherInstanceIsAlreadyRunning)
        {
            thisProcessShouldStop_AnotherInstanceIsAlreadyRunning = false;

            // Use a static member rather than a local one so that when Main() returns the object is still alive.
            // This is required to retain the process guarantee.
            var mutex = new Mutex(true, GetMutexName(), out bool createdNew);

            // Only the first process to create the named mutex gets createdNew true; every later
            // one takes this branch.
            if (createdNew == false)
            {
                thisProcessShouldStop_AnotherInstanceIsAlreadyRunning = true;

                BringFirstInstanceToFront();
            }
            else
            {
                // Storing the mutex in a static field keeps it reachable after Main() returns, so
                // it is not collected and the name stays claimed while this process runs.
                processIsRunningMutex = mutex;
            }

            Logger.Debug($"<< {nameof(thisProcessShouldStop_AnotherInstanceIsAlreadyRunning)} {thisProcessShouldStop_AnotherInstanceIsAlreadyRunning}");
        }

        /// <summary>
        /// Brings first instance of this application to front.
        /// </summary>
        void BringFirstInstanceToFront()
        {
            var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(new ExecutableOfThisProcess().GetFullPathOfExecutableOfThisProcess()));

            // Exactly two matches means this process plus one other; with any other count no
            // window is brought forward.
            if (processes.Length == 2)
            {
                IntPtr mainWindowHandle = IntPtr.Zero;

                // The order of the returned processes is not fixed, so both entries are checked
                // against this process's Id.
                if (Process.GetCurrentProcess().Id != processes[0].Id)
                {
                    mainWindowHandle = processes[0].MainWindowHandle;
                }
                else if (Process.GetCurrentProcess().Id != processes[1].Id)
                {
                    mainWindowHandle = processes[1].MainWindowHandle;
                }

                // A zero handle means the other process has no main window yet, for example while
                // it is still starting.
                if (mainWindowHandle != IntPtr.Zero)
                {
                    // Restores minimized windows.
                    NativeMethods.ShowWindowAsync(mainWindowHandle, NativeTypes.SW_RESTORE);

                    NativeMethods.SetForegroundWindow(mainWindowHandle); // Brings window to front.

                    Logger.Information("Restored window. Brought window to front.");
                }
            }
        }

        string GetMutexName()
        {
            // The full executable path becomes the mutex name, so copies started from different
            // paths do not block each other.
            return new StringToWindowsKernelObjectNameConverter().ToKernelObjectNameInGlobalNamespace(new ExecutableOfThisProcess().GetFullPathOfExecutableOfThisProcess());
        }

        static Mutex processIsRunningMutex;
    }
}
