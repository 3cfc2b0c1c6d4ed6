/*
 * Bare file names, with no directory, for product executables and configuration files.
 * InstallDirOrBinariesDir strips the extension from InstallerHandlerExe to compare it with the
 * running process name.
 */
using Logging.Shared;

namespace BrandingNS
{
    public class ProductFileName
    {
        public const string MainAppExe = "breachsim.exe";
        public const string ScanningParametersXml = "scanningParameters.xml";
        public const string LoggersettingsXml = "loggersettings.xml";
        public const string UpdaterExe = "bsimupdater.exe";
        public const string TroubleshooterExe = "bsimtroubleshooter.exe";
        public const string InstallerHandlerExe = "InstallerHandler.exe";
        public const string ProductdebugXml = "productdebug.xml";
        public const string ProxyTxt = "proxy.txt";
        public const string ProductOverrideIni = "ProductOverride.ini";
    }
}
