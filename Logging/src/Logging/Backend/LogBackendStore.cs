/*
 * Holds one logger for the whole process in static fields and builds a default one on the first
 * request, so every LogBackendStore instance shares the same logger. A caller-chosen directory
 * must be set before the first GetLogBackend call, because the default file path is computed only
 * then. Installing a logger also subscribes a process-exit handler and, when the toggle is on, an
 * unhandled-exception handler; both write through the installed logger.
 */
using Logging.Api;
using Logging.Misc;
using Logging.MemoryDump;

using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.ExceptionServices;

namespace Logging.Backend
{
    public class LogBackendStore
    {        
        static ILogger actualLogger;

        static readonly object IsInitialized_Lock = new object();
        /// <summary>
        /// Set once under IsInitialized_Lock, so the first installed logger stays and each event
        /// handler is subscribed a single time per process.
        /// </summary>
        static bool isInitialized = false;
        static string directoryWhereToLog_PreferredByCaller;

        [HandleProcessCorruptedStateExceptions]
        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // HandleProcessCorruptedStateExceptions requires this
            try
            {
                // The exception is logged only when the event carries an Exception object; a
                // terminating crash adds a second entry.
                if (e.ExceptionObject is Exception exception)
                {
                    actualLogger.Error("Unhandled exception detected.", exception);
                }
                if (e.IsTerminating)
                {
                    actualLogger.Error("Process has crashed.");
                }
            }
            catch
            {
                throw;
            }
        }

        public static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            actualLogger.Information($"<< Current process has finished.");
        }

        // could be called by the app code
        public void SetLogBackend(ILogger logger)
        {
            // With isInternalCall false this throws once any logger is installed, including the
            // default one that GetLogBackend builds.
            SetLogBackend_LowLevel(logger, isInternalCall: false);
        }

        public ILogger GetLogBackend()
        {
            if (actualLogger != null)
                return actualLogger;

            // Concurrent first callers may each build a default logger, but the lock lets only the
            // first one be installed and returned.
            SetLogBackendAsPerDefaultPolicy();
            return actualLogger;
        }

        // could be called by the app code before the first call to GetLogBackend()
        public void SetDirectory(string directoryWhereToLog_PreferredByCaller)
        {
            // This value is read only when the default file logger is first built, so a later call
            // does not move an existing log.
            LogBackendStore.directoryWhereToLog_PreferredByCaller = directoryWhereToLog_PreferredByCaller;
        }

        void SetLogBackendAsPerDefaultPolicy()
        {
            ILogger logger = null;

            // Mstest will perform the log in the log to database
            // so we can disable the log in the log file
            // The advantage is that we will have one less write to update in the Visual Studio Test Explorer logger
            if (IsCurrentProcessMstest())
            {
                logger = new NullLogger();
            }
            else
            {
                logger = new ToFileLogger(new LogFilePathComputer(directoryWhereToLog_PreferredByCaller).GetLogFilePath());
            }
            
            SetLogBackend_LowLevel(logger, isInternalCall: true);
        }

        bool IsCurrentProcessMstest()
        {
            // This is a case-insensitive prefix match of the current process name against the test
            // host name.
            return BrandingNS.CurrentProcessName_Cached.Get().StartsWith("testhost.net4", StringComparison.OrdinalIgnoreCase);
        }

        void SetLogBackend_LowLevel(ILogger logger, bool isInternalCall)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));
            if (actualLogger != null && !isInternalCall)
                throw new Exception("This method was already called. This method cannot be called twice.");
            lock (IsInitialized_Lock)
            {
                if (!isInitialized)
                {
                    actualLogger = logger;

                    // The subscriptions sit inside the once-only block, so repeated installs never
                    // add the same handler twice.
                    AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;

                    if (Toggles.Handle_AppDomainCurrentDomainUnhandledException)
                    {
                        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                    }

                    // The first line records the process id, and it is written only by the call
                    // that actually installs the logger.
                    actualLogger.Debug($">> PID {CurrentProcessId_Cached.Get()}.");
                    isInitialized = true;
                }
            }
        }
    }
}
