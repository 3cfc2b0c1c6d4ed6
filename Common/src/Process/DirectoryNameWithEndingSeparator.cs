/*
 * Finds the running executable's path and its directory, and builds directory strings that end in
 * the platform separator, so callers can append a file name by plain concatenation.
 */
using System.Diagnostics;
using System.IO;

namespace Common.Process
{
    public class ExecutableOfThisProcess
    {
        public string GetFullPathOfExecutableOfThisProcess()
        {
            return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
        }


        public string GetDirectoryOfExecutableOfThisProcess()
        {
            return new DirectoryNameWithEndingSeparator().Path_GetDirectoryNameWithEndingSeparator(GetFullPathOfExecutableOfThisProcess());
        }
    }


    public class DirectoryNameWithEndingSeparator
    {
        public string Path_GetDirectoryNameWithEndingSeparator(string path)
        {
            // Path.GetDirectoryName returns the directory without a trailing separator, so one is
            // always appended; on Windows "C:\app\run.exe" becomes "C:\app\".
            return Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
        }


        public string DirectoryName_EnsureHasEndingSeparator(string directory)
        {
            if (directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                return directory;

            return directory + Path.DirectorySeparatorChar;
        }
    }
}
