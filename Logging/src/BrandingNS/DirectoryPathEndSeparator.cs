/*
 * Strips all trailing primary and alternate directory separators from a path, so "a/b//" becomes
 * "a/b".
 */
using System.IO;

namespace BrandingNS
{
    internal class DirectoryPathEndSeparator
    {
        public static string TrimEnd(string directoryPath)
        {
            return directoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
