/*
 * Gathers small helpers. Three handlers with the ResolveEventHandler signature load named
 * assemblies from fixed install paths, and they share one matcher that loads only when the
 * requested name contains the pattern and the file exists. The file also holds two WPF value
 * converters and a helper that runs a profiler through an automation object, turning every failure
 * into an error result.
 */
using System;


namespace Intel.Misc.Utilities
{
    using System.IO;
    using System.Reflection;

    using System.Diagnostics.CodeAnalysis;

    using System.Windows.Data;
    using System.Windows.Media;

    public static class AssemblyResolver
    {
        /// <summary>
        /// Assembly resolver for deserialization SQLite related classes
        /// (Work around for missing "Copy Local=true" attribute in reports project file.)
        /// </summary>
        public static Assembly SQLiteAssemblyResolver(object sender, ResolveEventArgs args)
        {
            string dllPath = string.Empty;
            // The x64 subfolder is used only for a 64-bit process, because the loaded DLL must
            // match the process bitness.
            if (Environment.Is64BitProcess)
            {
                dllPath = Path.Combine(GetCommonProgramFiles(), "Intel\\shared files\\VS Integration\\SQLite\\x64\\System.Data.SQLite.dll");
            }
            else
            {
                dllPath = Path.Combine(GetCommonProgramFiles(), "Intel\\shared files\\VS Integration\\SQLite\\System.Data.SQLite.dll");
            }

            // The trailing comma matches the simple name followed by its version part. For
            // example, "System.Data.SQLite, Version=..." matches, but "System.Data.SQLite.Linq,
            // ..." does not.
            return AssemblyResolve(args.Name, "System.Data.SQLite,", dllPath);
        }

        /// <summary>
        /// Assembly resolver for deserialization _LogItems class
        /// (Work around for missing "Copy Local=true" attribute in main project file.)
        /// </summary>
        public static Assembly OptreportsDBAssemblyResolver(object sender, ResolveEventArgs args)
        {
            // With the comma added, this pattern does not match the ".resources" assembly name,
            // which has its own handler below.
            string pattern = "Intel.Compiler.IDE.OptReports.DB";

            string dllPath = Path.Combine(GetPublicAssembliesDir(), pattern + ".dll");
            return AssemblyResolve(args.Name, pattern + ",", dllPath);
        }

        /// <summary>
        /// Assembly resolver for the localized resources of the OptReports DB assembly
        /// </summary>
        public static Assembly OptreportsDBresourcesAssemblyResolver(object sender, ResolveEventArgs args)
        {
            string pattern = "Intel.Compiler.IDE.OptReports.DB.resources";
            // Looks only in the "ja" subfolder of the public assemblies directory.
            string dllPath = Path.Combine(GetPublicAssembliesDir(), "ja", pattern + ".dll");
            return AssemblyResolve(args.Name, pattern + ",", dllPath);
        }

        private static Assembly AssemblyResolve(string name, string namePattern, string dllPath)
        {
            // Returning null for a non-matching name or a missing file leaves the request to other
            // handlers or to the runtime's normal failure.
            return (name.IndexOf(namePattern) >= 0 && File.Exists(dllPath)) ? Assembly.LoadFile(dllPath) : null;
        }

        private static string GetCommonProgramFiles()
        {
            // Falls back to the plain common program files folder when GetFolderPath yields an
            // empty string for the x86 folder.
            string ret = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
            if (string.IsNullOrEmpty(ret))
            {
                ret = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            }
            return ret;
        }

        private static string GetPublicAssembliesDir()
        {
            // If the variable is unset, the empty string makes the result the relative path
            // "..\Common7\IDE\PublicAssemblies".
            string msBuildTools = Environment.GetEnvironmentVariable("EnvVariableMSBuildToolsRoot") ?? "";
            return Path.Combine(msBuildTools, "..", "Common7", "IDE", "PublicAssemblies");
        }

    }

    /// <summary>
    /// One-way converter from a Color to a new SolidColorBrush. Any other input type throws
    /// InvalidOperationException, and converting back is not supported.
    /// </summary>
    public class ColorToSolidBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Color)
            {
                return new SolidColorBrush((Color)value);
            }
            throw new InvalidOperationException("Unsupported type [" + value.GetType().Name + "]");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns the value unchanged in both directions.
    /// </summary>
    public sealed class DebugConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PGO")]
    public static class PGOHelper
    {
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PGO")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "6#")]
        public static ProfilerErrorResult RunPGO(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage)
        {
            try
            {
                // Looks up the object named "IcxPGOHelper" and casts it to IProfilerHelper. A
                // failed lookup or cast is handled by the catch below.
                var pgo = (IProfilerHelper)DteUtilities.Dte.GetObject("IcxPGOHelper");
                // Run's return value is cast to ProfilerErrorResult, and its out message is passed
                // straight through.
                return
                    (ProfilerErrorResult)
                    pgo.Run(projectNames, command, arguments, directory, environment, mergeEnvironment, out errorMessage);
            }
            catch (Exception e)
            {
                // Every exception becomes UnspecifiedError with its message, which also satisfies
                // the out parameter on this path.
                errorMessage = e.Message;
                return ProfilerErrorResult.UnspecifiedError;
            }
        }
    }
}
