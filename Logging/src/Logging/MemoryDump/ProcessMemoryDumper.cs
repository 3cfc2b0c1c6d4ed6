/*
 * Writes a memory dump of a process with an external dumper, then always runs dump rotation. A pid
 * of 0 means the current process, and the dump step is skipped if the executable is absent.
 */
using System.Diagnostics;
using System.IO;

namespace Logging.MemoryDump
{
    public class ProcessMemoryDumper
    {
        public void CreateMemoryDump(int pid = 0)
        {
            if (pid == 0)
                pid = Process.GetCurrentProcess().Id;

            var processMemoryDumperExe = @"C:\temp\bin\SysinternalsSuite\procdump.exe";
            if (File.Exists(processMemoryDumperExe))
            {
                // cmd.exe expands %TEMP%, and the 'cytalin' prefix matches the pattern that
                // rotation searches for.
                var strCmdText = string.Format(@"cmd.exe /c ""{0}"" -accepteula -mm {1} %TEMP%\{2}PROCESSNAME_YYMMDD_HHMMSS.dmp", processMemoryDumperExe, pid, "cytalin");
                new MinimalCommandLineStartingWithCmdexeRunner().RunCommandLineStartingWithCmdexe(strCmdText);
            }

            // perform memory dump rotation
            new MemoryDumpRotation().RotateMemoryDumps();
        }
    }
}
