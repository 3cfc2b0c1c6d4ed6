/*
 * Reads the product version (major, minor, build and private parts) from the file version resource
 * of the executing assembly's file on disk.
 */
using System;
using System.Diagnostics;

namespace Logging.Shared
{
    public class VersionOfProduct
    {
        public System.Version GetVersionOfProduct()
        {
            var directoryOfThisModule = new DirectoryOfThisModule();
            var fvi = FileVersionInfo.GetVersionInfo(directoryOfThisModule.GetFilePathOfThisModule());
            return new Version(fvi.ProductMajorPart, fvi.ProductMinorPart, fvi.ProductBuildPart, fvi.ProductPrivatePart);
        }
    }
}
