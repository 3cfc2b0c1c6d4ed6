/*
 * Rotation defaults; a value of zero or less disables that limit.
 */
namespace Logging.MemoryDump
{
    class MemoryDumpRotationPolicy
    {
        public long MaximumSizeOfAllMemoryDumpsCombinedInBytes = 1024L * 1024L * 1024L; // 1 GB
        public int MinimumCountOfMemoryDumps = 10;
    }
}
