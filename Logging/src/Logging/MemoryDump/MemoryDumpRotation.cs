/*
 * Trims old 'cytalin*.dmp' memory dumps in the user temp directory. Files are sorted oldest first
 * and deleted one at a time until a policy limit is met. The result is true only when a limit
 * stopped the loop, and false when one file or none remained.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Logging.MemoryDump
{
    class MemoryDumpRotation
    {
        public bool RotateMemoryDumps()
        {
            return RotateMemoryDumps(new MemoryDumpRotationPolicy());
        }

        public bool RotateMemoryDumps(MemoryDumpRotationPolicy memoryDumpRotationPolicy)
        {
            var listOfFile = new FileSearcher().SearchFiles(Path.GetTempPath(), "cytalin*.dmp");

            return DeleteSomeFiles(listOfFile, memoryDumpRotationPolicy);
        }

        bool DeleteSomeFiles(List<FilePathTimestampSize> listOfFile, MemoryDumpRotationPolicy memoryDumpRotationPolicy)
        {
            bool ret = false;

            var deleteCount = 0;
            var orderedList = listOfFile.OrderBy(f => f.Timestamp).ToList();
            // The loop never deletes the last remaining file, whatever the policy says.
            while (orderedList.Count > 1)
            {
                FilePathTimestampSize oldestFile = orderedList[0];

                // make sure we always keep at least MinimumCountOfMemoryDumps
                if ((memoryDumpRotationPolicy.MinimumCountOfMemoryDumps > 0) && (orderedList.Count <= memoryDumpRotationPolicy.MinimumCountOfMemoryDumps))
                {
                    ret = true;
                    break;
                }

                var sizeOfAllFiles = orderedList.Sum(x => x.Size);
                // A file is deleted only when both limits are exceeded. With the defaults, twelve
                // 200 MB dumps lose the two oldest and ten remain, while twelve 50 MB dumps total
                // 600 MB, which is under 1 GB, so none are deleted.
                if (memoryDumpRotationPolicy.MaximumSizeOfAllMemoryDumpsCombinedInBytes > 0 && sizeOfAllFiles < memoryDumpRotationPolicy.MaximumSizeOfAllMemoryDumpsCombinedInBytes)
                {
                    ret = true;
                    break;
                }

                try
                {
                    File.Delete(oldestFile.FilePath);
                    deleteCount++;
                }
                catch (Exception)
                {
                    // ignored
                }
                // The entry is dropped even when the delete failed, so a locked file is skipped
                // rather than retried.
                orderedList.Remove(oldestFile);
            }

            return ret;
        }
    }
}
