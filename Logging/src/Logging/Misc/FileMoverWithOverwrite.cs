/*
 * Moves a file, first deleting an existing destination when overwrite is set, since File.Move
 * alone fails if the destination exists.
 */
using System.IO;

namespace Logging.Misc
{
    class FileMoverWithOverwrite
    {
        public void MoveFile(string sourceFilePath, string destinationFilePath, bool overwrite)
        {
            if (overwrite && File.Exists(destinationFilePath))
            {
                File.Delete(destinationFilePath);
            }
            File.Move(sourceFilePath, destinationFilePath);
        }
    }
}
