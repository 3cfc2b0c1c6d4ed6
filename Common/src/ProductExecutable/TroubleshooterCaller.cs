/*
 * Runs a helper executable found beside this module through cmd.exe with command-line switches,
 * passing each command to CommandLineProcessStarter, which accepts only lines beginning with
 * "cmd.exe /c".
 */
using Common.Process;
using Logging.Shared;
using System.IO;

namespace Common.ProductExecutable
{
    public class TroubleshooterCaller
    {
        public void DisableVerboseLog_IfTimeIntervalHasPassed()
        {
            // Do not use full path of "cmd.exe".
            var troubleshooter = GetPathOfTroubleshooterExe();
            // The path is quoted so that spaces in it survive; StartCommandLineStartingWithCmdexe
            // returns without waiting, so this method returns while the helper may still run, and
            // its exit status is not checked.
            var command = "cmd.exe /c \"" + troubleshooter + "\" --DisableVerboseLog --IfTimeIntervalHasPassed";
            new CommandLineProcessStarter().StartCommandLineStartingWithCmdexe(command);
        }


        public string GetPathOfTroubleshooterExe()
        {
            return Path.Combine(new DirectoryOfThisModule().GetDirectoryOfThisModule(),
                "bsimtroubleshooter.exe");
        }


        public void EnableVerboseLog(bool doNotRestart = false)
        {
            // Do not use full path of "cmd.exe".
            var troubleshooter = GetPathOfTroubleshooterExe();
            var doNotRestart_ifNeeded = doNotRestart ? " --DoNotRestart" : string.Empty;
            var command = "cmd.exe /c \"" + troubleshooter + "\" --EnableVerboseLog" + doNotRestart_ifNeeded;
            // RunCommandLineStartingWithCmdexe blocks until the helper exits; with default options
            // it logs only exit status 0 as success.
            new CommandLineProcessStarter().RunCommandLineStartingWithCmdexe(command);
        }

        public void StopProcesses()
        {
            // Do not use full path of "cmd.exe".
            var troubleshooter = GetPathOfTroubleshooterExe();
            var command = "cmd.exe /c \"" + troubleshooter + "\" --StopProcesses";
            new CommandLineProcessStarter().RunCommandLineStartingWithCmdexe(command);
        }
    }
}
