/*
 * Reads key=value entries from a text file by plain substring search, loading the file once and
 * caching its content, and lets nonempty values from that file replace defaults given in code.
 */
using BrandingNS;
using Common.String;
using System.IO;


namespace Common.TextFile
{
    public class IniFile
    {
        readonly string filePath;
        string fileContent;

        public IniFile(string filePath)
        {
            this.filePath = filePath;
        }

        public string Read(string keyName)
        {
            var value = string.Empty;

            if (!File.Exists(filePath)) return value;
            // Content is read only while the cache is empty, so changes to the file after the
            // first nonempty read are not seen.
            if (string.IsNullOrEmpty(fileContent))
                fileContent = File.ReadAllText(filePath);
            // The key is searched as NewLine + key + "=", so it must begin a line that follows
            // another line; the value runs to the next NewLine, or to the end of the file when
            // none follows, and is not trimmed.
            value = new ExtractorFromString().GetStringBetween(fileContent, System.Environment.NewLine + keyName + "=", System.Environment.NewLine);

            return value;
        }


        public string Improve(string keyName, string initialValue)
        {
            var improvedValue = initialValue;
            var improvedValueFromIni = Read(keyName);
            if (!string.IsNullOrEmpty(improvedValueFromIni))
                improvedValue = improvedValueFromIni;

            return improvedValue;
        }


        public bool ImproveBoolean(string keyName, bool initialValue)
        {
            var improvedValue = initialValue;
            var improvedValueFromIni = Read(keyName);
            if (!string.IsNullOrEmpty(improvedValueFromIni))
                improvedValue = improvedValueFromIni.Equals(bool.TrueString, System.StringComparison.InvariantCultureIgnoreCase);

            return improvedValue;
        }
    }


    public class IniFilePath
    {
        public static readonly string ProductOverrideIni = new ExoticFiles().GetProductOverrideIniFilePath();
    }


    public class IniFile_Key
    {
        public const string Autoupdate_NewInstallerKitName = "Autoupdate_NewInstallerKitName";
        public const string Autoupdate_BaseUri = "Autoupdate_BaseUri";
        public const string Autoupdate_Token = "Autoupdate_Token";
        public const string Autoupdate_ResponseJson = "Autoupdate_ResponseJson";
        public const string Autoupdate_Channel = "Autoupdate_Channel";
        public const string Autoupdate_ProductVersionOnQuadaviaServer = "Autoupdate_ProductVersionOnQuadaviaServer";
        public const string NonAutoupdate_BaseUri = "NonAutoupdate_BaseUri";
    }
}
