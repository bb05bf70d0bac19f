using System;
using System.IO;
using System.Reflection;

namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// Resolves the misc utilities assembly from the folder of this task assembly, which MSBuild does
    /// not probe when it loads a task from another folder.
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
