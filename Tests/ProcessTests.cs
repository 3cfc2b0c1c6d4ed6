/*
 * Tests the process helpers in Common and TroubleshooterCaller against real processes. Commands
 * run through the cmd.exe found on PATH, and a bash copy named breachsim.exe is started and then
 * stopped. Log-level changes made through the troubleshooter program are read back from the
 * settings store. The static constructor puts the commands folder first on this process's PATH
 * before any test runs, so child processes started here find cmd.exe and taskkill there.
 */
using Common.ProductExecutable;
using Common.Process;
using Common.User;
using Logging.Api;
using Logging.Settings;
using System;
using System.Threading;
using Xunit;

public class ProcessTests
{
    static ProcessTests()
    {
        // cmd.exe and taskkill are the stand-ins in stubs/commands, as with the README's start command.
        Environment.SetEnvironmentVariable("PATH", StandIns.Commands + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    [Fact]
    public void CommandLineProcessStarterRunsThroughCmdexeAndGivesOutputAndExitStatus()
    {
        var starter = new CommandLineProcessStarter();
        // The output keeps its line ending, and stderr comes back empty rather than null.
        var result = starter.RunCommandLineStartingWithCmdexe("cmd.exe /c echo hello");
        Assert.Equal((0, "hello" + Environment.NewLine, ""), (result.ExitStatus, result.StandardOutput, result.StandardError));

        Assert.Equal(3, starter.RunCommandLineStartingWithCmdexe("cmd.exe /c exit 3").ExitStatus);
        Assert.Equal("hi" + Environment.NewLine, starter.RunCommandLineStartingWithCmdexe("cmd.exe /c \"printf 'h\\\\0i\\\\0\\\\n'\"").StandardOutput);

        // Start returns at once; WaitForProcess then collects the exit status and both streams.
        var process = starter.StartCommandLineStartingWithCmdexe("cmd.exe /c \"echo started >&2; exit 2\"");
        result = starter.WaitForProcess(process);
        Assert.Equal((2, "started" + Environment.NewLine), (result.ExitStatus, result.StandardError));
    }

    [Fact]
    public void CommandLineProcessStarterRefusesACommandLineWithoutCmdexe()
    {
        // A command line without the cmd.exe prefix throws, and so does one with an upper-case
        // prefix, so the check is case-sensitive.
        Assert.Throws<ArgumentException>(() => new CommandLineProcessStarter().RunCommandLineStartingWithCmdexe("echo hello"));
        Assert.Throws<ArgumentException>(() => new CommandLineProcessStarter().StartCommandLineStartingWithCmdexe("CMD.EXE /c echo hello"));
    }

    [Fact]
    public void CommandLineProcessStarterRunsABatchFilesContent()
    {
        // The content runs as a batch, lines joined by Environment.NewLine, and its exit 4 becomes
        // the exit status.
        var result = new CommandLineProcessStarter().RunBatchFileContentWithCmdexe("echo from batch" + Environment.NewLine + "exit 4");
        Assert.Equal((4, "from batch" + Environment.NewLine), (result.ExitStatus, result.StandardOutput));
    }

    [Fact]
    public void MainAppClientKillProcessEndsTheProductThatIgnoresTheGentleClose()
    {
        var product = StandIns.StartProductProcess();
        // ExistsProcess finds the process by its executable's file name.
        Assert.True(new ProcessExistsComputer().ExistsProcess("breachsim.exe"));

        // The product ignores SIGTERM, so its ending within 2 s shows that KillProcess goes on to
        // a kill.
        new MainAppClient().KillProcess();

        Assert.True(product.WaitForExit(2000));
        Assert.False(new ProcessExistsComputer().ExistsProcess("breachsim.exe"));
    }

    [Fact]
    public void TroubleshooterCallerStopsTheProduct()
    {
        var product = StandIns.StartProductProcess();
        new TroubleshooterCaller().StopProcesses();
        Assert.True(product.WaitForExit(2000));
    }

    /// <summary>
    /// Polls the stored level up to 50 times, 100 ms apart (about 5 s). It then returns whatever
    /// level is stored, so on timeout the assertion shows the last value.
    /// </summary>
    static LogLevel LevelAfterAWhile(LogLevel awaited)
    {
        for (int i = 0; i < 50 && new LoggerSettingsStore().Load().Level != awaited; i++)
            Thread.Sleep(100);
        return new LoggerSettingsStore().Load().Level;
    }

    [Fact]
    public void TroubleshooterCallerEnablesVerboseLogUntilTheIntervalHasPassed()
    {
        new LoggerSettingsStore().Save(new LoggerSettings());
        var caller = new TroubleshooterCaller();

        // The troubleshooter stores Debug as the level, with an end time one day ahead.
        caller.EnableVerboseLog(doNotRestart: true);
        var settings = new LoggerSettingsStore().Load();
        Assert.Equal(LogLevel.Debug, settings.Level);
        Assert.True(settings.Troubleshooter_DisableVerboseLogDate > DateTime.UtcNow);

        // The interval has not passed yet, so even after 3 s the level must still be Debug.
        caller.DisableVerboseLog_IfTimeIntervalHasPassed();
        Thread.Sleep(3000);
        Assert.Equal(LogLevel.Debug, new LoggerSettingsStore().Load().Level);

        // An end time one minute in the past makes the next call reset the level to the default,
        // which this test expects to be Warning.
        new LoggerSettingsStore().Save(new LoggerSettings() { Level = LogLevel.Debug, Troubleshooter_DisableVerboseLogDate = DateTime.UtcNow.AddMinutes(-1) });
        caller.DisableVerboseLog_IfTimeIntervalHasPassed();
        // Polled, because the call may return before the new level has been stored.
        Assert.Equal(LogLevel.Warning, LevelAfterAWhile(LogLevel.Warning));
    }

    [Fact]
    public void ElevatedAdministratorDetectionTellsRootApart()
    {
        // Elevated administrator is expected to mean running as root.
        Assert.Equal(Environment.UserName == "root", new ElevatedAdministratorDetection().IsElevatedAdministrator());
    }
}
