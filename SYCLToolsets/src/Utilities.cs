using EnvDTE;
using EnvDTE80;
using Intel.Cpp.Ide.Common;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Setup.Configuration;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SYCLToolsets
{
    /// <summary>
    /// A collection of simple utilities used by the various tasks in the Power Tools
    /// </summary>
    public static partial class Utilities
    {
        /// <summary>
        /// Appended to a Visual Studio installation path to reach its VC targets directory.
        /// </summary>
        public const string VS2022VCTARGETS = @"\MSBuild\Microsoft\VC\v170";
        public const string VS2026VCTARGETS = @"\MSBuild\Microsoft\VC\v180";
        /// <summary>
        /// This is the list of potential Visual Studio instances installed. Based on IEnumSetupInstances EnumInstances() 
        /// invoked in VCProjectEngine.cpp. The installation paths are in system reqistry and are assumed to be reported 
        /// reliably. 
        /// </summary>
        private static List<VSInstanceInfo> vsInstancesInfo = null;

        public struct VSInstanceInfo
        {
            public string DisplayName;
            public string InstallPath;
            public string VCTargetsPath;
        }
        /// <summary>
        /// Dictionary keyed by PlatformToolset property value pointing to display strings shown in the Intel compiler selection page.
        /// </summary>
        public static readonly Dictionary<string, string> ToolsetsMap = new Dictionary<string, string>
            {
                     { "Intel® oneAPI DPC++ Compiler 2024", "Intel(R) oneAPI DPC++ Compiler 2024"},
                     { "Intel® oneAPI DPC++ Compiler 2025", "Intel(R) oneAPI DPC++ Compiler 2025"},
                     { "Intel® oneAPI DPC++ Compiler 2026", "Intel(R) oneAPI DPC++ Compiler 2026"},
            };

        /// <summary>
        /// Only toolsets under this platform are checked.
        /// </summary>
        public static string VCPlatformName = "x64";

        [DllImport("Microsoft.VisualStudio.Setup.Configuration.Native.dll", EntryPoint = "GetSetupConfiguration", ExactSpelling = true)]
        private static extern int GetSetupConfiguration([MarshalAs(UnmanagedType.Interface)] out ISetupConfiguration configuration, IntPtr reserved);

        private const int REGDB_E_CLASSNOTREG = unchecked((int)(0x80040154));

        /// <summary>
        /// The setup configuration COM object; when its class is not registered, the native
        /// library's export hands it out instead.
        /// </summary>
        private static ISetupConfiguration GetVSSetupConfigurationObject()
        {
            try
            {
                return new SetupConfiguration();
            }
            catch (COMException ex) when (ex.HResult == REGDB_E_CLASSNOTREG)
            {
                int result = GetSetupConfiguration(out ISetupConfiguration configuration, IntPtr.Zero);
                if (result < 0)
                    throw new COMException("Failed to get the setup configuration", result);
                return configuration;
            }
        }

        private const string DPCPP2024 = "Intel(R) oneAPI DPC++ Compiler 2024";
        private const string DPCPP2025 = "Intel(R) oneAPI DPC++ Compiler 2025";
        private const string DPCPP2026 = "Intel(R) oneAPI DPC++ Compiler 2026";
        /// <summary>
        /// Compares against the map's values (the "(R)" names), not its keys.
        /// </summary>
        public static bool isDPCppToolset(string platformToolset)
        {
            return ToolsetsMap.Values.Any(toolset => toolset == platformToolset);
        }
        
        /// <summary>
        /// Expects a non-null key in the "®" form. It maps that key to a folder name, such as
        /// "Platforms\x64\PlatformToolsets\Intel(R) oneAPI DPC++ Compiler 2025". Unknown keys
        /// return false.
        /// </summary>
        public static bool CompilerExists(string platformToolset)
        {
            if (!ToolsetsMap.TryGetValue(platformToolset, out string compilerName) || string.IsNullOrEmpty(compilerName))
                return false;

            // Check if the compiler exists in any of the VC directories in any VS instance
            string toolsetPath = $@"Platforms\{VCPlatformName}\PlatformToolsets\{compilerName}";
            return ExistsFolderInVCTargetsVisualStudio(toolsetPath);
        }

        public static bool ExistsFolderInVCTargetsVisualStudio(string toolsetPath)
        {
            return Utilities.GetVSInstances().Any(vsInfo => {
                    var diPlatformDir = new System.IO.DirectoryInfo(System.IO.Path.Combine(vsInfo.VCTargetsPath, toolsetPath));
                    return diPlatformDir.Exists;
            });
        }

        /// <summary>
        /// Instances are enumerated once and cached for the life of the process, so installs made
        /// later are not seen. Version 17 entries get the v170 targets path, others the v180 one.
        /// </summary>
        public static IEnumerable<VSInstanceInfo> GetVSInstances()
        {
            if (vsInstancesInfo != null)
                return vsInstancesInfo;

            vsInstancesInfo = new List<VSInstanceInfo>();

            IEnumSetupInstances enumInstances = ((ISetupConfiguration2)GetVSSetupConfigurationObject()).EnumAllInstances();
            ISetupInstance[] instances = new ISetupInstance[1];
            int fetched;
            do
            {
                // Fetches one instance per call. The loop ends on the first call that returns
                // none.
                enumInstances.Next(1, instances, out fetched);
                if (fetched > 0)
                {
                    var instance = instances[0];
                    var instanceInfo = new VSInstanceInfo
                    {
                        DisplayName = instance.GetDisplayName(0),
                        InstallPath = instance.GetInstallationPath(),
                        VCTargetsPath = instance.GetInstallationPath() + (instance.GetInstallationVersion().StartsWith("17.") ? VS2022VCTARGETS : VS2026VCTARGETS)
                    };
                    vsInstancesInfo.Add(instanceInfo);
                }
            }while (fetched > 0);
            return vsInstancesInfo;
        }

        /// <summary>
        /// Reads a value under 1AIDE\DPC++\&lt;assemblyVersion&gt; in HKLM. Returns empty when the
        /// key or value is missing or empty, and throws on an empty entry name.
        /// </summary>
        public static string GetRegistryValueByEntry(string regEntry, string assemblyVersion)
        {
            if (string.IsNullOrEmpty(regEntry))
                throw new ArgumentNullException("regEntry");

            string strHelpAbout = @"Software\Intel\1AIDE\DPC++\" + assemblyVersion;
            RegistryKey regKeyIDE = CIDRegistry.LocalMachine.OpenSubKey(strHelpAbout);
            if (regKeyIDE == null)
                return string.Empty;

            object objValue = regKeyIDE.GetValue(regEntry);
            string strPath = null;
            if (objValue != null)
                strPath = objValue.ToString();
            if (string.IsNullOrEmpty(strPath))
                return string.Empty;
            return strPath;
        }
    }
}
