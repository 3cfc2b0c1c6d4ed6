using System.IO;
using System.Linq;

namespace Common.Process
{
    public class ProcessExistsComputer
    {
        /// <summary>
        /// Whether a process of that image file name, such as "breachsim.exe", runs.
        /// </summary>
        public bool ExistsProcess(string process_FileName)
        {
            return System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(process_FileName)).Any();
        }
    }
}
