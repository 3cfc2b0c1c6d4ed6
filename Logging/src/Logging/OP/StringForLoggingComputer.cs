/*
 * Masks a license key or token before logging by replacing its first half, rounded up, with X
 * characters, either on its own or wherever it occurs in a text.
 */
using System;

namespace Logging.OP
{
    public class StringForLoggingComputer
    {
        public string GetStringForLogging(string text, string licenseKeyOrToken)
        { 
            string ret = text;

            // Null or empty text or key returns the text unchanged.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(licenseKeyOrToken))
            {
                ret = text.Replace(licenseKeyOrToken, GetLicenseKeyOrTokenForLogging(licenseKeyOrToken));
            }

            return ret;
        }

        public string GetLicenseKeyOrTokenForLogging(string licenseKeyOrToken)
        {
            string ret = licenseKeyOrToken;
            if (!string.IsNullOrEmpty(licenseKeyOrToken))
            {
                // For example, 'ABCDEFG' has length 7, so 7 - 3 = 4 characters become X, giving
                // 'XXXXEFG'; a one-character key becomes 'X'.
                var firstHalfLicense = licenseKeyOrToken.Length / 2;
                var secondHalfLicense = licenseKeyOrToken.Length - firstHalfLicense;

                ret = "".PadLeft(secondHalfLicense, 'X') + licenseKeyOrToken.Substring(secondHalfLicense);
            }

            return ret;
        }
    }
}
