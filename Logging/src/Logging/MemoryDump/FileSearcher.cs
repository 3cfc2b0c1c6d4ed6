/*
 * Lists the files directly inside a directory that match a wildcard pattern, and records each
 * file's path, UTC last-write time and size. Subdirectories are not searched, and a missing
 * directory makes DirectoryInfo.GetFiles throw.
 */
using System.Collections.Generic;
using System.IO;

namespace Logging.MemoryDump
{
    class FileSearcher
    {
        public List<FilePathTimestampSize> SearchFiles(string directoryPath, string glob)
        {
            List<FilePathTimestampSize> ret = new List<FilePathTimestampSize>();

            var d = new DirectoryInfo(directoryPath);

            foreach (var i in d.GetFiles(glob, SearchOption.TopDirectoryOnly))
            {
                ret.Add(new FilePathTimestampSize()
                {
                    FilePath = i.FullName,
                    Timestamp = i.LastWriteTimeUtc,
                    Size = i.Length
                });
            }

            return ret;
        }
    }
}
