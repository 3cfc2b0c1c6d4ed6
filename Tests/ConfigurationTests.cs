/*
 * Exercises the configuration stores: StoreInDataDir and StoreInTextFile for raw text, with
 * ObjectStore, ImageStore, ProxyServerStore and SupportedProtocolsStore on top. Also checks the
 * string encryption for configuration files. Some tests use a fresh temp folder. The
 * StoreInTextFile, proxy and supported-protocols tests write the real product data files and
 * remove them again by their end.
 */
using BrandingNS;
using Configuration;
using Configuration.Encryption;
using Configuration.Enums;
using Configuration.Structs;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ConfigurationTests
{
    /// <summary>
    /// The folder is only named here, never created beforehand.
    /// </summary>
    static string NewTempDirectory() => Path.Combine(Path.GetTempPath(), "configtest" + Guid.NewGuid().ToString("N"));

    [Fact]
    public void StoreInDataDirWritesReadsAndDeletesOnEmptyText()
    {
        var directory = NewTempDirectory();
        var store = new StoreInDataDir(directory, ProductPathSymbolicName.DATADIR_licenseDOTtxt);

        // An absent file reads as empty.
        Assert.Equal(string.Empty, store.ReadString());
        // The folder does not exist yet, so the write must create it.
        Assert.True(store.WriteString("KEY-1"));
        Assert.Equal("KEY-1", File.ReadAllText(Path.Combine(directory, "license.txt")));
        Assert.Equal("KEY-1", store.ReadString());
        // Writing empty text deletes the file instead of leaving an empty one.
        Assert.True(store.WriteString(string.Empty));
        Assert.False(File.Exists(Path.Combine(directory, "license.txt")));
    }

    [Fact]
    public void StoreInTextFileWritesAndReadsTheProductFile()
    {
        var store = new StoreInTextFile(ProductPathSymbolicName.DATADIR_General_domainControllerDOTtxt);
        Assert.True(store.Write("dc01"));
        // The store writes the product's real path for that symbolic name.
        Assert.Equal("dc01", File.ReadAllText(new ProductPaths().GetFilePath(ProductPathSymbolicName.DATADIR_General_domainControllerDOTtxt)));
        Assert.Equal("dc01", store.Read());
        File.Delete(store.GetFilePath());
        // Once the file is gone, Read gives empty.
        Assert.Equal(string.Empty, store.Read());
    }

    [Fact]
    public void ObjectStoreKeepsAnObjectAsJson()
    {
        var directory = NewTempDirectory();
        var store = new ObjectStore<SupportedProtocol>(new StoreInDataDir(directory, ProductPathSymbolicName.DATADIR_customouDOTjson));
        // No file reads as null.
        Assert.Null(store.Read());
        store.Write(new SupportedProtocol() { Type = ProtocolType.FTP, Ports = "21", Enabled = true });
        // The enum is written as its number, so FTP appears as 3.
        Assert.Equal("{\"Type\":3,\"Ports\":\"21\",\"Enabled\":true}", File.ReadAllText(Path.Combine(directory, "customou.json")));
        Assert.Equal("21", store.Read().Ports);

        File.WriteAllText(Path.Combine(directory, "customou.json"), "not json");
        // Text that is not JSON also reads as null, not as an exception.
        Assert.Null(store.Read());
    }

    [Fact]
    public void ImageStoreKeepsBytesAsBase64()
    {
        var store = new ImageStore(new StoreInDataDir(NewTempDirectory(), ProductPathSymbolicName.DATADIR_tokenDOTdat));
        // No file gives an empty array, not null.
        Assert.Empty(store.Read());
        store.Write(new byte[] { 1, 2, 255 });
        // All byte values, 255 included, survive the round trip.
        Assert.Equal(new byte[] { 1, 2, 255 }, store.Read());
    }

    [Fact]
    public void ProxyServerStoreKeepsAnEnabledProxyAndDeletesADisabledOne()
    {
        var store = new ProxyServerStore();
        store.Write(new ProxyServerSetting() { Enabled = true, ServerNameOrAddress = "proxy.local", TcpPort = 3128 });
        // An enabled proxy is stored as host:port.
        Assert.Equal("proxy.local:3128", File.ReadAllText(new ProductPaths().GetFilePath(ProductPathSymbolicName.DATADIR_proxyDOTtxt)));
        var read = store.Read();
        Assert.True(read.Enabled);
        Assert.Equal(("proxy.local", (ushort)3128), (read.ServerNameOrAddress, read.TcpPort));

        // A disabled proxy deletes the file, and a missing file reads back as disabled.
        store.Write(new ProxyServerSetting() { Enabled = false });
        Assert.False(File.Exists(new ProductPaths().GetFilePath(ProductPathSymbolicName.DATADIR_proxyDOTtxt)));
        Assert.False(store.Read().Enabled);
    }

    [Fact]
    public void SupportedProtocolsStoreGivesTheDefaultWhenTheFileIsAbsent()
    {
        var store = new SupportedProtocolsStore();
        // Deleting first makes Read fall back to the default: a full test with HTTP, HTTPS, ICMP
        // and DNS in that order.
        File.Delete(new ProductPaths().GetFilePath(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson));
        var setting = store.Read();
        Assert.True(setting.IsFullTest);
        Assert.Equal(new[] { ProtocolType.HTTP, ProtocolType.HTTPS, ProtocolType.ICMP, ProtocolType.DNS }, setting.Protocols.Select(p => p.Type).ToArray());

        setting.IsFullTest = false;
        // Dropping HTTP leaves 3 protocols, and that change must survive the write and read.
        setting.Protocols.RemoveAt(0);
        store.Write(setting);
        var read = store.Read();
        Assert.False(read.IsFullTest);
        Assert.Equal(3, read.Protocols.Count);
        // Removed so that later reads see the default again.
        File.Delete(new ProductPaths().GetFilePath(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson));
    }

    [Fact]
    public void EncryptionForConfigurationFileRoundTripsAndLeavesOtherTextAlone()
    {
        var encryption = new EncryptionForConfigurationFile();
        var encrypted = encryption.EncryptForConfigFile("p@ss word ü");
        // Encrypted text carries a ||| prefix and no = characters.
        Assert.StartsWith("|||", encrypted);
        Assert.DoesNotContain("=", encrypted);
        // EncryptString passes already-encrypted text through unchanged, so a value is not
        // encrypted twice.
        Assert.Equal(encrypted, encryption.EncryptString(encrypted));
        // Decryption round-trips the text, ü included, and text without the prefix comes back as
        // given.
        Assert.Equal("p@ss word ü", encryption.DecryptString(encrypted));
        Assert.Equal("plain", encryption.DecryptString("plain"));
    }
}
