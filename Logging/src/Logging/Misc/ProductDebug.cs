/*
 * Answers product flags from marker files: a public release is assumed when productdebug.xml is
 * absent beside this assembly, and GetBool checks for a named file under C:\temp.
 */
using Logging.Shared;

using System.IO;

namespace Logging.Misc
{
    public class ProductDebug
    {
        readonly string filePath;

        public ProductDebug()
        {
            this.filePath = Path.Combine(new DirectoryOfThisModule().GetDirectoryOfThisModule(), "productdebug.xml");
        }

        public bool GetIsInstallerPublicRelease()
        { 
            return !File.Exists(filePath);
        }

        public bool GetBool(string what)
        {
            return File.Exists(@"C:\temp\ProductDebug_" + what + ".txt");
        }
    }
}
