using System;

namespace Configuration.Encryption
{
    /// <summary>
    /// Base-64 encoding gives off a lot of equal sample (eg ===). This comes in equal numbers across all strings.
    /// It is the first hint of a signature. This implements a best-effort attempt to remove it.
    /// </summary>
    internal class OnePass
    {
        /// <summary>
        /// Encrypt.
        /// </summary>
        /// <param name="text">The input the encrypt.</param>
        /// <returns>The encrypted text.</returns>
        public string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            if (text.Length < 2)
                return text;

            char firstChar = text[0];
            string textNoEquals = text.TrimEnd('=');
            int equalsCount = text.Length - textNoEquals.Length;
            string textNoEqualsOrFirstChar = textNoEquals.Substring(1);
            string equalsString = equalsCount.ToString();
            string result = $"{textNoEqualsOrFirstChar}{equalsString}{firstChar}";
            
            return result;
        }

        /// <summary>
        /// Decrypt.
        /// </summary>
        /// <param name="text">The input to decrypt.</param>
        /// <returns>The decrypted text.</returns>
        public string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            if (text.Length < 2)
                return text;

            char lastChar = text[text.Length - 1];
            int equalsCount = int.Parse(text[text.Length - 2].ToString());
            string result = $"{lastChar}{text.Remove(text.Length -2)}{new string('=', equalsCount)}";

            return result;
        }
    }
}
