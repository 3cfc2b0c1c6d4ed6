/*
 * Exercises the Logging library through its public types. The tests cover the log file that
 * LoggerFactory writes in a child process, ToFileLogger's size rotation and how it holds
 * lower-level lines under the data folder, the settings store, the masking and JSON helpers, and
 * the cleanup of memory dumps. Several tests save a level through LoggerSettingsStore, and every
 * ToFileLogger reads that shared setting. That is why the assembly attribute turns off parallel
 * runs and why some tests save default settings at the end.
 */
using Logging.Api;
using Logging.Backend;
using Logging.MemoryDump;
using Logging.OP;
using Logging.Settings;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LoggingTests
{
    [Fact]
    public void LoggerFactoryWritesTheCallersLinesToTheProcessLogInTemp()
    {
        // LibraryExample.exe is expected to log to this fixed file in the temp folder; deleting it
        // first means only this run's lines are checked.
        var logFilePath = Path.Combine(Path.GetTempPath(), "cytalinlibraryexample.log");
        File.Delete(logFilePath);

        var example = Process.Start(new ProcessStartInfo("mono", Path.Combine(StandIns.Bin, "LibraryExample.exe")) { UseShellExecute = false, RedirectStandardOutput = true });
        // Stdout is read to the end before waiting, so the child cannot block on a full pipe.
        example.StandardOutput.ReadToEnd();
        example.WaitForExit();

        var lines = File.ReadAllLines(logFilePath);
        // The line is checked field by field: the level, this run's process id and the program
        // name, then the method name and message with a trailing comma and space.
        Assert.Contains(lines, l => l.Contains(", Information, " + example.Id + ", LibraryExample, ") && l.EndsWith("Main - The library example ran., "));
        Assert.Contains(lines, l => l.Contains("<< Current process has finished."));
    }

    static string NewTempFilePath() => Path.Combine(Path.GetTempPath(), "logtest" + Guid.NewGuid().ToString("N"), "cytalintest.log");
    /// <summary>
    /// A path under the common application data folder's DebugLogs, where ToFileLogger applies the
    /// settings level; paths from NewTempFilePath are written at every level.
    /// </summary>
    static string NewDataFolderLogFilePath() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuadaVia", "BreachSim", "DebugLogs", "cytalintest" + Guid.NewGuid().ToString("N") + ".log");

    [Fact]
    public void ALogFileOf5MiBIsMovedToBakLogBeforeTheNextLine()
    {
        var filePath = NewTempFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        // Exactly 5 MiB of filler, enough for the next Log call to move the file aside first.
        File.WriteAllText(filePath, new string('x', 5 * 1024 * 1024));

        new ToFileLogger(filePath).Log(LogLevel.Debug, "after rotation");

        // The renamed file keeps every byte of the old one; ChangeExtension turns cytalintest.log
        // into cytalintest.bak.log.
        Assert.Equal(5 * 1024 * 1024, new FileInfo(Path.ChangeExtension(filePath, ".bak.log")).Length);
        Assert.Contains("after rotation", File.ReadAllText(filePath));
        Assert.DoesNotContain("xxx", File.ReadAllText(filePath));
    }

    [Fact]
    public void UnderTheDataFolderLinesBelowTheSettingsLevelAreHeldUntilAWarning()
    {
        // With Warning as the level, Information lines under the data folder are held in memory
        // instead of being written.
        new LoggerSettingsStore().Save(new LoggerSettings() { Level = LogLevel.Warning });
        var filePath = NewDataFolderLogFilePath();
        var logger = new ToFileLogger(filePath);
        try
        {
            // 101 lines, one more than the 100 kept, so the oldest is dropped: the file gets the
            // trigger line first, then held 2 through held 101, oldest first.
            for (int i = 1; i <= 101; i++)
                logger.Log(LogLevel.Information, "held " + i + ".");
            // Nothing held reaches the disk, so the file is not even created.
            Assert.False(File.Exists(filePath));

            logger.Log(LogLevel.Warning, "trigger");
            var lines = File.ReadAllLines(filePath);
            Assert.Equal(101, lines.Length);
            Assert.Contains("trigger", lines[0]);
            Assert.Contains("held 2.", lines[1]);
            Assert.Contains("held 101.", lines[100]);

            // After the flush, a line at or above the level is written on its own, adding exactly
            // one line.
            logger.Log(LogLevel.Error, "error");
            Assert.Equal(102, File.ReadAllLines(filePath).Length);
        }
        finally
        {
            File.Delete(filePath);
        }
    }

    [Fact]
    public void OutsideTheDataFolderEveryLevelIsWrittenAtOnce()
    {
        // Under the data folder an Error level would hold a Debug line, but the temp path makes
        // the logger write it at once.
        new LoggerSettingsStore().Save(new LoggerSettings() { Level = LogLevel.Error });
        var filePath = NewTempFilePath();
        new ToFileLogger(filePath).Log(LogLevel.Debug, "debug line");
        Assert.Contains("debug line", File.ReadAllText(filePath));
    }

    [Fact]
    public void ThreadsLoggingThroughOneLoggerAtOnceEachWriteTheirOwnLines()
    {
        // With Error as the level, every Information line is held until that round's trigger.
        new LoggerSettingsStore().Save(new LoggerSettings() { Level = LogLevel.Error });
        var filePath = NewDataFolderLogFilePath();
        var logger = new ToFileLogger(filePath);
        try
        {
            // Each round holds 100 lines, the most that are kept, and writes them with the trigger.
            for (int round = 0; round < 20; round++)
            {
                // round is one variable shared by all iterations, but every thread is joined
                // before it changes, so each thread sees its own round's value.
                var threads = Enumerable.Range(0, 4).Select(t => new Thread(() =>
                {
                    for (int i = 0; i < 25; i++)
                        logger.Log(LogLevel.Information, "round " + round + " thread " + t + " line " + i + ".");
                })).ToList();
                threads.ForEach(t => t.Start());
                threads.ForEach(t => t.Join());
                logger.Log(LogLevel.Error, "trigger");
            }

            // Drops the trigger lines and cuts each line down to its message, from "round " on,
            // trimming the trailing comma and spaces. Sorting both sides makes the check ignore
            // thread order.
            var lines = File.ReadAllLines(filePath).Where(l => !l.Contains("trigger")).Select(l => l.Substring(l.IndexOf("round ")).TrimEnd(',', ' ')).OrderBy(l => l);
            Assert.Equal(Enumerable.Range(0, 20 * 4 * 25).Select(n => "round " + n / 100 + " thread " + n / 25 % 4 + " line " + n % 25 + ".").OrderBy(l => l), lines);
        }
        finally
        {
            File.Delete(filePath);
            // Restores default settings so later tests start from the default level.
            new LoggerSettingsStore().Save(new LoggerSettings());
        }
    }

    [Fact]
    public void LoggerSettingsStoreSavesAndLoadsTheLevelAndDate()
    {
        var date = new DateTime(2026, 12, 24, 10, 0, 0, DateTimeKind.Utc);
        new LoggerSettingsStore().Save(new LoggerSettings() { Level = LogLevel.Debug, Troubleshooter_DisableVerboseLogDate = date });
        var loaded = new LoggerSettingsStore().Load();
        Assert.Equal(LogLevel.Debug, loaded.Level);
        Assert.Equal(date, loaded.Troubleshooter_DisableVerboseLogDate);

        // Resets to defaults, but only when the assertions above have passed.
        new LoggerSettingsStore().Save(new LoggerSettings());
    }

    [Fact]
    public void StringForLoggingComputerMasksTheFirstHalfOfTheKey()
    {
        var computer = new StringForLoggingComputer();
        // For a ten-character key, the first five characters are replaced by X in place within the
        // larger string.
        Assert.Equal("--LicenseKey \"XXXXXFGHIJ\"", computer.GetStringForLogging("--LicenseKey \"ABCDEFGHIJ\"", "ABCDEFGHIJ"));
        // For seven characters, four are masked: the masked half rounds up.
        Assert.Equal("XXXXEFG", computer.GetLicenseKeyOrTokenForLogging("ABCDEFG"));
        // An empty key leaves the text unchanged.
        Assert.Equal("no key", computer.GetStringForLogging("no key", ""));
    }

    class Sample { public string Name = "n"; public int Count { get; set; } = 2; }

    [Fact]
    public void ToStringConverterGivesJson()
    {
        Assert.Equal("{\"Name\":\"n\",\"Count\":2}", ToStringConverter.ToStringForLogging(new Sample()));
    }

    [Fact]
    public void ProcessMemoryDumperKeepsTenDumpsWhenTogetherTheyPass1GB()
    {
        // Twelve files of 100 MiB each, 1200 MiB together, named to match the cytalin*.dmp
        // pattern.
        var testDumps = Enumerable.Range(0, 12).Select(i => Path.Combine(Path.GetTempPath(), "cytalintest" + i + ".dmp")).ToList();
        // Deletes every other matching dump first, so only these twelve count toward the total.
        foreach (var dmp in Directory.GetFiles(Path.GetTempPath(), "cytalin*.dmp"))
            File.Delete(dmp);
        for (int i = 0; i < testDumps.Count; i++)
        {
            using (var fs = File.Create(testDumps[i]))
                fs.SetLength(100L * 1024 * 1024);
            // Write times one hour apart with index 0 the oldest, so the two oldest are the ones
            // expected to be removed.
            File.SetLastWriteTimeUtc(testDumps[i], new DateTime(2026, 1, 1).AddHours(i));
        }

        new ProcessMemoryDumper().CreateMemoryDump();

        Assert.Equal(new[] { false, false }, testDumps.Take(2).Select(File.Exists));
        Assert.All(testDumps.Skip(2), d => Assert.True(File.Exists(d)));
        testDumps.ForEach(File.Delete);
    }
}
