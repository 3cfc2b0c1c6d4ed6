using System.IO;
using System.Reflection;

namespace Logging.Shared
{
    public class DirectoryOfThisModule
    {
        public string GetDirectoryOfThisModule()
        {
            var ret = string.Empty;
            ret = Path.GetDirectoryName(GetFilePathOfThisModule());
            ret = ret + Path.DirectorySeparatorChar;
            return ret;
        }

        internal string GetFilePathOfThisModule()
        {
            var ret = string.Empty;
            var uri = new System.UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var path = System.Uri.UnescapeDataString(uri.Path);
            ret = path;
            return ret;
        }
    }
}
