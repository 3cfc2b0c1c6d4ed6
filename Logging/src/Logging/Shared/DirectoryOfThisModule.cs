/*
 * Finds where the executing assembly's file lives from its CodeBase URI, unescaping characters
 * such as %20, and returns the directory with a trailing separator.
 */
using System.IO;
using System.Reflection;

namespace Logging.Shared
{
    public class DirectoryOfThisModule
    {
        public string GetDirectoryOfThisModule()
        {
            return Path.GetDirectoryName(GetFilePathOfThisModule()) + Path.DirectorySeparatorChar;
        }

        internal string GetFilePathOfThisModule()
        {
            var uri = new System.UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return System.Uri.UnescapeDataString(uri.Path);
        }
    }
}
