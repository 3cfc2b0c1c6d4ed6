/*
 * Returns the current process's name, querying the operating system on the first call only and
 * returning the stored string afterward.
 */
using System.Diagnostics;

namespace BrandingNS
{
    class CurrentProcessName_Cached
    {
        private static string currentProcessName;

        internal static string Get()
        {
            if (currentProcessName == null)
            {
                // The Process handle is disposed at once; only the name string is kept.
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    currentProcessName = currentProcess.ProcessName;
                }
            }
            return currentProcessName;
        }

    }
}
