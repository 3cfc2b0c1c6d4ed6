/*
 * Reads and writes a whole text file whose path is either given directly or looked up lazily from
 * a product path symbol through ProductPaths. Unlike StoreInDataDir, empty content is written as
 * an empty file rather than deleting it. A missing file still reads as an empty string.
 */
using System.IO;
using Logging.Misc;
using BrandingNS;

namespace Configuration
{
    public class StoreInTextFile
    {
        private readonly ProductPathSymbolicName productPathSymbolicName;

        /// <summary>
        /// Not readonly: GetFilePath fills it on first use and returns the cached value afterwards.
        /// </summary>
        private string filePath;

        public StoreInTextFile(ProductPathSymbolicName productPathSymbolicName)
        {
            this.productPathSymbolicName = productPathSymbolicName;
        }

        public StoreInTextFile(string filePath)
        {
            this.filePath = filePath;
        }

        public bool Write(string content)
        {
            var filePath = GetFilePath();
            var directoryName = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            return new SafeFileAllTextWriter(filePath).WriteAllText(content);
        }

        public string Read()
        {
            var filePath = GetFilePath();
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }
            return new SafeFileAllTextWriter(filePath).ReadAllText();
        }

        public string GetFilePath()
        {
            // A null or empty path falls through to the symbol lookup. After the string
            // constructor, the symbol is left at its default enum value.
            if (!string.IsNullOrEmpty(this.filePath))
            {
                return this.filePath;
            }
            else
            {
                this.filePath = new ProductPaths().GetFilePath(this.productPathSymbolicName);
                return this.filePath;
            }
        }
    }
}
