/*
 * Strips all trailing primary and alternate directory separators, so on Windows "C:\A\/" becomes
 * "C:\A".
 */
using System;
using System.IO;

namespace BrandingNS
{
    public class DirectoryPathEndSeparator
    {
        public static string TrimEnd(string directoryPath)
        {
            return directoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
