/*
 * Service and web addresses as static properties with defaults. The static constructor runs on
 * first use of the type and may replace any of them from key=value lines, matching keys to public
 * static property names through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace BrandingNS
{
    public class Urls
    {
        public static string  QuadaviaDotCom        { get; private set; } = "https://www.company.example";

        public static string  Licenses_Url         { get; private set; } = "https://auth.company.example/bsim";
        public static string StartTestUrl          { get; private set; } = "https://breachsim.company.example/api";
        public static string GetResultsUrl         { get; private set; } = "https://breachsim.company.example/api/res";
        public static string ProductManualUrl      { get; private set; } = "https://support.company.example/breachsim-guide";

        public static string ChecksumUrl           { get; private set; } = "https://breachsim.company.example/downloads/checksum.txt";

        // Product page
        public static string ProductPageUrl        { get; private set; } = "https://www.company.example/free-tools/breach-sim";


        // The file "paths.txt" in the data directory can be used to override URLs.
        static Urls()
        {
            // Every exception is swallowed so a bad file or path lookup never makes the type
            // unusable; properties not yet overridden keep their defaults.
            try
            {
                string file = Path.Combine(new ProductPaths().GetDirectoryPath(ProductPathSymbolicName.DATADIR), "paths.txt");

                if (!File.Exists(file))
                {
                    return;
                }

                // A repeated key keeps the value from its last line.
                Dictionary<string, string> values = new Dictionary<string, string>();

                var lines = File.ReadAllLines(file);
                foreach (var l in lines)
                {
                    if (string.IsNullOrWhiteSpace(l))
                    {
                        continue;
                    }

                    // Splitting at the first '=' only keeps a value containing '=' whole.
                    var keyValue = l.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // With RemoveEmptyEntries, a line without '=', or a line like "key=" or
                    // "=value", yields one entry and fails this check.
                    if (keyValue.Length != 2)
                    {
                        // One malformed line abandons the whole file, so no override is applied at
                        // all.
                        return;
                    }

                    // Keys are trimmed and lowercased to match property names case-insensitively,
                    // so "StartTestUrl = x" sets StartTestUrl to x. Values are only trimmed, not
                    // validated.
                    values[keyValue[0].Trim().ToLowerInvariant().Trim()] = keyValue[1].Trim();
                }

                PropertyInfo[] infos = typeof(Urls).GetProperties(BindingFlags.Static | BindingFlags.Public);
                foreach (PropertyInfo info in infos)
                {
                    // Reflection can set these despite the private setters, and keys that name no
                    // property are ignored.
                    if (values.TryGetValue(info.Name.ToLowerInvariant(), out string value))
                    {
                        info.SetValue(null, value);
                    }
                }
            }
            catch
            {
            }
        }

    }
}
