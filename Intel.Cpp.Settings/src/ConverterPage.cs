using System.Runtime.InteropServices;
using Intel.Misc.Utilities.ToolsOptions;
using Microsoft.Win32;

namespace Intel.Cpp.Settings
{
    /// <summary>
    /// Represents the C++ Converter page in the Tools|Options of Visual Studio: the platform
    /// toolset the converter gives Win32 and x64 projects.
    /// </summary>
    [Guid("5658B74A-32A0-4E42-84AA-0D97B1AE8A87")]
    public sealed class ConverterPage : DialogPageEx
    {
        public static bool ReloadRequired { get; set; }

        public string ToolsetWin32 { get; set; }

        public string ToolsetX64 { get; set; }

        /// <summary>
        /// The per-user choice, or else the newest installed toolset of each platform.
        /// </summary>
        public override void LoadSettingsFromStorage()
        {
            ToolsetDescription toolsets = new ToolsetDescription();
            ToolsetWin32 = toolsets.GetDefaultPlatformToolset("IA32");
            ToolsetX64 = toolsets.GetDefaultPlatformToolset("EM64T");
            ReloadRequired = false;
        }

        /// <summary>
        /// Written as ToolsetDescription reads it: one value per IC platform name.
        /// </summary>
        public override void SaveSettingsToStorage()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Intel\IDE\C++\192\VS17\Converter"))
            {
                if (ToolsetWin32 != null)
                    key.SetValue("IA32", ToolsetWin32);
                if (ToolsetX64 != null)
                    key.SetValue("EM64T", ToolsetX64);
            }
        }
    }
}
