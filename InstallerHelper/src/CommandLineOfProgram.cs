/*
 * Answers questions about the process command line by searching the stored string: flags are plain
 * substring tests, and valued options are read as the text between an option's opening quote and
 * the next quote. Nothing is parsed up front, so each call searches the whole string again, and a
 * lone underscore as a value counts as empty.
 */
using Common.String;
using Logging.OP;
using System;

namespace InstallerHelper
{
    class CommandLineOfProgram
    {
        public CommandLineOfProgram(string commandLine)
        {
            this.commandLine = commandLine;
        }

        public string GetCommandLineForLogging()
        {
            string licenseKey = GetLicenseKey();
            return (new StringForLoggingComputer()).GetStringForLogging(this.commandLine, licenseKey);
        }

        public bool Is_ProductUpgrade()
        {
            // Only the exact form with the value quoted as "1" counts, so --ProductUpgrade "0" or
            // an unquoted 1 returns false.
            return this.commandLine.Contains("--ProductUpgrade \"1\"");
        }

        public string GetLicenseKey()
        {
            string result = new ExtractorFromString().GetStringBetween(this.commandLine, "--LicenseKey \"", "\"", true);
            result = this.ReplaceUnderscoreWithBlank(result);

            return result;
        }

        string ReplaceUnderscoreWithBlank(string text)
        {
            // A value of exactly "_" means no value; for example --LicenseKey "_" yields an empty
            // key, which the install flow treats like a missing key.
            if (text == "_")
                return string.Empty;

            return text;
        }

        public string Get_UILevelAsString()
        {
            string result = new ExtractorFromString().GetStringBetween(this.commandLine, "--UILevel \"", "\"", true);
            result = ReplaceUnderscoreWithBlank(result);
            return result;
        }

        public bool IsSilent()
        {
            // An upgrade counts as silent regardless of UILevel; otherwise only a UILevel value
            // equal to the text "2" does.
            if (Is_ProductUpgrade())
            {
                return true;
            }
            
            return Get_UILevelAsString() == 2.ToString();
        }

        public bool Is_Install()
        {
            // https://learn.microsoft.com/en-us/windows/win32/msi/command-line-options
            return this.commandLine.Contains("--Install");
        }

        public bool Is_AllowOffline()
        {
            return this.commandLine.Contains("--AllowOffline \"1\"");
        }

        public bool Is_Uninstall()
        {
            return this.commandLine.Contains("--Uninstall");
        }

        public bool Is_Interactive()
        {
            return this.commandLine.Contains("--Interactive");
        }

        public bool Is_StopOpmanagerexe()
        {
            return this.commandLine.Contains("--StopOpmanagerexe");
        }

        public bool Is_StopProductProcesses()
        {
            return this.commandLine.Contains("--StopProductProcesses");
        }

        readonly string commandLine;
    }
}
