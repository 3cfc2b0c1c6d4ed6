/*
 * Runs InstallerHandler.exe under mono as a separate process and checks what it leaves behind: its
 * exit code, its stderr, the files in DATADIR and its backup folder, and the lines the licence
 * server printed. The StandIns fixture starts that local server, points paths.txt at it, and puts
 * the commands folder first on the child's PATH. xUnit creates one StandIns per test class, so the
 * server and paths.txt last for all the tests and are undone in Dispose. The test class
 * constructor empties the data files before each test. Server output is checked with
 * WaitForServerLine, which polls rather than blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>
/// Starts the licence server stand-in and points DATADIR/paths.txt at it, as the README's start
/// command does; runs InstallerHandler.exe as the installer would.
/// </summary>
public class StandIns : IDisposable
{
    /// <summary>
    /// The test output folder; the programs and libuser32.so that the tests start are looked up
    /// here.
    /// </summary>
    public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>The cmd.exe and taskkill stand-ins, to put first on PATH.</summary>
    public static readonly string Commands = Path.GetFullPath(Path.Combine(Bin, "../../../../stubs/commands"));
    /// <summary>
    /// Absolute paths with a trailing slash, so files are named by plain concatenation such as
    /// DataDir + "license.txt".
    /// </summary>
    public static readonly string DataDir = "/usr/share/QuadaVia/BreachSim/";
    public static readonly string DataBakDir = "/usr/share/QuadaVia/BreachSim.bak/";
    readonly Process server;
    /// <summary>
    /// Filled on the callback thread of OutputDataReceived and read on the test thread, so every
    /// access takes the lock on the list itself.
    /// </summary>
    readonly List<string> serverLines = new List<string>();
    /// <summary>
    /// Null when no paths.txt existed before, which tells Dispose to delete the file instead of
    /// restoring it.
    /// </summary>
    readonly string pathsTxtBefore;

    public StandIns()
    {
        // The port is the server's only argument and must match the Licenses_Url written below.
        server = Process.Start(new ProcessStartInfo("mono", Path.Combine(Bin, "LicenseServer.exe") + " 18765") { UseShellExecute = false, RedirectStandardOutput = true });
        server.OutputDataReceived += (s, e) => { lock (serverLines) if (e.Data != null) serverLines.Add(e.Data); };
        server.BeginOutputReadLine();
        // Waits until the server has printed its listening line, so no request from a test can
        // arrive before the listener has started; after about 10 seconds it goes on with a null
        // result.
        WaitForServerLine("listening");
        Directory.CreateDirectory(DataDir);
        pathsTxtBefore = File.Exists(DataDir + "paths.txt") ? File.ReadAllText(DataDir + "paths.txt") : null;
        // Replaces the whole file with one Licenses_Url line, so the handler's licence and
        // call-home requests go to the local server.
        File.WriteAllText(DataDir + "paths.txt", "Licenses_Url=http://127.0.0.1:18765/bsim\n");
    }

    /// <summary>
    /// Polls up to 100 times, 100 ms apart (about 10 seconds), and returns the last line containing
    /// text, so when lines repeat the newest wins. It returns null on timeout, which callers catch
    /// with Assert.NotNull or Assert.Contains. The list is never cleared, so lines printed during
    /// earlier tests of the class also match.
    /// </summary>
    public string WaitForServerLine(string text)
    {
        for (int i = 0; i < 100; i++, Thread.Sleep(100))
            lock (serverLines)
                if (serverLines.Any(l => l.Contains(text)))
                    return serverLines.Last(l => l.Contains(text));
        return null;
    }

    public static Process StartWithStandIns(string program, string arguments, string workingDirectory = null)
    {
        var startInfo = new ProcessStartInfo("mono", Path.Combine(Bin, program) + " " + arguments)
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true, WorkingDirectory = workingDirectory ?? Bin };
        // The commands folder goes first, so its cmd.exe and taskkill are found before any others
        // of the same name; ':' is the Unix separator.
        startInfo.EnvironmentVariables["PATH"] = Commands + ":" + Environment.GetEnvironmentVariable("PATH");
        startInfo.EnvironmentVariables["LD_LIBRARY_PATH"] = Bin;
        // LD_PRELOAD loads libuser32.so into the mono process before other libraries, and
        // LD_LIBRARY_PATH lets the loader find libraries in Bin by name.
        startInfo.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Bin, "libuser32.so");
        return Process.Start(startInfo);
    }

    /// <summary>
    /// Returns only after the process has exited. Stdout is drained asynchronously while stderr is
    /// read to the end on this thread, so neither pipe can fill up and block the child. The stdout
    /// text itself is discarded.
    /// </summary>
    public static (int ExitCode, string Stderr) Run(string arguments, string workingDirectory = null)
    {
        using (var process = StartWithStandIns("InstallerHandler.exe", arguments, workingDirectory))
        {
            var stdout = process.StandardOutput.ReadToEndAsync();
            var stderr = process.StandardError.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, stderr);
        }
    }

    /// <summary>An argument as the installer passes it, quotes included: --LicenseKey "KEY".</summary>
    public static string Quoted(string value) => "\\\"" + value + "\\\"";

    /// <summary>
    /// File.Delete does nothing for a missing file, so this works whatever the previous test left
    /// behind; the backup folder is removed with all its contents.
    /// </summary>
    public static void ClearDataDir()
    {
        File.Delete(DataDir + "license.txt");
        File.Delete(DataDir + "supportedprotocols.json");
        if (Directory.Exists(DataBakDir)) Directory.Delete(DataBakDir, true);
    }

    /// <summary>
    /// Copies /bin/bash into a fresh temp folder under the name breachsim.exe, so lookups of
    /// processes by that name find it.
    /// </summary>
    public static Process StartProductProcess()
    {
        var directory = Path.Combine(Path.GetTempPath(), "product" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(directory);
        File.Copy("/bin/bash", Path.Combine(directory, "breachsim.exe"));
        // Ignores the gentle close, so that only the kill ends it and its child.
        var process = Process.Start(new ProcessStartInfo(Path.Combine(directory, "breachsim.exe"), "-c \"trap '' TERM; sleep 60; true\"") { UseShellExecute = false });
        // Gives bash time to start and set its trap before the caller tries to stop it.
        Thread.Sleep(300);
        return process;
    }

    public void Dispose()
    {
        server.Kill();
        if (pathsTxtBefore == null) File.Delete(DataDir + "paths.txt"); else File.WriteAllText(DataDir + "paths.txt", pathsTxtBefore);
    }
}

/// <summary>
/// IClassFixture shares one StandIns instance among all tests here and disposes it after the last
/// one.
/// </summary>
public class InstallerHandlerTests : IClassFixture<StandIns>
{
    readonly StandIns standIns;

    public InstallerHandlerTests(StandIns standIns)
    {
        this.standIns = standIns;
        // Runs before every test, since xUnit creates a new instance of the test class for each
        // test.
        StandIns.ClearDataDir();
    }

    [Fact]
    public void InstallWithARefusedKeyShowsTheErrorAndExits1()
    {
        // The server refuses every key it is asked about, and without --AllowOffline the install
        // cannot go on, so this run ends with the refusal.
        var (exitCode, stderr) = StandIns.Run("--Install --LicenseKey " + StandIns.Quoted("KEY-REFUSED") + " --UILevel " + StandIns.Quoted("2"));

        Assert.Equal(1, exitCode);
        Assert.Contains("Error! Could not validate the license key 'KEY-REFUSED'.", stderr);
        // The server prints the request body, which carries the key as a JSON field.
        Assert.NotNull(standIns.WaitForServerLine("\"LicenseKey\":\"KEY-REFUSED\""));
        Assert.False(File.Exists(StandIns.DataDir + "license.txt"));
    }

    [Fact]
    public void InstallOfflineStoresTheCommandLineKeyCallsHomeAndRestoresTheSettings()
    {
        // The backup is filled before the run. Afterwards the command-line key must win over the
        // backup's, the settings file must be moved back into DATADIR, and the backup folder must
        // be gone.
        Directory.CreateDirectory(StandIns.DataBakDir);
        File.WriteAllText(StandIns.DataBakDir + "license.txt", "KEY-FROM-BAK");
        File.WriteAllText(StandIns.DataBakDir + "supportedprotocols.json", "{\"IsFullTest\":false}");

        // --AllowOffline 1 lets the install finish even though the server refuses the key.
        var (exitCode, _) = StandIns.Run("--Install --LicenseKey " + StandIns.Quoted("KEY-OFFLINE") + " --UILevel " + StandIns.Quoted("2") + " --AllowOffline " + StandIns.Quoted("1"));

        Assert.Equal(0, exitCode);
        Assert.Equal("KEY-OFFLINE", File.ReadAllText(StandIns.DataDir + "license.txt"));
        Assert.Equal("{\"IsFullTest\":false}", File.ReadAllText(StandIns.DataDir + "supportedprotocols.json"));
        Assert.False(Directory.Exists(StandIns.DataBakDir));
        Assert.Contains("\"CallType\":\"PRODUCT_INSTALLED\"", standIns.WaitForServerLine("Call-home"));
    }

    [Fact]
    public void ProductUpgradeTakesTheKeyFromTheBackupWhenTheCommandLineHasNone()
    {
        Directory.CreateDirectory(StandIns.DataBakDir);
        File.WriteAllText(StandIns.DataBakDir + "license.txt", "KEY-FROM-BAK");

        // With no --LicenseKey, the upgrade flag makes the handler take license.txt from the
        // backup folder, and it still sends that key to the server.
        var (exitCode, _) = StandIns.Run("--Install --ProductUpgrade " + StandIns.Quoted("1"));

        Assert.Equal(0, exitCode);
        Assert.NotNull(standIns.WaitForServerLine("\"LicenseKey\":\"KEY-FROM-BAK\""));
        Assert.Equal("KEY-FROM-BAK", File.ReadAllText(StandIns.DataDir + "license.txt"));
    }

    [Fact]
    public void WithNoKeyOnTheCommandLineOrInTheBackupTheDialogAsksForIt()
    {
        // Started without Run so the test can type into the dialogs while the handler waits for
        // them; xdotool needs a running X display.
        using (var handler = StandIns.StartWithStandIns("InstallerHandler.exe", "--Install --AllowOffline " + StandIns.Quoted("1")))
        {
            // The first dialog and the two that follow a refused key.
            for (int i = 0; i < 3; i++, Thread.Sleep(1000))
            {
                // search --sync waits until a visible window with that title exists, then xdotool
                // focuses it and types the key; Return confirms it.
                Process.Start("xdotool", "search --sync --onlyvisible --name \"QuadaVia BreachSim\" windowfocus --sync type DIALOG-KEY").WaitForExit();
                Process.Start("xdotool", "key Return").WaitForExit();
            }
            // A ten-second limit, so a dialog left open fails the test instead of hanging it.
            Assert.True(handler.WaitForExit(10000));
            Assert.Equal(0, handler.ExitCode);
        }
        Assert.NotNull(standIns.WaitForServerLine("\"LicenseKey\":\"DIALOG-KEY\""));
        Assert.Equal("DIALOG-KEY", File.ReadAllText(StandIns.DataDir + "license.txt"));
    }

    [Fact]
    public void UninstallBacksUpKeyAndSettingsStopsTheProductAndRemovesTheInstallDir()
    {
        File.WriteAllText(StandIns.DataDir + "license.txt", "KEY-INSTALLED");
        File.WriteAllText(StandIns.DataDir + "supportedprotocols.json", "{}");
        // A fresh folder used as the handler's working directory; the install folder two levels
        // below it is expected to be deleted.
        var programFiles = Path.Combine(Path.GetTempPath(), "ProgramFiles" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(programFiles, "QuadaVia", "BreachSim"));
        File.WriteAllText(Path.Combine(programFiles, "QuadaVia", "BreachSim", "breachsim.exe"), "");
        var product = StandIns.StartProductProcess();

        var (exitCode, _) = StandIns.Run("--Uninstall", programFiles);

        Assert.Equal(0, exitCode);
        Assert.Equal("KEY-INSTALLED", File.ReadAllText(StandIns.DataBakDir + "license.txt"));
        Assert.Equal("{}", File.ReadAllText(StandIns.DataBakDir + "supportedprotocols.json"));
        // Checked at once, without waiting: the process ignores SIGTERM, so it must already have
        // been killed by the time the handler exits.
        Assert.True(product.HasExited);
        Assert.False(Directory.Exists(Path.Combine(programFiles, "QuadaVia", "BreachSim")));
        Assert.Contains("\"CallType\":\"PRODUCT_UNINSTALLED\"", standIns.WaitForServerLine("Call-home"));
    }

    [Fact]
    public void StopProductProcessesEndsTheProductAndExits0()
    {
        var product = StandIns.StartProductProcess();

        var (exitCode, _) = StandIns.Run("--StopProductProcesses");

        Assert.Equal(0, exitCode);
        // Allows up to 2 s for the product to end after the handler has exited.
        Assert.True(product.WaitForExit(2000));
    }
}
