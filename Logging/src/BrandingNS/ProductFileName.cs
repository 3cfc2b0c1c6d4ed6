/*
 * Plain file-name constants with no directory part; combine them with a folder before opening a
 * file.
 */
namespace BrandingNS
{
    internal class ProductFileName
    {
        public const string MainAppExe = "breachsim.exe";
        public const string ScanningParametersXml = "scanningParameters.xml";
        public const string LoggersettingsXml = "loggersettings.xml";
        public const string UpdaterExe = "bsimupdater.exe";
        public const string TroubleshooterExe = "bsimtroubleshooter.exe";
        /// <summary>
        /// InstallDirOrBinariesDir compares this name, minus its extension, with the current
        /// process name.
        /// </summary>
        public const string InstallerHandlerExe = "InstallerHandler.exe";
        public const string ProductdebugXml = "productdebug.xml";
        public const string ProxyTxt = "proxy.txt";
        public const string ProductOverrideIni = "ProductOverride.ini";
    }
}
