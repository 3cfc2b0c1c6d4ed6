/*
 * Nests each underscore-separated part of remaining under directory and appends a separator, so
 * "A_B" under "C:\D\" gives "C:\D\A\B\".
 */
using System;
using System.IO;

namespace BrandingNS
{
    internal class UnderscoredPathToPath
    {
        public string ConvertUnderscoredPathToPath(string directory, string remaining)
        {
            // The remaining variable will be something like: DIR1_DIR2

            string path = directory;

            foreach (var item in remaining.Split('_'))
            {
                path = Path.Combine(path, item);
            }

            return path + Path.DirectorySeparatorChar;
        }
    }
}
