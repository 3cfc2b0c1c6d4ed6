/*
 * Console program that prints the product's resolved paths and writes a proxy setting, then reads
 * it back. It also logs one line through LoggerFactory and round-trips a string through the
 * configuration encryption. LoggingTests runs it and looks for its log line.
 */
using BrandingNS;
using Configuration;
using Configuration.Encryption;
using Configuration.Structs;
using Logging.Api;
using System;

// Shows the libraries to a caller: product paths, a stored setting, a log line, an encrypted string.
class Program
{
    static void Main()
    {
        var productPaths = new ProductPaths();
        Console.WriteLine("DATADIR:     " + productPaths.GetDirectoryPath(ProductPathSymbolicName.DATADIR));
        Console.WriteLine("Debug logs:  " + productPaths.GetDirectoryPath(ProductPathSymbolicName.DATADIR_DebugLogs));
        Console.WriteLine("Licence:     " + productPaths.GetFilePath(ProductPathSymbolicName.DATADIR_licenseDOTtxt));
        Console.WriteLine("Backup dir:  " + new ExoticDirectories().GetDataDir_Backup_Dir());

        var proxyServerStore = new ProxyServerStore();
        proxyServerStore.Write(new ProxyServerSetting() { Enabled = true, ServerNameOrAddress = "proxy.example", TcpPort = 8080 });
        // Read is expected to give back the setting written just above.
        Console.WriteLine("Proxy read back: " + proxyServerStore.Read());

        var logger = LoggerFactory.GetLogger(typeof(Program));
        // LoggingTests expects this message in the log file, with Main as the calling method.
        logger.Information("The library example ran.");
        Console.WriteLine("Logged a line to the log in " + System.IO.Path.GetTempPath());

        var encryption = new EncryptionForConfigurationFile();
        var encrypted = encryption.EncryptString("secret setting");
        // The encrypted text is printed next to its decryption, which should equal the input.
        Console.WriteLine("Encrypted: " + encrypted + "  decrypted: " + encryption.DecryptString(encrypted));
    }
}
