/*
 * Removes every character except ASCII letters and digits; 'C:\a.log' becomes 'Calog'.
 */
using System.Text.RegularExpressions;

namespace Logging.Misc
{
    class Ascii09AZazEncoding
    {
        public string FromString(string text)
        {
            var rgx = new Regex("[^a-zA-Z0-9]");
            return rgx.Replace(text, string.Empty);
        }
    }
}
