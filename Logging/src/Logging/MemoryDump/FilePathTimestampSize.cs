/*
 * One file's full path, UTC last-write time and byte length.
 */
using System;

namespace Logging.MemoryDump
{
    class FilePathTimestampSize
    {
        public string FilePath;
        public DateTime Timestamp;
        public long Size;
    }
}
