using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Intel.Cpp.Ide.Common;
using Intel.Misc.Utilities.ToolsOptions;
using Microsoft.Win32;

namespace Intel.Cpp.Settings
{
    /// <summary>
    /// Represents the C++ Compilers page in the Tools|Options of Visual Studio: the compiler
    /// selected for each suite and platform, with its default options and environment.
    /// </summary>
    [Guid("9511B5D0-35B1-472B-BB54-E6E2F4DB152E")]
    public sealed class CompilersPage : DialogPageEx
    {
        /// <summary>
        /// The suites installed on the machine, per platform, as the page edits them.
        /// </summary>
        public CICPlatformCollection MapPlatforms { get; private set; }

        public static bool ReloadRequired { get; set; }

        /// <summary>
        /// The values last read from or saved to HKCU: only what differs from them is written, and
        /// a cancelled edit goes back to them.
        /// </summary>
        private CICPlatformCollection MapPlatformsHKCU { get; set; }

        private CompilersControl control;

        protected override IWin32Window Window
        {
            get
            {
                if (control == null)
                {
                    control = new CompilersControl(this);
                }

                return control;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            // Each opening of the dialog starts from the saved values, so edits left in a
            // cancelled dialog go; edits survive a visit to another page.
            LoadSettingsOnFirstActivation();
            base.OnActivate(e);
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // The grid's open edit is committed (or dropped) before the page is saved.
            control?.BeforeCommit(e.ApplyBehavior != ApplyKind.Apply);
            base.OnApply(e);
        }

        public override void LoadSettingsFromStorage()
        {
            if (MapPlatformsHKCU == null)
            {
                // Initialization: the suites RegLoader read from the registry.
                MapPlatforms = RegLoader.MapPlatforms;
                if (MapPlatforms != null)
                    MapPlatformsHKCU = new CICPlatformCollection(MapPlatforms);
            }
            else
            {
                // Refreshing: unsaved edits give way to the last saved values.
                MapPlatforms = new CICPlatformCollection(MapPlatformsHKCU);
                control?.FillControls();
            }
            ReloadRequired = false;
        }

        /// <summary>
        /// Writes to HKCU, under the suites key the build was read from, only what changed: the
        /// selected revision (none for Latest), and each compiler's default options and environment.
        /// </summary>
        public override void SaveSettingsToStorage()
        {
            if (MapPlatforms == null)
                return;

            foreach (CICPlatformObj platform in MapPlatforms)
            {
                CICPlatformObj platformHKCU = MapPlatformsHKCU[platform.PlatformName];
                foreach (KeyValuePair<string, CICSuite> suitePair in platform.MapSuites)
                {
                    CICSuite suite = suitePair.Value;
                    CICSuite suiteHKCU = platformHKCU.GetSuite(suitePair.Key);
                    string suiteKey, suiteName;

                    // The selection is read from the newest build's suites key.
                    if (suite.SelectedRevision != suiteHKCU.SelectedRevision &&
                        FindBuild(suite.GetCompiler(suite.Version.Revision).BuildGuid, out suiteKey, out suiteName))
                    {
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(suiteKey + @"\SelectedTools\VS17\" + suiteName + @"\C++\" + platform.PlatformName))
                        {
                            if (suite.SelectedRevision == CICCompiler.Latest)
                                key.DeleteValue("Revision", false);
                            else
                                key.SetValue("Revision", suite.SelectedRevision, RegistryValueKind.DWord);
                        }
                    }

                    foreach (KeyValuePair<int, CICCompiler> compilerPair in suite.MapCompilers)
                    {
                        // Latest entries are aliases; their values live on the compiler they stand for.
                        CICCompiler compiler = compilerPair.Value;
                        CICCompiler compilerHKCU = suiteHKCU.GetCompiler(compilerPair.Key);
                        if (compiler is CICLatestCompiler ||
                            ((compiler.DefaultOptions ?? "") == (compilerHKCU.DefaultOptions ?? "") && (compiler.EnvVariables ?? "") == (compilerHKCU.EnvVariables ?? "")) ||
                            !FindBuild(compiler.BuildGuid, out suiteKey, out suiteName))
                            continue;

                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(suiteKey + @"\" + suiteName + @"\" + compiler.BuildGuid + @"\C++\" + platform.PlatformName + @"\VS17"))
                        {
                            key.SetValue("DefaultOptions", compiler.DefaultOptions ?? "");
                            key.SetValue("EnvVariables", compiler.EnvVariables ?? "");
                        }
                    }
                }
            }

            // The saved values become the new baseline.
            MapPlatformsHKCU = new CICPlatformCollection(MapPlatforms);
        }

        /// <summary>
        /// Finds the HKLM suites key (1ASuites or Suites) and the suite under which a build is registered.
        /// </summary>
        private static bool FindBuild(string buildGuid, out string suiteKey, out string suiteName)
        {
            foreach (string key in new[] { @"Software\Intel\1ASuites", @"Software\Intel\Suites" })
            {
                using (RegistryKey suites = CIDRegistry.LocalMachine.OpenSubKey(key))
                {
                    foreach (string name in suites?.GetSubKeyNames() ?? new string[0])
                    {
                        using (RegistryKey build = suites.OpenSubKey(name + @"\" + buildGuid))
                        {
                            if (build != null)
                            {
                                suiteKey = key;
                                suiteName = name;
                                return true;
                            }
                        }
                    }
                }
            }
            suiteKey = suiteName = null;
            return false;
        }
    }
}
