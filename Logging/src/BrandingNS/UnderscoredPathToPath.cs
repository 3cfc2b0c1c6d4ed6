/*
 * Appends each underscore-separated part of remaining as a nested folder under directory and ends
 * the result with a separator, so ("D/", "A_B") gives "D/A/B/".
 */
using System.IO;

namespace BrandingNS
{
    class UnderscoredPathToPath
    {
        public string ConvertUnderscoredPathToPath(string directory, string remaining)
        {
            var resultDir = directory;
            foreach (var directoryOrFileName in remaining.Split('_'))
            {
                resultDir = Path.Combine(resultDir, directoryOrFileName);
            }
            return resultDir + Path.DirectorySeparatorChar;
        }
    }
}
