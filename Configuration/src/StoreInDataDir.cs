/*
 * Maps a product path symbol to one file, optionally moved into a given directory, and reads or
 * writes its whole text through SafeFileAllTextWriter. Empty text stands for "nothing stored":
 * reading an absent file returns an empty string, and writing an empty string deletes the file.
 * The store classes rely on this.
 */
using System.IO;
using Common.FileSystem;
using Logging.Misc;
using BrandingNS;

namespace Configuration
{
    public class StoreInDataDir
    {
        private readonly string filePath;

        public StoreInDataDir(string directoryPath, ProductPathSymbolicName productPathSymbolicName)
        {
            var defaultFilePath = new ProductPaths().GetFilePath(productPathSymbolicName);
            // Given a directory, only the file name of the default path is kept and joined to that
            // directory. A null or empty directory falls back to the full default path.
            if (! string.IsNullOrEmpty(directoryPath))
            {
                this.filePath = Path.Combine(directoryPath, Path.GetFileName(defaultFilePath));
                return;
            }
            else
            {
                this.filePath = defaultFilePath;
            }
        }

        public StoreInDataDir(ProductPathSymbolicName productPathSymbolicName) : this(null, productPathSymbolicName)
        {
        }

        public string ReadString()
        {
            if (!File.Exists(this.filePath))
            {
                return string.Empty;
            }
            return new SafeFileAllTextWriter(this.filePath).ReadAllText();
        }

        public bool WriteString(string text)
        {
            bool result = false;
            if (string.IsNullOrEmpty(text))
            {
                var bestEffortFileManagement = new BestEffortFileManagement();
                bestEffortFileManagement.TryDeleteFile(filePath);
                // Reports success whatever TryDeleteFile does, including when no file existed.
                result = true;
            }
            else
            {
                var directoryName = Path.GetDirectoryName(this.filePath);
                // The parent folder is created first so that the write can succeed on first use.
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                result = new SafeFileAllTextWriter(this.filePath).WriteAllText(text);
            }
            return result;
        }
    }
}
