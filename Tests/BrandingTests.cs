/*
 * Checks how ProductPaths maps symbolic names to folders and files below the common application
 * data folder and beside the test binaries. Also checks how the backup, parent and override-ini
 * paths are derived, and how a paths.txt in the data folder changes the URLs that Urls exposes.
 * The URL tests write paths.txt, read Urls in a fresh AppDomain, and then put the file back as it
 * was.
 */
using BrandingNS;
using System;
using System.IO;
using Xunit;

public class BrandingTests
{
    /// <summary>
    /// The expected data folder, ending in a separator as GetDirectoryPath returns it.
    /// </summary>
    static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuadaVia", "BreachSim") + Path.DirectorySeparatorChar;
    /// <summary>
    /// CodeBase is a file URI, so LocalPath turns it into a path; install-folder files are expected
    /// beside the test assembly.
    /// </summary>
    static readonly string BinariesDir = Path.GetDirectoryName(new Uri(typeof(BrandingTests).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar;

    [Fact]
    public void ProductPathsResolveSymbolicNames()
    {
        var productPaths = new ProductPaths();
        Assert.Equal(DataDir, productPaths.GetDirectoryPath(ProductPathSymbolicName.DATADIR));
        Assert.Equal(DataDir + "DebugLogs" + Path.DirectorySeparatorChar, productPaths.GetDirectoryPath(ProductPathSymbolicName.DATADIR_DebugLogs));
        // DOT in a symbolic name stands for the dot of the file name and underscores for folder
        // levels: DATADIR_General_domainControllerDOTtxt is General\domainController.txt below the
        // data folder.
        Assert.Equal(Path.Combine(DataDir, "General", "domainController.txt"), productPaths.GetFilePath(ProductPathSymbolicName.DATADIR_General_domainControllerDOTtxt));
        Assert.Equal(BinariesDir + "bsimtroubleshooter.exe", productPaths.GetFilePath(ProductPathSymbolicName.INSTALLDIR_bsimtroubleshooterDOTexe));
        Assert.Equal("scheduledScanRecurrencev1.json", productPaths.GetFileName(ProductPathSymbolicName.DATADIR_Recurrences_scheduledScanRecurrencev1DOTjson));
        Assert.Equal("DebugLogs", productPaths.GetDirectoryName(ProductPathSymbolicName.DATADIR_DebugLogs));
        // For DATADIR itself the name is the last folder of the data path.
        Assert.Equal("BreachSim", productPaths.GetDirectoryName(ProductPathSymbolicName.DATADIR));
    }

    [Fact]
    public void ProductPathsRefuseTheWrongKindAndLeaveUnknownNamesEmpty()
    {
        var productPaths = new ProductPaths();
        // Asking for a file by a folder's name, or for a folder by a file's name, throws
        // ArgumentException, while an undefined value such as 999 gives an empty path.
        Assert.Throws<ArgumentException>(() => productPaths.GetFilePath(ProductPathSymbolicName.DATADIR_Cache));
        Assert.Throws<ArgumentException>(() => productPaths.GetFileName(ProductPathSymbolicName.DATADIR));
        Assert.Throws<ArgumentException>(() => productPaths.GetDirectoryPath(ProductPathSymbolicName.DATADIR_licenseDOTtxt));
        Assert.Throws<ArgumentException>(() => productPaths.GetDirectoryName(ProductPathSymbolicName.DATADIR_licenseDOTtxt));
        Assert.Equal(string.Empty, productPaths.GetDirectoryPath((ProductPathSymbolicName)999));
    }

    [Fact]
    public void ExoticDirectoriesAndFilesSitBesideTheProductFolders()
    {
        // The backup folder is the data folder's path with .bak appended and no ending separator,
        // and its parent keeps one. The override ini sits in the folder above the binaries.
        Assert.Equal(DataDir.TrimEnd(Path.DirectorySeparatorChar) + ".bak", new ExoticDirectories().GetDataDir_Backup_Dir());
        Assert.Equal(Path.GetDirectoryName(DataDir.TrimEnd(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar, new ExoticDirectories().GetDataDir_Parent_Dir());
        Assert.Equal(Path.Combine(Path.GetDirectoryName(BinariesDir.TrimEnd(Path.DirectorySeparatorChar)), "bsimProductOverride.ini"), new ExoticFiles().GetProductOverrideIniFilePath());
    }

    /// <summary>
    /// Runs inside the fresh domain; DoCallBack returns nothing, so the URLs travel back through
    /// the domain's data slots.
    /// </summary>
    static void ReadUrls()
    {
        AppDomain.CurrentDomain.SetData("Licenses_Url", Urls.Licenses_Url);
        AppDomain.CurrentDomain.SetData("GetResultsUrl", Urls.GetResultsUrl);
    }

    static (string, string) UrlsInNewAppDomain(string pathsTxt)
    {
        // This is the real data folder, so any earlier paths.txt is kept and restored in finally.
        var pathsTxtPath = Path.Combine(DataDir, "paths.txt");
        var before = File.Exists(pathsTxtPath) ? File.ReadAllText(pathsTxtPath) : null;
        Directory.CreateDirectory(DataDir);
        File.WriteAllText(pathsTxtPath, pathsTxt);
        // Each AppDomain has its own static state, so Urls is evaluated there afresh after
        // paths.txt has been written.
        var domain = AppDomain.CreateDomain("urls", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(ReadUrls);
            return ((string)domain.GetData("Licenses_Url"), (string)domain.GetData("GetResultsUrl"));
        }
        finally
        {
            // The domain is unloaded before the file is restored or deleted.
            AppDomain.Unload(domain);
            if (before == null) File.Delete(pathsTxtPath); else File.WriteAllText(pathsTxtPath, before);
        }
    }

    [Fact]
    public void PathsTxtInTheDataFolderOverridesUrlsByName()
    {
        // Names match ignoring case, and spaces around name and value are dropped. An unknown name
        // is ignored, and GetResultsUrl keeps its default.
        Assert.Equal(("http://127.0.0.1:1/licence", "https://breachsim.company.example/api/res"),
            UrlsInNewAppDomain(" licenses_url = http://127.0.0.1:1/licence\nUnknownUrl=x\n"));
    }

    [Fact]
    public void OneMalformedLineInPathsTxtLeavesEveryDefault()
    {
        // The second line has no '=', and then neither line applies, not even the well-formed
        // first one.
        Assert.Equal(("https://auth.company.example/bsim", "https://breachsim.company.example/api/res"),
            UrlsInNewAppDomain("Licenses_Url=http://127.0.0.1:1/licence\nGetResultsUrl http://a/\n"));
    }
}
