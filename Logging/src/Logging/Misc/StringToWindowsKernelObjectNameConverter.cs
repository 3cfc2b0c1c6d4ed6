/*
 * Turns arbitrary text, such as a file path, into a Windows kernel object name: only ASCII letters
 * and digits are kept, the result is capped at 200 characters, and a Global or Local prefix is
 * added. The combined method probes each namespace by creating and disposing a mutex with that
 * name. It prefers Global and falls back to Local when access is denied.
 */
using System.Threading;

namespace Logging.Misc
{
    public class StringToWindowsKernelObjectNameConverter
    {
        public string ToKernelObjectNameInGlobalNamespace(string text)
        {
            var ascii09AZazEncoding = new Ascii09AZazEncoding();
            var encodedText = ascii09AZazEncoding.FromString(text);
            if (!string.IsNullOrEmpty(encodedText))
            {
                // For example, 'C:\Temp\cytalinsetup.log' becomes 'Global\CTempcytalinsetuplog'.
                // Paths that differ only in punctuation, or only beyond 200 kept characters, share
                // one name and therefore one lock.
                if (encodedText.Length > 200)
                    encodedText = encodedText.Substring(0, 200);
                return "Global\\" + encodedText;
            }

            // Text with no letters or digits, including an empty string, maps to a fixed name.
            return "Global\\ConvertToKernelObjectNameInGlobalNamespaceError";
        }

        public string ToKernelObjectNameInLocalNamespace(string text)
        {
            var ascii09AZazEncoding = new Ascii09AZazEncoding();
            var encodedText = ascii09AZazEncoding.FromString(text);
            if (!string.IsNullOrEmpty(encodedText))
            {
                if (encodedText.Length > 200)
                    encodedText = encodedText.Substring(0, 200);
                return "Local\\" + encodedText;
            }

            return "Local\\ConvertToKernelObjectNameInGlobalNamespaceError";
        }

        public string ToKernelObjectNameInGlobalOrLocalNamespace(string text)
        {
            var name = string.Empty;
            
            if (string.IsNullOrEmpty(name))
            {
                var n = new StringToWindowsKernelObjectNameConverter().ToKernelObjectNameInGlobalNamespace(text);
                try
                {
                    // Only UnauthorizedAccessException moves on to the next namespace; any other
                    // exception propagates.
                    using (new Mutex(false, n))
                    {
                        name = n;
                    }
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }

            if (string.IsNullOrEmpty(name))
            {
                // https://docs.microsoft.com/en-us/windows/win32/cossdk/mutex-name-syntax
                // https://docs.microsoft.com/en-us/windows/win32/api/synchapi/nf-synchapi-createmutexa
                // https://docs.microsoft.com/en-us/windows/win32/termserv/kernel-object-namespaces
                var n = new StringToWindowsKernelObjectNameConverter().ToKernelObjectNameInLocalNamespace(text);
                try
                {
                    using (new Mutex(false, n))
                    {
                        name = n;
                    }
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }

            // The result is empty when both namespaces were denied.
            return name;
        }
    }
}
