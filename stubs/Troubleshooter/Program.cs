// Stand-in for bsimtroubleshooter.exe, the product's troubleshooter that TroubleshooterCaller runs
// from the binaries' folder:
//   --StopProcesses                              stops the product's running processes
//   --EnableVerboseLog [--DoNotRestart]          logs at Debug level for one day
//   --DisableVerboseLog --IfTimeIntervalHasPassed back to the default level once that day is over
// The level is the one in the loggersettings.xml that Logging reads beside it. There is nothing
// to restart here, so --DoNotRestart changes nothing.
using Common.ProductExecutable;
using Logging.Api;
using Logging.Settings;
using System;
using System.Linq;

class Program
{
    static int Main(string[] args)
    {
        var store = new LoggerSettingsStore();
        var settings = store.Load();
        if (args.Contains("--StopProcesses"))
        {
            new MainAppClient().KillProcess();
        }
        else if (args.Contains("--EnableVerboseLog"))
        {
            settings.Level = LogLevel.Debug;
            settings.Troubleshooter_DisableVerboseLogDate = DateTime.UtcNow.AddDays(1);
            store.Save(settings);
        }
        else if (args.Contains("--DisableVerboseLog"))
        {
            if (!args.Contains("--IfTimeIntervalHasPassed") || DateTime.UtcNow >= settings.Troubleshooter_DisableVerboseLogDate.ToUniversalTime())
            {
                settings.Level = new LoggerSettings().Level;
                store.Save(settings);
            }
        }
        else
        {
            Console.Error.WriteLine("Usage: bsimtroubleshooter.exe --StopProcesses | --EnableVerboseLog [--DoNotRestart] | --DisableVerboseLog [--IfTimeIntervalHasPassed]");
            return 1;
        }
        return 0;
    }
}
