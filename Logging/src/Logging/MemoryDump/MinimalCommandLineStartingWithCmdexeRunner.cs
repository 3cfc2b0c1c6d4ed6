/*
 * Runs a command line that must begin with 'cmd.exe /c' by starting cmd.exe with no window and no
 * shell, then waiting for it. Any other prefix throws ArgumentException before any process starts.
 */
using System;
using System.Diagnostics;

namespace Logging.MemoryDump
{
    class MinimalCommandLineStartingWithCmdexeRunner
    {
        internal void RunCommandLineStartingWithCmdexe(string commandLineStartingWithCmdexe)
        {
            var startsWith = @"cmd.exe /c";
            var isIt = commandLineStartingWithCmdexe.StartsWith(startsWith);
            if (!isIt)
            {
                throw new ArgumentException(@"Command line must start with '" + startsWith + "'. Given command line is '" + commandLineStartingWithCmdexe + "'.", nameof(commandLineStartingWithCmdexe));
            }

            var cmdexePartOfCommandLine = @"cmd.exe";
            // For example, 'cmd.exe /c dir' becomes FileName 'cmd.exe' with Arguments '/c dir'.
            var commandLineExceptCmdexePart = commandLineStartingWithCmdexe.Substring(cmdexePartOfCommandLine.Length).TrimStart();

            using var p = new Process();
            p.StartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = cmdexePartOfCommandLine,
                Arguments = commandLineExceptCmdexePart,
            };

            p.Start();
            // Returns when the process exits or after 180000 ms (three minutes), whichever comes
            // first; the exit code is not read.
            p.WaitForExit(3 * 60 * 1000);
        }
    }
}
