/*
 * Supplies handlers with the AppDomain.AssemblyResolve handler signature that load
 * System.Data.SQLite, Intel.Compiler.IDE.OptReports.DB and its "ja" resource assembly from fixed
 * folders under the common program files directory. Each handler builds a full path and passes it,
 * with a name prefix, to AssemblyResolve. That method loads the file only when the requested
 * display name contains the prefix, and otherwise returns null, so the request stays unresolved by
 * this handler.
 */
using System;
using System.IO;
using System.Reflection;

namespace Intel.Misc.Utilities
{
    public static class AssemblyResolver
    {
        public static Assembly SQLiteAssemblyResolver(object sender, ResolveEventArgs args)
        {
            var dllName = string.Empty;
            // A 64-bit process takes the copy in the x64 subfolder, and a 32-bit one takes the
            // copy in the folder above it.
            if (Environment.Is64BitProcess) 
            {
                dllName = Path.Combine(GetCommonProgramFiles(), @"Intel\shared files\VS Integration\SQLite\x64\System.Data.SQLite.dll");
            }
            else
            {
                dllName = Path.Combine(GetCommonProgramFiles(), @"Intel\shared files\VS Integration\SQLite\System.Data.SQLite.dll");
            }

            // The trailing comma ends the simple name in a display name such as
            // "System.Data.SQLite, Culture=neutral", so a longer name like
            // "System.Data.SQLite.Linq, ..." does not match.
            return AssemblyResolve(args.Name, "System.Data.SQLite,", dllName);
        }

        public static Assembly OptreportsDBAssemblyResolver(object sender, ResolveEventArgs args)
        {
            var dllName = Path.Combine(GetCommonProgramFiles(), @"Intel\shared files\VS Integration\\OptReportsDB\VS18\Intel.Compiler.IDE.OptReports.DB.dll");
            return AssemblyResolve(args.Name, "Intel.Compiler.IDE.OptReports.DB,", dllName);
        }

        public static Assembly OptreportsDBresourcesAssemblyResolver(object sender, ResolveEventArgs args)
        {
            var dllName = Path.Combine(GetCommonProgramFiles(), @"Intel\shared files\VS Integration\\OptReportsDB\VS18\ja\Intel.Compiler.IDE.OptReports.DB.resources.dll");
            return AssemblyResolve(args.Name, "Intel.Compiler.IDE.OptReports.DB.resources,", dllName);
        }

        private static Assembly AssemblyResolve(string name, string namePattern, string dllPath)
        {
            if (name.IndexOf(namePattern) >= 0)
            {
                // LoadFile loads from this exact path, so if the file is absent the exception
                // comes out of the resolve handler.
                return Assembly.LoadFile(dllPath);  
            }

            return null;
        }

        private static string GetCommonProgramFiles()
        {
            // The x86 folder is tried first, and the plain CommonProgramFiles folder is used only
            // when that lookup comes back empty.
            var commonProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
            if (string.IsNullOrEmpty(commonProgramFiles))
            {
                commonProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            }

            return commonProgramFiles;
        }
    }
}
