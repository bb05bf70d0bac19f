using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Intel.Misc.Utilities.ToolsOptions;
using Microsoft.Win32;

namespace SYCLToolsets.ToolOptions
{
    /// <summary>
    /// Represents the Compiler Selection page in the Tools|Options of Visual Studio.
    /// </summary>
    [HelpKeyword("intel.dpcpp.toolsoptions_compilers")]
    public sealed class CompilerSelectionPage : DialogPageEx
    {
        /// <summary>
        /// Use to hold the suites installed on the machine.
        /// </summary>
        public DPCPPSuites DPCPPSuites { get; private set; }

        public static bool ReloadRequired { get; set; }

        /// <summary>
        /// Use to recall the old values in HKCU\Intel\DPCPPSuites. 
        /// It is necessary when you cancel the current options.
        /// </summary>
        private DPCPPSuites DPCPPSuitesHKCU { get; set; }
        /// <summary>
        /// Static, so only the first load in a process reads from RegLoader; later loads restore
        /// the last saved copy.
        /// </summary>
        private static bool suitesLoaded = false;

        private CompilerSelectionControl control;
        /// <summary>
        /// Created lazily on first access, so LoadSettingsFromStorage's refresh path relies on the
        /// window having been shown before.
        /// </summary>
        protected override IWin32Window Window
        {
            get
            {
                if (control == null)
                {
                    control = new CompilerSelectionControl(this);
                }

                return control;
            }
        }

        /// <summary>
        /// Change options only in HKCU if the consecutive Tools|Options|Compiler 
        /// selection has a diferent compiler in a particular suite.
        /// </summary>
        public override void SaveSettingsToStorage()
        {
            if (this.DPCPPSuites == null)
                return;

            RegistryKey dpcppSuiteKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Intel\DPCPPSuites");

            for (int i = 0; i < this.DPCPPSuites.Count; i++)
            {
                DPCPPSuite suite = this.DPCPPSuites[i];
                // Looks up by the same index as DPCPPSuites, so both collections must hold the
                // same suites in the same order.
                DPCPPSuite suiteHKCU = DPCPPSuitesHKCU[i];

                string toolsetKeyName = suite.SuiteName;
                CompilerKey compilerKey = suite.SelectedCompiler;
                CompilerKey compilerKeyHKCU = suiteHKCU.SelectedCompiler;

                // Only changed selections are written; an empty SubKey records the choice of the
                // latest compiler.
                if (compilerKey != compilerKeyHKCU)
                {
                    RegistryKey selectedToolsKey = dpcppSuiteKey.CreateSubKey(@"SelectedTools\VS18\" + toolsetKeyName + @"\DPC++");
                    if (compilerKey == DPCPPSuite.LatestCompilerKey)
                    {
                        selectedToolsKey.SetValue("SubKey", "");
                    }
                    else
                    {
                        selectedToolsKey.SetValue("SubKey", compilerKey.Guid);
                    }
                }
                
                foreach (var binding in suite.MapGuids)
                {
                    // Latest entries are aliases for another compiler, whose options are saved
                    // under that compiler's own key.
                    if (binding.Value is LatestCompiler)
                        continue;
                    Compiler compiler = binding.Value;
                    Compiler HKCUCompiler = suiteHKCU.MapGuids[binding.Key];

                    string subkey = toolsetKeyName + @"\" + binding.Key.Guid + @"\DPC++\VS18";

                    string defaultOption = compiler.DefaultOptions;
                    string HKCUdefaultOption = HKCUCompiler.DefaultOptions;
                    // Null and empty count as equal, so a compiler with no options is never
                    // written just to store an empty string.
                    if (defaultOption == null) defaultOption = "";
                    if (HKCUdefaultOption == null) HKCUdefaultOption = "";
                    if (!defaultOption.Equals(HKCUdefaultOption))
                    {
                        dpcppSuiteKey.CreateSubKey(subkey).SetValue("DefaultOptions", defaultOption);
                    }

                    string env = compiler.EnvVariables;
                    string HKCUenv = HKCUCompiler.EnvVariables;
                    if (env == null) env = "";
                    if (HKCUenv == null) HKCUenv = "";
                    if (!env.Equals(HKCUenv))
                    {
                        dpcppSuiteKey.CreateSubKey(subkey).SetValue("EnvVariables", env);
                    }
                }
            }

            // The snapshot becomes the new baseline, so a later Cancel or refresh restores these
            // saved values.
            if (this.DPCPPSuites.Count > 0)
                DPCPPSuitesHKCU = new DPCPPSuites(this.DPCPPSuites);

            base.SaveSettingsToStorage();
        }

        /// <summary>
        /// This event manages the Loading of the information from registry to the page.
        /// </summary>
        public override void LoadSettingsFromStorage()
        {
            if (!suitesLoaded)
            {
                //Initialization: It just gets the original values present in the registry.
                this.DPCPPSuites = RegLoader.DPCPPSuites;

                if (this.DPCPPSuites != null)
                    DPCPPSuitesHKCU = new DPCPPSuites(this.DPCPPSuites);

                suitesLoaded = true;
            }
            else if (DPCPPSuitesHKCU != null)
            {
                //Refreshing: It gets information in HKCU or reverts to the original values in the registry.
                this.DPCPPSuites = new DPCPPSuites(DPCPPSuitesHKCU);
                // Reverts unsaved edits by copying the last saved snapshot back into DPCPPSuites
                // and refilling the grid.
                control.FillControls();
            }

            base.LoadSettingsFromStorage();
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            // Reloads when the page first opens after the dialog was closed, so edits left unsaved
            // in a closed dialog do not persist.
            LoadSettingsOnFirstActivation();
            base.OnActivate(e);
        }

        public override void ResetSettings()
        {
            base.ResetSettings();
        }
    }
}
