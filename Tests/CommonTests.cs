/*
 * Pins down the string helpers, the ini reader, the thread starter, the process-path helpers and
 * BestEffortFileManagement through concrete inputs and outputs. The expected values double as
 * worked examples of each helper's edge cases. The files and folders made here get unique names
 * under the temp folder.
 */
using Common.FileSystem;
using Common.Process;
using Common.String;
using Common.TextFile;
using Common.Thread;
using BrandingNS;
using System;
using System.IO;
using System.Threading;
using Xunit;

public class CommonTests
{
    [Fact]
    public void ExtractorFromStringFindsAndSplitsText()
    {
        var extractor = new ExtractorFromString();
        // GetStringBetween takes the text after the first start marker up to the end marker, here
        // KEY. With no end marker it returns the rest of the text.
        Assert.Equal("KEY", extractor.GetStringBetween("--LicenseKey \"KEY\" --UILevel \"2\"", "--LicenseKey \"", "\""));
        Assert.Equal("KEY", extractor.GetStringBetween("--LicenseKey \"KEY", "--LicenseKey \"", "\""));
        // With the last argument false, a missing end marker gives empty instead of the rest.
        Assert.Equal(string.Empty, extractor.GetStringBetween("--LicenseKey \"KEY", "--LicenseKey \"", "\"", false));
        // With no start marker the result is empty.
        Assert.Equal(string.Empty, extractor.GetStringBetween("--Install", "--LicenseKey \"", "\""));
        // The three Split methods differ in the separator they split at and where it goes: the
        // first one with the rest after it, the last one with the last part after it, or the first
        // one kept at the start of the rest.
        Assert.Equal(Tuple.Create("host", "8080"), extractor.SplitFirst_RestStartsAfterSeparator("host:8080", ":"));
        Assert.Equal(Tuple.Create("a:b", "c"), extractor.SplitRest_LastStartsAfterSeparator("a:b:c", ":"));
        Assert.Equal(Tuple.Create("a", ":b"), extractor.SplitFirst_RestBeginsWithSeparator("a:b", ":"));
        // GetStringAfter splits at the first =, so k=v=w gives v=w.
        Assert.Equal("v=w", extractor.GetStringAfter("k=v=w", "="));
        // The _Nothrow variants clamp the count, so asking for 5 end characters of abc gives abc.
        Assert.Equal("ab", extractor.GetBeginning_Nothrow("abc", 2));
        Assert.Equal("abc", extractor.GetEnd_Nothrow("abc", 5));
        // GetLines accepts both CRLF and LF and gives no empty entry for the final line break.
        Assert.Equal(new[] { "a", "b", "c" }, extractor.GetLines("a\r\nb\nc\n"));
    }

    [Fact]
    public void StringReplacerReplacesBetweenMarkers()
    {
        var replacer = new StringReplacer();
        // Only the text between the markers changes. With no end marker the rest after [ is
        // replaced, and with no start marker the input comes back unchanged.
        Assert.Equal("key=[new] rest", replacer.ReplaceStringBetween("key=[old] rest", "[", "]", "new"));
        Assert.Equal("key=[new", replacer.ReplaceStringBetween("key=[old", "[", "]", "new"));
        Assert.Equal("no markers", replacer.ReplaceStringBetween("no markers", "[", "]", "new"));
    }

    [Fact]
    public void IniFileReadsAndImprovesValues()
    {
        var filePath = Path.GetTempFileName();
        File.WriteAllText(filePath, "[Product]" + Environment.NewLine + "Autoupdate_Channel=beta" + Environment.NewLine + "Flag=True" + Environment.NewLine);
        var ini = new IniFile(filePath);
        Assert.Equal("beta", ini.Read(IniFile_Key.Autoupdate_Channel));
        // Improve returns the file's value when the key is present and the given default when it
        // is not, as the next line shows.
        Assert.Equal("beta", ini.Improve(IniFile_Key.Autoupdate_Channel, "stable"));
        Assert.Equal("stable", ini.Improve(IniFile_Key.Autoupdate_BaseUri, "stable"));
        // ImproveBoolean parses the stored True.
        Assert.True(ini.ImproveBoolean("Flag", false));
        // A missing file reads as empty rather than throwing.
        Assert.Equal(string.Empty, new IniFile(filePath + ".absent").Read("Flag"));
        Assert.Equal(new ExoticFiles().GetProductOverrideIniFilePath(), IniFilePath.ProductOverrideIni);
    }

    [Fact]
    public void ThreadStarterRunsTheEntryWithTokenAndObject()
    {
        CancellationTokenAndObject received = null;
        using (var source = new CancellationTokenSource())
        {
            // The entry receives one CancellationTokenAndObject carrying the token given to the
            // constructor and the object given to Start.
            var starter = new ThreadStarter(o => received = (CancellationTokenAndObject)o, source.Token, "test thread");
            starter.Start("payload");
            // The asserts come after EndStop, so they rely on it having waited for the entry to
            // finish.
            starter.EndStop();
            Assert.Equal("payload", received.Obj);
            Assert.Equal(source.Token, received.CancellationToken);
        }
    }

    [Fact]
    public void ExecutableOfThisProcessGivesTheRunningProgramAndItsFolder()
    {
        var executable = new ExecutableOfThisProcess().GetFullPathOfExecutableOfThisProcess();
        Assert.True(File.Exists(executable));
        // The folder comes with an ending separator, and DirectoryName_EnsureHasEndingSeparator
        // adds one only when it is missing.
        Assert.Equal(Path.GetDirectoryName(executable) + Path.DirectorySeparatorChar, new ExecutableOfThisProcess().GetDirectoryOfExecutableOfThisProcess());
        Assert.Equal("/a/", new DirectoryNameWithEndingSeparator().DirectoryName_EnsureHasEndingSeparator("/a"));
        Assert.Equal("/a/", new DirectoryNameWithEndingSeparator().DirectoryName_EnsureHasEndingSeparator("/a/"));
    }

    [Fact]
    public void BestEffortFileManagementCopiesFoldersAndReportsFailuresWithoutThrowing()
    {
        // A GUID in the name keeps parallel or repeated runs apart.
        var source = Path.Combine(Path.GetTempPath(), "besteffort" + Guid.NewGuid().ToString("N"));
        var destination = source + ".copy";
        Directory.CreateDirectory(Path.Combine(source, "sub"));
        File.WriteAllText(Path.Combine(source, "sub", "a.log"), "a");
        File.WriteAllText(Path.Combine(source, "b.txt"), "b");
        var fileManagement = new BestEffortFileManagement();

        // Only *.log files are copied, with their sub folder recreated; b.txt is left out.
        Assert.True(fileManagement.TryCopyFilesInDirectoryRecursive(source, "*.log", destination));
        Assert.Equal("a", File.ReadAllText(Path.Combine(destination, "sub", "a.log")));
        Assert.False(File.Exists(Path.Combine(destination, "b.txt")));
        // A missing source file and a missing source folder both give false without throwing.
        Assert.False(fileManagement.TryCopyFile(Path.Combine(source, "absent"), Path.Combine(destination, "absent")));
        Assert.False(fileManagement.TryCopyFilesInDirectoryRecursive(source + ".absent", "*", destination));
        // Two tries each; as subfolders of the temp folder, neither equals a root or a special
        // folder.
        Assert.True(fileManagement.TryDeleteDirectoryRecursive(source, 2) && fileManagement.TryDeleteDirectoryRecursive(destination, 2));
        Assert.False(Directory.Exists(source) || Directory.Exists(destination));
    }
}
