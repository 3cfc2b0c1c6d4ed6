/*
 * Appends text to a log file under a named mutex shared by every process that uses the same path,
 * rotating the file first when it has grown too large. Inside the lock the order is rotate, create
 * the file if needed, then append, so the text always lands in the current file. Exceptions from
 * these steps are not caught here, but the finally still releases the mutex.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Logging.Misc
{
    class SafeTextFileAppenderWithRotation
    {
        readonly string filePath;
        /// <summary>
        /// The default of 5242880 bytes is 5 MiB.
        /// </summary>
        readonly int maximumLogFileSizeInBytes;
        readonly bool createFileAsWritableByAnyone;

        string mutexName = string.Empty;

        public SafeTextFileAppenderWithRotation(string filePath, int maximumLogFileSizeInBytes = 5242880, bool createFileAsWritableByAnyone = true)
        {
            this.filePath = filePath;
            this.maximumLogFileSizeInBytes = maximumLogFileSizeInBytes;
            this.createFileAsWritableByAnyone = createFileAsWritableByAnyone;
        }

        internal void AppendAllText(string contents)
        {
            // create a Mutex
            bool createdNew;
            using (Mutex mutex = new Mutex(true, GetMutexName(), out createdNew))
            {
                if (!createdNew)
                    mutex.WaitOne();
                try
                {
                    PerformLogRotate();

                    CreateFile_World_FullControl_Allow_IfNeeded(filePath, createFileAsWritableByAnyone);

                    // Write file on disk using File IO
                    File.AppendAllText(filePath, contents);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        void CreateFile_World_FullControl_Allow_IfNeeded(string filePath, bool createFileAsWritableByAnyone)
        {
            // A new file gets its directory created and Modify rights granted to the Everyone SID;
            // when the flag is false, AppendAllText creates the file instead, with no directory
            // creation and no grant.
            if (!File.Exists(filePath) & createFileAsWritableByAnyone)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllText(filePath, string.Empty);

                try
                {
                    var fs = File.GetAccessControl(filePath);
                    fs.SetAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Modify, AccessControlType.Allow));
                    File.SetAccessControl(filePath, fs);
                }
                catch (PlatformNotSupportedException)
                {
                    // Mono has no Windows ACLs: the file is kept without the grant.
                }
            }
        }

        string GetMutexName()
        {
            if (!string.IsNullOrEmpty(mutexName))
            {
                return mutexName;
            }

            mutexName = new StringToWindowsKernelObjectNameConverter().ToKernelObjectNameInGlobalOrLocalNamespace(filePath);

            return mutexName;
        }

        void PerformLogRotate()
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            //http://stackoverflow.com/a/15330260
            var fileSizeInBytes = new FileInfo(filePath).Length;
            // The check uses >= and runs only before an append, so a file can pass the limit by
            // one write. For example, 'cytalinsetup.log' at 5242880 bytes is handed to
            // FileMoverWithOverwrite as 'cytalinsetup.bak.log' before the next text is added.
            if (fileSizeInBytes >= maximumLogFileSizeInBytes)
            {
                string newFilePath = Path.ChangeExtension(filePath, ".bak.log");

                new FileMoverWithOverwrite().MoveFile(filePath, newFilePath, true);
            }
        }
    }
}
