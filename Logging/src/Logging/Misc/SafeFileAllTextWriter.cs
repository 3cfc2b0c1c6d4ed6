/*
 * Reads or replaces a whole text file while holding a named mutex derived from the file path, so
 * cooperating processes using the same path take turns. Each operation makes up to five attempts,
 * 200 ms apart, and swallows errors; writes report success as a bool, and reads fall back to an
 * empty string. The mutex name comes from the same converter that SafeTextFileAppenderWithRotation
 * uses, so the two classes also exclude each other on one path.
 */
using System.IO;
using System.Threading;

namespace Logging.Misc
{
    public class SafeFileAllTextWriter
    {
        // retry parameters
        const int RetriesNumber = 5;

        readonly string filePath;

        /// <summary>
        /// Cached per instance; an empty result is not cached and is recomputed on the next call.
        /// </summary>
        string mutexName = string.Empty;

        public SafeFileAllTextWriter(string filePath)
        {
            this.filePath = filePath;
        }

        public bool WriteAllText(string contents)
        {
            bool ret = false;

            // create a Mutex
            bool createdNew;
            // Initial ownership is granted only when the mutex is newly created; otherwise WaitOne
            // blocks until the current holder releases it, and the finally releases it in both
            // cases.
            using (Mutex mutex = new Mutex(true, GetMutexName(), out createdNew))
            {
                if (!createdNew)
                    mutex.WaitOne();
                try
                {
                    // If every attempt fails, five 200 ms pauses keep the mutex held for about one
                    // second before the method returns false.
                    for (int i = 0; i < RetriesNumber; i++)
                    {
                        try
                        {
                            // Write file on disk using File IO
                            File.WriteAllText(filePath, contents);

                            ret = true;
                            break;
                        }
                        catch
                        {
                            // ignored
                        }

                        Thread.Sleep(200);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            return ret;
        }

        public string ReadAllText()
        {

            string ret = null;

            // create a Mutex
            bool createdNew;
            using (Mutex mutex = new Mutex(true, GetMutexName(), out createdNew))
            {
                if (!createdNew)
                    mutex.WaitOne();
                try
                {
                    for (int i = 0; i < RetriesNumber; i++)
                    {
                        try
                        {
                            // Read file from disk using File IO
                            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                using (StreamReader sr = new StreamReader(fs))
                                {
                                    ret = sr.ReadToEnd();
                                }
                            }
                            break;
                        }
                        catch
                        {
                            // ignored
                        }

                        Thread.Sleep(200);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            // A missing file or five failed reads yield an empty string, never null.
            return ret ?? string.Empty;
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
    }
}
