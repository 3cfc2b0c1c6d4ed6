using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Common.AssemblyBindingRedirect
{
    public class AssemblyBindingRedirect
    {
        /// <summary>
        /// Redirects a request for any version of an assembly to the one already loaded, else to
        /// the DLL of that name beside this module; null when there is none.
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name).Name;
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (loaded != null)
                return loaded;

            var filePath = Path.Combine(new Logging.Shared.DirectoryOfThisModule().GetDirectoryOfThisModule(), name + ".dll");
            return File.Exists(filePath) ? Assembly.LoadFrom(filePath) : null;
        }
    }
}
