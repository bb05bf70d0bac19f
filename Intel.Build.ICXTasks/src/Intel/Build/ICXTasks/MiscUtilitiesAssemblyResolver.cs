using System;
using System.IO;
using System.Reflection;

namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// Loads the misc utilities assembly from the folder of this task assembly, for a host that does
    /// not look there; any other name is left to the other resolvers.
    /// </summary>
    internal static class MiscUtilitiesAssemblyResolver
    {
        public static Assembly ResolverHandler(object sender, ResolveEventArgs args)
        {
            if (new AssemblyName(args.Name).Name != "Intel.Misc.Utilities")
            {
                return null;
            }

            string dllPath = Path.Combine(Path.GetDirectoryName(typeof(MiscUtilitiesAssemblyResolver).Assembly.Location), "Intel.Misc.Utilities.dll");
            return File.Exists(dllPath) ? Assembly.LoadFrom(dllPath) : null;
        }
    }
}
