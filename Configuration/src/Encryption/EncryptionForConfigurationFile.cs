/*
 * Encodes text as UTF-8 bytes, then Base64, then the OnePass rearrangement, and wraps the result
 * in leading and trailing "|||" markers so that DecryptString can recognise it and undo the steps
 * in reverse order. The two wrapper methods encode only when ProductDebug reports a public
 * installer release. Otherwise they return the text unchanged.
 */
using Logging.Misc;
using System;

namespace Configuration.Encryption
{
    public class EncryptionForConfigurationFile
    {
        public string EncryptString(string text)
        {
            string result = text;

            // Input that already starts with the marker is returned as is, so repeated calls don't
            // nest markers.
            if (!text.StartsWith("|||"))
            {
                result = "|||" + new OnePass().Encrypt(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text))) + "|||";
            }

            return result;
        }

        public string EncryptForLogging(string text)
        {
            bool isPublicSigned = new ProductDebug().GetIsInstallerPublicRelease();
            if (isPublicSigned)
            {
                return EncryptString(text);
            }
            return text;
        }

        public string EncryptForConfigFile(string text)
        {
            bool isPublicSigned = new ProductDebug().GetIsInstallerPublicRelease();
            if (isPublicSigned)
            {
                return EncryptString(text);
            }
            return text;
        }

        public string DecryptString(string input)
        {
            string result = input;

            // Both markers must be present. Trimming removes every '|' at either end, and Base64
            // and OnePass output never contain '|', so only the markers are dropped.
            if (input.StartsWith("|||") &&
                input.EndsWith("|||"))
            {
                result =
                    System.Text.Encoding.UTF8.GetString(
                        Convert.FromBase64String(
                            new OnePass().Decrypt(input.TrimStart('|').TrimEnd('|'))));
            }

            return result;
        }
    }
}
