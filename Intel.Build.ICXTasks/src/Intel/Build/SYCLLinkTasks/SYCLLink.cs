/*
 * Builds and runs an icx-cl.exe link step as an MSBuild tracked tool task, then updates the
 * file-tracking logs for incremental builds. Each task property setter turns its value into a
 * ToolSwitch stored in ActiveToolSwitches. The base class emits these switches in the order of
 * switchOrderList, and GenerateCommandsAccordingToType rewrites some of them on the way out. Two
 * setters, SpecifySyclForceTarget and ExposeExportedSymbols, only record their first value in
 * taskParamValues. Execute replays those values so the Compiler checks run after every parameter
 * is assigned, then clears them. After the tool runs, ExecuteTool rewrites the read and write
 * tlogs and the command table, using two path filters to drop files that should not be tracked.
 */
using Microsoft.Build.CPPTasks;
using Intel.Build.ICXTasks;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;

namespace Intel.Build.SYCLLinkTasks
{
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "SYCLLink")]
    public class SYCLLink : TrackedVCToolTask
    {
        /// <summary>
        /// Holds the first value given to a deferring setter, keyed by property name. Execute
        /// replays it through ReEvaluateParams and clears it in its finally block, so each run of
        /// the same instance defers again.
        /// </summary>
        Dictionary<string, object> taskParamValues = new Dictionary<string, object>();
        public SYCLLink() :
            base(new System.Resources.ResourceManager("Intel.Build.SYCLTasks.Resources.Resources", System.Reflection.Assembly.GetExecutingAssembly()))
        {
            // Starts the PreprocessOutput output as an empty array rather than null.
            this.preprocessOutput = new ITaskItem[0];

            // The base class emits switches in this order, so the fixed AlwaysAppend text comes
            // first. AdditionalOptions, which PostProcessSwitchList prefixes with /link, is placed
            // before the three link-only switches that follow it.
            switchOrderList.Add("AlwaysAppend");
            switchOrderList.Add("DebugInformationFormat");
            switchOrderList.Add("SYCLOptimization");
            switchOrderList.Add("SYCLShowVerboseInformation");
            switchOrderList.Add("SpecifySyclTargets");
            switchOrderList.Add("SpecifySyclForceTarget");
            switchOrderList.Add("SpecifySyclBackendTargetOptions");
            switchOrderList.Add("SpecifySyclLinkerTargetOption");
            switchOrderList.Add("SpecifyDevCmplAdditionalOptions");
            switchOrderList.Add("EnableLinkDeviceLibraries");
            switchOrderList.Add("DisableLinkDeviceLibraries");
            switchOrderList.Add("SpecifySyclLink");
            switchOrderList.Add("EnableFPGACompilationAhead");
            switchOrderList.Add("GenerateFPGAHardwareDeviceImage");
            switchOrderList.Add("SpecifyOfflineCompilerArgs");
            switchOrderList.Add("CreateDLL");
            switchOrderList.Add("OpenMP");
            switchOrderList.Add("OpenMPOffloading");
            switchOrderList.Add("SpecifySyclBackendTargetOptionsForOpenMP");
            switchOrderList.Add("SpecifySyclLinkerTargetOptionForOpenMP");
            switchOrderList.Add("EnableLinkDeviceLibForOpenMP");
            switchOrderList.Add("DisableLinkDeviceLibForOpenMP");
            switchOrderList.Add("SpecifyCPUTargetForAOT");
            switchOrderList.Add("SpecifyGPUTargetForAOT");
            switchOrderList.Add("SpecifyBuffersSizeForOpenMP");
            switchOrderList.Add("ExposeExportedSymbols");
            switchOrderList.Add("OutputFile");
            switchOrderList.Add("TrackerLogDirectory");
            switchOrderList.Add("Sources");
            switchOrderList.Add("BuildingInIde");
            switchOrderList.Add("TreatWarningAsError");
            switchOrderList.Add("RuntimeLibrary");
            switchOrderList.Add("SuppressStartupBanner");
            switchOrderList.Add("AdditionalOptions");
            switchOrderList.Add("AdditionalLibraryDirectories");
            switchOrderList.Add("AdditionalDependencies");
            switchOrderList.Add("IncrementalLinkDatabaseFile");
        }

        /// <summary>
        /// Sets each recorded property a second time through reflection. The key is now present, so
        /// each setter takes its else branch, which applies the value only after checking Compiler.
        /// That branch never writes to taskParamValues, so the dictionary is not changed while it
        /// is being enumerated.
        /// </summary>
        private void ReEvaluateParams()
        {
            foreach (KeyValuePair<string, object> keyValuePair in taskParamValues)
            {
                var propertyName = keyValuePair.Key;
                var value = keyValuePair.Value;

                GetType().GetProperty(propertyName).SetValue(this, value);
            }
        }

        public virtual string[] AdditionalDependencies
        {
            get { return GetStringArrayProperty("AdditionalDependencies"); }
            // An empty separator is appended to whatever switch text SYCLProperties returns for
            // this name.
            set { SetStringArrayProperty("AdditionalDependencies", value, "", new ArrayList()); }
        }
        public virtual string[] AdditionalLibraryDirectories
        {
            get { return GetStringArrayProperty("AdditionalLibraryDirectories"); }
            // The ":" separator is appended to the looked-up switch text, so the emitted prefix is
            // that switch followed by a colon.
            set { SetStringArrayProperty("AdditionalLibraryDirectories", value, ":", new ArrayList()); }
        }
        public virtual string[] SpecifyDevCmplAdditionalOptions
        {
            get { return GetStringArrayProperty("SpecifyDevCmplAdditionalOptions"); }
            set { SetStringArrayProperty("SpecifyDevCmplAdditionalOptions", value, "", new ArrayList()); }
        }

        /// <summary>
        /// Always true, so tracking records which source each read and write belongs to.
        /// </summary>
        public override bool AttributeFileTracking
        {
            get { return true; }
        }
        public virtual bool BuildingInIde
        {
            get { return GetBoolProperty("BuildingInIde"); }
            set { SetBoolProperty("BuildingInIde", value, new ArrayList()); }
        }
        /// <summary>
        /// Always true; it is passed to CanonicalTrackedInputFiles in ExecuteTool so the composite
        /// rooting marker for all Sources is kept.
        /// </summary>
        protected override bool MaintainCompositeRootingMarkers { get { return true; } }

        [Output]
        public string[] ObjectFiles
        {
            get { return this.objectFiles; }
            set { this.objectFiles = value; }
        }

        public virtual string OutputFile
        {
            get { return GetStringProperty("OutputFile"); }
            set { SetStringProperty("OutputFile", value, ToolSwitchType.File, "", new ArrayList()); }
        }
        public virtual string IncrementalLinkDatabaseFile
        {
            get { return GetStringProperty("IncrementalLinkDatabaseFile"); }
            set { SetStringProperty("IncrementalLinkDatabaseFile", value, ToolSwitchType.File, ":", new ArrayList()); }
        }

        [Output]
        public ITaskItem[] PreprocessOutput
        {
            get { return this.preprocessOutput; }
            set { this.preprocessOutput = value; }
        }

        /// <summary>
        /// Matches read tlogs named after this task's full type name, or after the tool name alone
        /// or with a "." or "-" suffix before ".read".
        /// </summary>
        protected override string[] ReadTLogNames
        {
            get
            {
                return new string[] {
                    this.GetType().FullName+".read.*.tlog",
                    this.ToolNameWithoutExtension+".read.*.tlog",
                    this.ToolNameWithoutExtension+".*.read.*.tlog",
                    this.ToolNameWithoutExtension+"-*.read.*.tlog"
                };
            }
        }
        /// <summary>
        /// The same patterns as the read logs, plus write logs from cmd.
        /// </summary>
        protected override string[] WriteTLogNames
        {
            get
            {
                return new string[] {
                    this.GetType().FullName+".write.*.tlog",
                    this.ToolNameWithoutExtension+".write.*.tlog",
                    this.ToolNameWithoutExtension+".*.write.*.tlog",
                    this.ToolNameWithoutExtension+"-*.write.*.tlog",
                    "cmd.write.*.tlog"
                };
            }
        }
        protected override string[] DeleteTLogNames
        {
            get
            {
                return new string[] {
                    this.GetType().FullName+".delete.*.tlog",
                    this.ToolNameWithoutExtension+".delete.*.tlog",
                    this.ToolNameWithoutExtension+".*.delete.*.tlog",
                    this.ToolNameWithoutExtension+"-*.delete.*.tlog"
                };
            }
        }

        /// <summary>
        /// With the default tool this is "icx-cl-link.command.1.tlog"; a ToolExe override changes
        /// the prefix.
        /// </summary>
        protected override string CommandTLogName
        {
            get { return ToolNameWithoutExtension + "-link.command.1.tlog"; }
        }

        [Required]
        public virtual ITaskItem[] Sources
        {
            get { return GetTaskItemArrayProperty("Sources"); }
            // Sources are emitted separated by CRLF, and the switch is marked required.
            set { SetTaskItemArrayProperty("Sources", value, ToolSwitchType.ITaskItemArray, "\r\n", true, new ArrayList()); }
        }

        protected override ArrayList SwitchOrderList  { get { return switchOrderList; } }
        protected override string ToolName { get { return tool; } }

        /// <summary>
        /// Uses ToolExe when it is set. Otherwise it uses the fixed tool name, so "icx-cl.exe"
        /// gives "icx-cl".
        /// </summary>
        string ToolNameWithoutExtension
        {
            get
            {
                if (!String.IsNullOrEmpty(this.ToolExe))
                    return Path.GetFileNameWithoutExtension(this.ToolExe);
                // Fall back to ToolName
                return Path.GetFileNameWithoutExtension(ToolName);
            }
        }


        /// <summary>
        /// Compares Compiler ordinally without case against "DPCPP2023". "DPCPP2023" or "DPCPP2024"
        /// gives 0 or more, so "/fsycl " is added; "DPCPP2022" or a null Compiler gives a negative
        /// result, so it is not. Any non-blank DPCPPLINKOptions is then added with a trailing
        /// space.
        /// </summary>
        protected override string AlwaysAppend
        {
            get
            {
                string result = "";
                if (String.Compare(Compiler, "DPCPP2023", StringComparison.OrdinalIgnoreCase) >= 0)
                    result = "/fsycl " + result;

                if (!String.IsNullOrWhiteSpace(DPCPPLINKOptions))
                    result += DPCPPLINKOptions + " ";
                return result;
            }
        }

        /// <summary>
        /// Makes AdditionalOptions carry exactly one leading /link. Every "/link" that is followed
        /// by whitespace is replaced by a single space, and then one "/link" is put back in front.
        /// Example: "foo /link bar.lib" becomes "foo bar.lib" and then "/link foo bar.lib"; "/link
        /// bar.lib" becomes " bar.lib" and then "/link bar.lib". An option set that is blank, or
        /// only "/link", becomes empty, so no bare /link is emitted.
        /// </summary>
        protected override void PostProcessSwitchList()
        {
            string additionalOptions = AdditionalOptions ?? "";
            var replaceRegex = new Regex(@"\s*/link\s+");
            additionalOptions = replaceRegex.Replace(additionalOptions, " ");
            if (String.IsNullOrWhiteSpace(additionalOptions) || additionalOptions.Equals("/link"))
                AdditionalOptions = "";
            else if (!String.IsNullOrWhiteSpace(additionalOptions) && additionalOptions.StartsWith(" "))
                AdditionalOptions = "/link" + additionalOptions;
            else
                AdditionalOptions = "/link " + additionalOptions;
        }

        /// <summary>
        /// The Sources are the inputs whose read and write entries are tracked.
        /// </summary>
        protected override ITaskItem[] TrackedInputFiles
        {
            get { return Sources; }
        }

        public virtual string DPCPPLINKOptions { get; set; }
        public virtual string Platform { get; set; }
        public virtual string Compiler { get; set; }
        public virtual string ProjectFilePath { get; set; }
        public virtual string SolutionPath { get; set; }
        public virtual bool SYCLShowVerboseInformation
        {
            get { return GetBoolProperty("SYCLShowVerboseInformation"); }
            set { SetBoolProperty("SYCLShowVerboseInformation", value, new ArrayList()); }
        }
        public virtual string DebugInformationFormat
        {
            get { return GetEnumProperty("DebugInformationFormat"); }
            set { SetEnumProperty("DebugInformationFormat", value, new ArrayList()); }
        }
        public virtual string SYCLOptimization
        {
            get { return GetEnumProperty("SYCLOptimization"); }
            set { SetEnumProperty("SYCLOptimization", value, new ArrayList()); }
        }
        public virtual bool TreatWarningAsError
        {
            get { return GetBoolProperty("TreatWarningAsError"); }
            // When false, the switch emits the reverse form "/WX-".
            set { ToolSwitch ts = SetBoolProperty("TreatWarningAsError", value, new ArrayList(), "/WX-");
                // Adds the pairs WX to WX- and WX- to WX, so each form is linked to the other.
                ts.Overrides.AddLast(new KeyValuePair<string, string>("WX", "WX-"));
                ts.Overrides.AddLast(new KeyValuePair<string, string>("WX-", "WX"));
            }
        }
        public virtual bool SuppressStartupBanner
        {
            get { return GetBoolProperty("SuppressStartupBanner"); }
            set { SetBoolProperty("SuppressStartupBanner", value, new ArrayList()); }
        }
        public virtual string SpecifySyclTargets
        {
            get { return GetEnumProperty("SpecifySyclTargets"); }
            set { SetEnumProperty("SpecifySyclTargets", value, new ArrayList()); }
        }
        /// <summary>
        /// Deferred setter. The first assignment only records the value, so the getter returns null
        /// until Execute replays it. On replay the switch is created only if Compiler is not
        /// "DPCPP2022" (case ignored); otherwise the option is left out of the command line.
        /// </summary>
        public virtual string SpecifySyclForceTarget
        {
            get { return GetEnumProperty("SpecifySyclForceTarget"); }
            set
            {
                if (!taskParamValues.ContainsKey("SpecifySyclForceTarget"))
                {
                    taskParamValues["SpecifySyclForceTarget"] = value;
                }
                else
                { 
                    if (!String.Equals(Compiler, "DPCPP2022", StringComparison.OrdinalIgnoreCase))
                        SetEnumProperty("SpecifySyclForceTarget", value, new ArrayList());
                }
            }
        }
        public virtual string SpecifySyclBackendTargetOptions
        {
            get { return GetStringProperty("SpecifySyclBackendTargetOptions"); }
            // The null separator keeps the ToolSwitch default. The value is later emitted
            // specially by GenerateCommandsAccordingToType.
            set { SetStringProperty("SpecifySyclBackendTargetOptions", value, ToolSwitchType.StringPathRef, null, new ArrayList()); }
        }
        public virtual string SpecifySyclLinkerTargetOption
        {
            get { return GetStringProperty("SpecifySyclLinkerTargetOption"); }
            set { SetStringProperty("SpecifySyclLinkerTargetOption", value, ToolSwitchType.StringPathRef, null, new ArrayList()); }
        }
        public virtual string SpecifySyclBackendTargetOptionsForOpenMP
        {
            get { return GetStringProperty("SpecifySyclBackendTargetOptionsForOpenMP"); }
            set { SetStringProperty("SpecifySyclBackendTargetOptionsForOpenMP", value, ToolSwitchType.StringPathRef, null, new ArrayList()); }
        }
        public virtual string SpecifySyclLinkerTargetOptionForOpenMP
        {
            get { return GetStringProperty("SpecifySyclLinkerTargetOptionForOpenMP"); }
            set { SetStringProperty("SpecifySyclLinkerTargetOptionForOpenMP", value, ToolSwitchType.StringPathRef, null, new ArrayList()); }
        }
        public virtual bool SpecifySyclLink
        {
            get { return GetBoolProperty("SpecifySyclLink"); }
            set { SetBoolProperty("SpecifySyclLink", value, new ArrayList()); }
        }
        public virtual bool EnableFPGACompilationAhead
        {
            get { return GetBoolProperty("EnableFPGACompilationAhead"); }
            set { SetBoolProperty("EnableFPGACompilationAhead", value, new ArrayList()); }
        }
        /// <summary>
        /// An empty array leaves any earlier switch for this property in place. If the first entry
        /// starts with "-" or a quote followed by "-", a space is appended to the switch text so
        /// the arguments follow it as separate tokens; otherwise no separator is added.
        /// </summary>
        public virtual string[] SpecifyOfflineCompilerArgs
        {
            get { return GetStringArrayProperty("SpecifyOfflineCompilerArgs"); }
            set
            {
                if (value.Length > 0)
                {
                    if (value[0].StartsWith("-") || value[0].StartsWith("\"-"))
                    {
                        SetStringArrayProperty("SpecifyOfflineCompilerArgs", value, " ", new ArrayList());
                    }
                    else
                    {
                        SetStringArrayProperty("SpecifyOfflineCompilerArgs", value, new ArrayList());
                    }
                }
            }
        }
        public virtual string CreateDLL
        {
            get { return GetEnumProperty("CreateDLL"); }
            set { SetEnumProperty("CreateDLL", value, new ArrayList()); }
        }
        public virtual bool GenerateFPGAHardwareDeviceImage
        {
            get { return GetBoolProperty("GenerateFPGAHardwareDeviceImage"); }
            set { SetBoolProperty("GenerateFPGAHardwareDeviceImage", value, new ArrayList()); }
        }
        public virtual string EnableLinkDeviceLibraries
        {
            get { return GetStringProperty("EnableLinkDeviceLibraries"); }
            // The "=" separator joins the switch to its value; the same holds for the other three
            // device-library switches.
            set { SetStringProperty("EnableLinkDeviceLibraries", value, ToolSwitchType.StringPathRef, "=", new ArrayList()); }
        }
        public virtual string DisableLinkDeviceLibraries
        {
            get { return GetStringProperty("DisableLinkDeviceLibraries"); }
            set { SetStringProperty("DisableLinkDeviceLibraries", value, ToolSwitchType.StringPathRef, "=", new ArrayList()); }
        }
        public virtual string OpenMP
        {
            get { return GetEnumProperty("OpenMP"); }
            set { SetEnumProperty("OpenMP", value, new ArrayList()); }
        }
        public virtual string OpenMPOffloading
        {
            get { return GetEnumProperty("OpenMPOffloading"); }
            set { SetEnumProperty("OpenMPOffloading", value, new ArrayList()); }
        }
        public virtual string EnableLinkDeviceLibForOpenMP
        {
            get { return GetStringProperty("EnableLinkDeviceLibForOpenMP"); }
            set { SetStringProperty("EnableLinkDeviceLibForOpenMP", value, ToolSwitchType.StringPathRef, "=", new ArrayList()); }
        }
        public virtual string DisableLinkDeviceLibForOpenMP
        {
            get { return GetStringProperty("DisableLinkDeviceLibForOpenMP"); }
            set { SetStringProperty("DisableLinkDeviceLibForOpenMP", value, ToolSwitchType.StringPathRef, "=", new ArrayList()); }
        }
        public virtual string SpecifyCPUTargetForAOT
        {
            get { return GetEnumProperty("SpecifyCPUTargetForAOT"); }
            set { SetEnumProperty("SpecifyCPUTargetForAOT", value, new ArrayList()); }
        }
        public virtual string SpecifyGPUTargetForAOT
        {
            get { return GetEnumProperty("SpecifyGPUTargetForAOT"); }
            set { SetEnumProperty("SpecifyGPUTargetForAOT", value, new ArrayList()); }
        }
        public virtual string SpecifyBuffersSizeForOpenMP
        {
            get { return GetEnumProperty("SpecifyBuffersSizeForOpenMP"); }
            set { SetEnumProperty("SpecifyBuffersSizeForOpenMP", value, new ArrayList()); }
        }
        /// <summary>
        /// Deferred like SpecifySyclForceTarget. On replay the switch is created unless Compiler is
        /// "DPCPP2023" (case ignored), so the getter returns false until then and stays false for
        /// that compiler.
        /// </summary>
        public virtual bool ExposeExportedSymbols
        {
            get { return GetBoolProperty("ExposeExportedSymbols"); }
            set
            {
                if (!taskParamValues.ContainsKey("ExposeExportedSymbols"))
                {
                    taskParamValues["ExposeExportedSymbols"] = value;
                }
                else
                {
                    if (!String.Equals(Compiler, "DPCPP2023", StringComparison.OrdinalIgnoreCase))
                        SetBoolProperty("ExposeExportedSymbols", value, new ArrayList());

                }
            }
        }
        /// <summary>
        /// Builds its own switch instead of going through SetEnumProperty, because the value map is
        /// fixed here rather than read from SYCLProperties.
        /// </summary>
        public virtual string RuntimeLibrary
        {
            get { return IsPropertySet("RuntimeLibrary") ? ActiveToolSwitches["RuntimeLibrary"].Value : null; }
            set
            {
                ActiveToolSwitches.Remove("RuntimeLibrary");
                ToolSwitch switch1 = new ToolSwitch(ToolSwitchType.StringPathRef)
                {
                    DisplayName = "Runtime Library",
                    Description = "Specify runtime library for linking.     (/MD, /MDd)",
                    ArgumentRelationList = new ArrayList()
                };
                // MultiThreadedDLL maps to /MD and MultiThreadedDebugDLL maps to /MDd.
                string[][] switchMap = new string[][] { new string[] { "MultiThreadedDLL", "/MD" }, new string[] {"MultiThreadedDebugDLL","/MDd"}};
                switch1.SwitchValue = ReadSwitchMap("RuntimeLibrary", switchMap, value);
                switch1.Name = "RuntimeLibrary";
                switch1.Value = value;
                switch1.MultipleValues = true;
                ActiveToolSwitches.Add("RuntimeLibrary", switch1);
                this.AddActiveSwitchToolValue(switch1);
            }
        }

        #region private function
        /// <summary>
        /// Returns false when the property has never been set.
        /// </summary>
        private bool GetBoolProperty(string propertyName)
        {
            return IsPropertySet(propertyName) && ActiveToolSwitches[propertyName].BooleanValue;
        }
        /// <summary>
        /// Every setter helper first removes the existing entry, so setting a property again
        /// replaces its switch instead of adding a duplicate.
        /// </summary>
        private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList, string reverseSwitchValue)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch switch1 = new ToolSwitch(ToolSwitchType.Boolean);
            switch1.ArgumentRelationList = argumentRelationList;
            // The switch text is used only when the lookup returns something non-blank.
            if (!string.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName)))
            {
                switch1.SwitchValue = SYCLProperties.GetSwitch(propertyName);
            }
            // A null reverseSwitchValue leaves the ToolSwitch default, so only TreatWarningAsError
            // gets a reverse form here.
            if(reverseSwitchValue != null)
                switch1.ReverseSwitchValue = reverseSwitchValue;
            switch1.Name = propertyName;
            switch1.BooleanValue = value;
            ActiveToolSwitches.Add(propertyName, switch1);
            this.AddActiveSwitchToolValue(switch1);
            return switch1;
        }
        private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList)
        {
            return SetBoolProperty(propertyName, value, argumentRelationList, null);
        }
        private string GetStringProperty(string propertyName)
        {
            return IsPropertySet(propertyName) ? ActiveToolSwitches[propertyName].Value : null;
        }
        private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, string seperator, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch switch1 = new ToolSwitch(switchType);
            switch1.ArgumentRelationList = argumentRelationList;
            // The switch text is used unless the lookup returns "-".
            if (SYCLProperties.GetSwitch(propertyName) != "-")
            {
                switch1.SwitchValue = SYCLProperties.GetSwitch(propertyName);
            }
            if (seperator != null)
                switch1.Separator = seperator;
            switch1.Name = propertyName;
            switch1.Value = value;
            ActiveToolSwitches.Add(propertyName, switch1);
            this.AddActiveSwitchToolValue(switch1);
        }
        private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, ArrayList argumentRelationList)
        {
            SetStringProperty(propertyName, value, switchType, null, argumentRelationList);
        }
        private string[] GetStringArrayProperty(string propertyName)
        {
            return IsPropertySet(propertyName) ? ActiveToolSwitches[propertyName].StringList : null;
        }
        private void SetStringArrayProperty(string propertyName, string[] value, string seperator, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);

            ToolSwitch switch1 = new ToolSwitch(ToolSwitchType.StringArray);
            switch1.ArgumentRelationList = argumentRelationList;

            // When the lookup returns non-blank text, a non-null separator is appended to it. For
            // example, text S with ":" becomes "S:".
            if (!string.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName)))
            {
                string switchValue = null;
                switchValue = SYCLProperties.GetSwitch(propertyName);
                if (seperator != null)
                    switchValue += seperator;
                switch1.SwitchValue = switchValue;
            }
            switch1.Name = propertyName;
            switch1.StringList = value;
            ActiveToolSwitches.Add(propertyName, switch1);
            this.AddActiveSwitchToolValue(switch1);
        }
        void SetStringArrayProperty(string propertyName, string[] value, ArrayList argumentRelationList)
        {
            SetStringArrayProperty(propertyName, value, null, argumentRelationList);
        }
        private ITaskItem[] GetTaskItemArrayProperty(string propertyName)
        {
            return IsPropertySet(propertyName) ? ActiveToolSwitches[propertyName].TaskItemArray : null;
        }

        /// <summary>
        /// No switch text or name is set here, so only the items themselves, joined by the
        /// separator, are emitted.
        /// </summary>
        private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, string seperator, bool required, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch switch1 = new ToolSwitch(switchType);
            if (seperator != null)
            switch1.Separator = seperator;
            switch1.Required = required;
            switch1.ArgumentRelationList = argumentRelationList;
            switch1.TaskItemArray = value;
            ActiveToolSwitches.Add(propertyName, switch1);
            this.AddActiveSwitchToolValue(switch1);
        }
        private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, bool required, ArrayList argumentRelationList)
        {
            SetTaskItemArrayProperty(propertyName, value, switchType, null, required, argumentRelationList);
        }
        private string GetEnumProperty(string propertyName)
        {
            return IsPropertySet(propertyName) ? ActiveToolSwitches[propertyName].Value : null;
        }
        /// <summary>
        /// Enum properties turn the chosen value into switch text through the map for that property
        /// in SYCLProperties. MultipleValues is set on the switch.
        /// </summary>
        private void SetEnumProperty(string propertyName, string value, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch switch1 = new ToolSwitch(ToolSwitchType.StringPathRef);
            switch1.ArgumentRelationList = argumentRelationList;

            switch1.SwitchValue = ReadSwitchMap(propertyName, SYCLProperties.GetSwitchMap(propertyName), value);

            switch1.Name = propertyName;
            switch1.Value = value;
            switch1.MultipleValues = true;
            ActiveToolSwitches.Add(propertyName, switch1);
            this.AddActiveSwitchToolValue(switch1);
        }
        #endregion private function

        /// <summary>
        /// A null line throws. A line that Parser cannot split into parts is logged unchanged at
        /// the given importance. Otherwise Parser logs it as events, using the project and solution
        /// paths.
        /// </summary>
        protected override void LogEventsFromTextOutput(string singleLine, MessageImportance messageImportance)
        {
            if (singleLine == null)
            {
                throw new ArgumentNullException("singleLine", "cannot be null");
            }
            Parser.Parts p = Parser.Parse(TaskResources, singleLine);
            if (p == null)
            {
                this.Log.LogMessage(messageImportance, singleLine);
                return;
            }
            Parser.LogEvents(p, this.Log, ProjectFilePath, SolutionPath);
        }
        /// <summary>
        /// Replays deferred parameters before the base run builds the command line. The finally
        /// block empties taskParamValues even if the run throws.
        /// </summary>
        public override bool Execute()
        {
            try
            {
                ReEvaluateParams();
                return base.Execute();
            }
            finally
            {
                 taskParamValues.Clear();
            }
        }
        protected override int ExecuteTool(string pathToTool, string responseFileCommands, string commandLineCommands)
        {
            int returnCode = 0;
            try
            {
                // Doubles every backslash in both the response-file text and the command line, so
                // "C:\a\b.obj" is passed as "C:\\a\\b.obj".
                string responseFileCommand = responseFileCommands.Replace(@"\", @"\\");
                string commandLineCommand = commandLineCommands.Replace(@"\", @"\\");
                returnCode = base.TrackerExecuteTool(pathToTool, responseFileCommand, commandLineCommand);
            }
            finally
            {

                // Tlogs are rewritten after the tool call whether it succeeded or threw, but only
                // when tracking is enabled.
                if (this.MinimalRebuildFromTracking || this.TrackFileAccess)
                {
                    // Track outputs.
                    CanonicalTrackedOutputFiles outputs = new CanonicalTrackedOutputFiles(this.TLogWriteFiles);
                    // Track inputs.
                    CanonicalTrackedInputFiles sources = new CanonicalTrackedInputFiles(this.TLogReadFiles, this.Sources, this.ExcludedInputPaths, outputs, false, this.MaintainCompositeRootingMarkers);

                    // Loads the existing sources-to-command-line table so the entry for this
                    // source set can be replaced or removed.
                    IDictionary<string, string> sourcesToCommandLines = this.MapSourcesToCommandLines();
                    // If the compile failed.
                    if (returnCode != 0)
                    {
                        // Remove entries for the source file.
                        outputs.RemoveEntriesForSource(this.SourcesCompiled);
                        // On failure, the write and read entries for the compiled sources are
                        // dropped and saved. Their command-line entry is also removed, so the next
                        // build sees no record and runs the tool again.
                        outputs.SaveTlog();

                        // Remove entries for the source file.
                        sources.RemoveEntriesForSource(this.SourcesCompiled);
                        sources.SaveTlog();

                        // Delete the command.
                        sourcesToCommandLines.Remove(FileTracker.FormatRootingMarker(this.SourcesCompiled));
                        this.WriteSourcesToCommandLinesTable(sourcesToCommandLines);
                    }
                    // The compile succeeded
                    else
                    {
                        // Write out the new tlogs.
                        this.AddTaskSpecificOutputs(this.SourcesCompiled, outputs);
                        // Merges outputs this task adds and removes, and drops dependencies whose
                        // files no longer exist, before filtering.
                        this.RemoveTaskSpecificOutputs(outputs);
                        outputs.RemoveDependenciesFromEntryIfMissing(this.SourcesCompiled);

                        // Remove any files from the tlog's output that we don't want to track.
                        this.trackedOutputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
                        // The ignore list is keyed by FullPath and compared without case. It must
                        // be built before SaveTlog, because OutputDependencyFilter reads it. Two
                        // items with the same FullPath make Dictionary.Add throw.
                        if (this.TrackedOutputFilesToIgnore != null)
                        {
                            foreach (ITaskItem item in TrackedOutputFilesToIgnore)
                            {
                                this.trackedOutputFilesToRemove.Add(item.GetMetadata("FullPath"), item);
                            }
                        }
                        // The output filter also drops anything under the directories in
                        // directoriesToFilterOut. The TEMP directory is added to that list first,
                        // when set.
                        DependencyFilter outputFilter = new DependencyFilter(OutputDependencyFilter);
                        if (directoriesToFilterOut == null)
                            directoriesToFilterOut = new List<string>();

                        string tempDir = System.Environment.GetEnvironmentVariable("TEMP");
                        if (!string.IsNullOrEmpty(tempDir))
                            directoriesToFilterOut.Add(tempDir);
                        outputs.SaveTlog(outputFilter);

                        // Inputs are filtered the same way. InputDependencyFilter needs
                        // trackedInputFilesToRemove, which is built just before SaveTlog.
                        this.RemoveTaskSpecificInputs(sources);
                        sources.RemoveDependenciesFromEntryIfMissing(this.SourcesCompiled);

                        // Remove any files from the tlog's inputs that we don't want to track.
                        this.trackedInputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
                        if (this.TrackedInputFilesToIgnore != null)
                        {
                            foreach (ITaskItem item in TrackedInputFilesToIgnore)
                            {
                                this.trackedInputFilesToRemove.Add(item.GetMetadata("FullPath"), item);
                            }
                        }
                        DependencyFilter inputFilter = new DependencyFilter(InputDependencyFilter);
                        // Then the command line is recorded in tracking format under the rooting
                        // marker of the compiled sources. The next build compares against this
                        // entry to decide whether the link must run again.
                        sources.SaveTlog(inputFilter);

                        // For each source that was compiled, save the incremental tracking data.
                        sourcesToCommandLines[FileTracker.FormatRootingMarker(this.SourcesCompiled)] = this.GenerateCommandLine(CommandLineFormat.ForTracking, EscapeFormat.Default);

                        // Update the sources to commands table
                        this.WriteSourcesToCommandLinesTable(sourcesToCommandLines);
                    }
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Keeps an input path unless it is the OutputFile itself, the same path with a .pdb or
        /// .ilk extension, or a path on the input ignore list. All comparisons ignore case. For
        /// example, an OutputFile of out\app.exe excludes out\app.pdb and out\app.ilk.
        /// </summary>
        bool InputDependencyFilter(string fullInputPath)
        {
            if (fullInputPath.Equals(this.OutputFile, System.StringComparison.OrdinalIgnoreCase) ||
                fullInputPath.Equals(Path.ChangeExtension(this.OutputFile, ".pdb"), System.StringComparison.OrdinalIgnoreCase) ||
                fullInputPath.Equals(Path.ChangeExtension(this.OutputFile, ".ilk"), System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return (!this.trackedInputFilesToRemove.ContainsKey(fullInputPath));
        }
        /// <summary>
        /// An .inspxe output is always dropped, and its parent directory is added to
        /// directoriesToFilterOut. Any later path starting with a listed directory is then dropped
        /// too, so the list grows while SaveTlog runs and persists on the instance. Remaining paths
        /// are kept unless they are on the output ignore list.
        /// </summary>
        bool OutputDependencyFilter(string fullOutputPath)
        {
            if (Path.GetExtension(fullOutputPath).Equals(".inspxe", System.StringComparison.OrdinalIgnoreCase))
            {
                if (directoriesToFilterOut == null)
                    directoriesToFilterOut = new List<string>();

                string parentDir = Path.GetDirectoryName(fullOutputPath);
                if (!directoriesToFilterOut.Contains(parentDir))
                    directoriesToFilterOut.Add(parentDir);
                return false;
            }

            if (directoriesToFilterOut != null && directoriesToFilterOut.Any(elem => fullOutputPath.StartsWith(elem, System.StringComparison.OrdinalIgnoreCase)))
                return false;
            return (!this.trackedOutputFilesToRemove.ContainsKey(fullOutputPath));
        }
        protected override void GenerateCommandsAccordingToType(CommandLineBuilder builder, ToolSwitch toolSwitch, bool recursive, CommandLineFormat format, EscapeFormat escapeFormat)
        {
            // Removes a trailing "-unknown-unknown-sycldevice" from the targets switch text. These
            // edits change the ToolSwitch in place, so later command-line generations see the
            // already changed text.
            if (toolSwitch.Name == "SpecifySyclTargets" && toolSwitch.SwitchValue.EndsWith("-unknown-unknown-sycldevice"))
            {
                toolSwitch.SwitchValue = toolSwitch.SwitchValue.Substring(0, toolSwitch.SwitchValue.LastIndexOf("-unknown-unknown-sycldevice"));
            }
            // Turns dash-style switch text into slash style by trimming every leading dash, so
            // "-x" and "--x" both become "/x". The force-target and exported-symbols switches keep
            // their dashes.
            if (toolSwitch.SwitchValue.StartsWith("-") &&
                toolSwitch.Name != "SpecifySyclForceTarget" && toolSwitch.Name != "ExposeExportedSymbols")
            {
                toolSwitch.SwitchValue = "/" + toolSwitch.SwitchValue.TrimStart("-".ToCharArray());
            }
            // Target-option switches are written here and never reach the base formatter. A value
            // starting with "spir64" is joined to the switch with "=" and left unquoted. Any other
            // value has its surrounding quotes stripped and follows the switch after a space, so
            // the builder can quote it again as needed.
            if (toolSwitch.Name == "SpecifySyclBackendTargetOptions" || toolSwitch.Name == "SpecifySyclLinkerTargetOption" || 
                toolSwitch.Name == "SpecifySyclBackendTargetOptionsForOpenMP" || toolSwitch.Name == "SpecifySyclLinkerTargetOptionForOpenMP")
            {
                if (!toolSwitch.Value.StartsWith("spir64"))
                {
                    if (toolSwitch.Value.StartsWith("\""))
                    {
                        toolSwitch.Value = toolSwitch.Value.TrimStart(new char[] { '"' });
                    }
                    if (toolSwitch.Value.EndsWith("\""))
                    {
                        toolSwitch.Value = toolSwitch.Value.TrimEnd(new char[] { '"' });
                    }
                    builder.AppendSwitchIfNotNull(toolSwitch.SwitchValue + " ", toolSwitch.Value);
                }
                else
                {
                    builder.AppendSwitchUnquotedIfNotNull(toolSwitch.SwitchValue + "=", toolSwitch.Value);
                }
                return;
            }
            // These three link-only switches need /link before them. The check looks for "/link"
            // anywhere in the text built so far, so it is added at most once. AdditionalOptions is
            // emitted earlier, and PostProcessSwitchList gives it a leading /link whenever it is
            // non-empty.
            if (toolSwitch.Name == "AdditionalDependencies" || toolSwitch.Name == "AdditionalLibraryDirectories" || toolSwitch.Name == "IncrementalLinkDatabaseFile")
            {
                string tempStr = builder.ToString();
                string linkSwitchMode = "/link";
                if (!tempStr.Contains(linkSwitchMode))
                {
                    builder.AppendSwitchIfNotNull(linkSwitchMode, "");
                }
            }
            base.GenerateCommandsAccordingToType(builder, toolSwitch, recursive, format, escapeFormat);
        }


        /// <summary>
        /// Returns an empty string instead of null when no tracker log directory is set.
        /// </summary>
        protected override string TrackerIntermediateDirectory
        {
            get
            {
                if (TrackerLogDirectory != null) return TrackerLogDirectory; else return String.Empty;
            }
        }
        public virtual string TrackerLogDirectory
        {
            get { return GetStringProperty("TrackerLogDirectory"); }
            // A trailing slash is ensured before the directory is stored.
            set { SetStringProperty("TrackerLogDirectory", VCToolTask.EnsureTrailingSlash(value), ToolSwitchType.Directory, new ArrayList()); }
        }


        private ITaskItem[] preprocessOutput;
        private string[] objectFiles;
        private const string tool = "icx-cl.exe";
        private ArrayList switchOrderList = new ArrayList();
        /// <summary>
        /// For Compiler values ordinally at or above "DPCPP2023" (case ignored), output is never
        /// read as Unicode. Below that, or with a null Compiler, it follows BuildingInIde.
        /// </summary>
        protected override bool UseUnicodeOutput
        {
            get
            {
                if (String.Compare(Compiler, "DPCPP2023", StringComparison.OrdinalIgnoreCase) >= 0)
                    return false;
                else
                    return BuildingInIde;
            }
        }
        /// <summary>
        /// Rebuilt from the ignore lists on each successful tracked run, and read by the two
        /// dependency filters.
        /// </summary>
        Dictionary<string, ITaskItem> trackedInputFilesToRemove;
        Dictionary<string, ITaskItem> trackedOutputFilesToRemove;
        /// <summary>
        /// Created lazily and never cleared, so TEMP and any .inspxe directories added by one run
        /// stay in the list for later runs on the same instance.
        /// </summary>
        IList<string> directoriesToFilterOut;
    }
}
