/*
 * Drives the xilink.exe linker from MSBuild: each public property setter turns its input into a
 * ToolSwitch in the base class's ActiveToolSwitches, and the constructor's switchOrderList fixes
 * the order in which the base class writes those switches onto the command line. Execute first
 * replays deferred assignments parked in taskParamValues, then hands control to the tracked
 * tool-task machinery, which ends up in ExecuteTool. ExecuteTool runs the linker under file
 * tracking and afterwards rewrites the read and write tlogs through InputDependencyFilter and
 * OutputDependencyFilter, which read ignore tables and directory lists built just before each
 * save. Each line the linker prints passes through LogEventsFromTextOutput, which forwards lines
 * the parser recognizes to Parser.LogEvents.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Build.CPPTasks;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Intel.Misc.Utilities;
namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// A TrackedVCToolTask subclass: the base class builds the command line from ActiveToolSwitches
    /// and uses the tlogs and command-line table to decide whether to run the tool. This class
    /// supplies the switch definitions, their order, the tlog names and the post-run tlog cleanup.
    /// </summary>
    public class XILINK : TrackedVCToolTask
    {
        /// <summary>
        /// Holds whatever the ObjectFiles setter last received and starts as null; the getter hands
        /// it back unchanged.
        /// </summary>
        private string[] objectFiles;
        /// <summary>
        /// Starts as an empty array, not null, so reading PreprocessOutput before any assignment
        /// yields zero items instead of a null reference.
        /// </summary>
        private ITaskItem[] preprocessOutput = new ITaskItem[0];
        /// <summary>
        /// Switch names in command-line order. It is filled once in the constructor and returned as
        /// the same instance by SwitchOrderList.
        /// </summary>
        private ArrayList switchOrderList;
        /// <summary>
        /// Full paths of tracked inputs to leave out of the read tlog, keyed without regard to
        /// case. ExecuteTool rebuilds it on each successful tracked run just before the input tlog
        /// is saved, because InputDependencyFilter looks paths up here; it is null until that first
        /// rebuild.
        /// </summary>
        private Dictionary<string, ITaskItem> trackedInputFilesToRemove;
        /// <summary>
        /// Full paths of tracked outputs to leave out of the write tlog, rebuilt in ExecuteTool
        /// right before the write tlog is saved with OutputDependencyFilter, which reads it. Null
        /// until the first successful tracked run.
        /// </summary>
        private Dictionary<string, ITaskItem> trackedOutputFilesToRemove;
        /// <summary>
        /// Directory prefixes whose tracked writes are dropped from the write tlog. Created on
        /// first need, it gains the TEMP directory in ExecuteTool and the folder of each .inspxe
        /// output that OutputDependencyFilter sees, and it stays on the instance between calls.
        /// </summary>
        private IList<string> directoriesToFilterOut;
        /// <summary>
        /// Tool path, response-file commands and command-line commands joined by single spaces. It
        /// is captured before the linker starts so the finally block in ExecuteTool can compare it.
        /// </summary>
        private string commandLine;

        /// <summary>
        /// Replays values parked in taskParamValues by assigning each again through reflection on
        /// the runtime type's public property of the same name. Every key must name such a
        /// property: GetProperty would otherwise return null and the SetValue call would throw.
        /// InterproceduralOptimization is the setter that parks its value here.
        /// </summary>
        private void ReEvaluateParams()
        {
            foreach (KeyValuePair<string, object> pair in taskParamValues)
            {
                string key = pair.Key;
                object val = pair.Value;
                // On this second assignment the setter finds its key already present, so it builds
                // the switch instead of parking again; because it does not write to the
                // dictionary, the foreach over taskParamValues is not broken by a changed
                // collection.
                GetType().GetProperty(key).SetValue(this, val);
            }
        }
        /// <summary>
        /// Runs once per AppDomain before the first instance is used, subscribing
        /// MiscUtilitiesAssemblyResolver.ResolverHandler to AssemblyResolve so that failed assembly
        /// loads are offered to that handler.
        /// </summary>
        static XILINK()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(MiscUtilitiesAssemblyResolver.ResolverHandler);
        }
        /// <summary>
        /// Property values whose assignment is postponed until Execute, keyed by property name.
        /// Execute empties it in a finally block, so the next run starts without leftovers even if
        /// the base Execute throws.
        /// </summary>
        protected Dictionary<string, object> taskParamValues = new Dictionary<string, object>();
        /// <summary>
        /// Passes the base class a ResourceManager over the embedded
        /// Intel.Build.ICXTasks.Resources.Resources table; TaskResources, which
        /// LogEventsFromTextOutput hands to the parser, comes from it.
        /// </summary>
        public XILINK() : base(new System.Resources.ResourceManager("Intel.Build.ICXTasks.Resources.Resources", Assembly.GetExecutingAssembly()))
        {
            // Unlike the static hook, these two handlers are subscribed every time an instance is
            // constructed, since += on the AssemblyResolve event appends one more subscription per
            // construction.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Intel.Misc.Utilities.AssemblyResolver.OptreportsDBAssemblyResolver);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Intel.Misc.Utilities.AssemblyResolver.OptreportsDBresourcesAssemblyResolver);
            // The base class walks this list when it writes switches, so set switches appear on
            // the linker command line in this order, and a property whose name is absent from the
            // list is not written even when assigned.
            this.switchOrderList = new ArrayList();
            // AlwaysAppend leads the list, so the text returned by the AlwaysAppend override,
            // taken from XILINKOptions, comes ahead of every named switch.
            this.switchOrderList.Add("AlwaysAppend");
            // OutputFile is placed early, giving /OUT:path near the front of the command line
            // right after the always-appended text.
            this.switchOrderList.Add("OutputFile");
            this.switchOrderList.Add("ShowProgress");
            this.switchOrderList.Add("Version");
            this.switchOrderList.Add("LinkIncremental");
            this.switchOrderList.Add("IncrementalLinkDatabaseFile");
            this.switchOrderList.Add("SuppressStartupBanner");
            this.switchOrderList.Add("IgnoreImportLibrary");
            this.switchOrderList.Add("RegisterOutput");
            this.switchOrderList.Add("PerUserRedirection");
            this.switchOrderList.Add("AdditionalLibraryDirectories");
            this.switchOrderList.Add("LinkLibraryDependencies");
            this.switchOrderList.Add("UseLibraryDependencyInputs");
            this.switchOrderList.Add("LinkStatus");
            this.switchOrderList.Add("PreventDllBinding");
            this.switchOrderList.Add("TreatLinkerWarningAsErrors");
            this.switchOrderList.Add("ForceFileOutput");
            this.switchOrderList.Add("CreateHotPatchableImage");
            this.switchOrderList.Add("SpecifySectionAttributes");
            this.switchOrderList.Add("MSDOSStubFileName");
            // TrackerLogDirectory is in the order list but its setter gives the switch no switch
            // text; TrackerIntermediateDirectory reads the same value for the tlog location.
            this.switchOrderList.Add("TrackerLogDirectory");
            // The raw link-line items from LinkingLineGeneratedByMKLLinkTool come just before
            // AdditionalDependencies, so those items precede the additional libraries.
            this.switchOrderList.Add("LinkingLineGeneratedByMKLLinkTool");
            this.switchOrderList.Add("AdditionalDependencies");
            this.switchOrderList.Add("IgnoreAllDefaultLibraries");
            this.switchOrderList.Add("IgnoreSpecificDefaultLibraries");
            this.switchOrderList.Add("ModuleDefinitionFile");
            this.switchOrderList.Add("AddModuleNamesToAssembly");
            this.switchOrderList.Add("EmbedManagedResourceFile");
            this.switchOrderList.Add("ForceSymbolReferences");
            this.switchOrderList.Add("DelayLoadDLLs");
            this.switchOrderList.Add("AssemblyLinkResource");
            this.switchOrderList.Add("GenerateManifest");
            this.switchOrderList.Add("ManifestFile");
            this.switchOrderList.Add("ManifestEmbed");
            this.switchOrderList.Add("ManifestInput");
            this.switchOrderList.Add("Natvis");
            this.switchOrderList.Add("AdditionalManifestDependencies");
            this.switchOrderList.Add("AllowIsolation");
            this.switchOrderList.Add("EnableUAC");
            this.switchOrderList.Add("UACExecutionLevel");
            this.switchOrderList.Add("UACUIAccess");
            this.switchOrderList.Add("GenerateDebugInformation");
            this.switchOrderList.Add("ProgramDatabaseFile");
            this.switchOrderList.Add("StripPrivateSymbols");
            this.switchOrderList.Add("GenerateMapFile");
            this.switchOrderList.Add("MapFileName");
            this.switchOrderList.Add("MapExports");
            this.switchOrderList.Add("AssemblyDebug");
            this.switchOrderList.Add("SubSystem");
            this.switchOrderList.Add("MinimumRequiredVersion");
            this.switchOrderList.Add("HeapReserveSize");
            this.switchOrderList.Add("HeapCommitSize");
            this.switchOrderList.Add("StackReserveSize");
            this.switchOrderList.Add("StackCommitSize");
            this.switchOrderList.Add("LargeAddressAware");
            this.switchOrderList.Add("TerminalServerAware");
            this.switchOrderList.Add("SwapRunFromCD");
            this.switchOrderList.Add("SwapRunFromNET");
            this.switchOrderList.Add("Driver");
            this.switchOrderList.Add("OptimizeReferences");
            this.switchOrderList.Add("EnableCOMDATFolding");
            this.switchOrderList.Add("FunctionOrder");
            // Compiler-driver options written with -q or /q, from LlvmTransitionalOption through
            // ProfileGuidedOptimization, are grouped here between the optimization switches and
            // the IDL switches.
            this.switchOrderList.Add("LlvmTransitionalOption");
            this.switchOrderList.Add("InterproceduralOptimization");
            this.switchOrderList.Add("LinkTimeOptimization");
            this.switchOrderList.Add("ExtraOptionsAsCompiledWithIPOAndOptLevel");
            this.switchOrderList.Add("WPOAssemblyOutput");
            this.switchOrderList.Add("WPOAsmListLocation");
            this.switchOrderList.Add("WPOObjectFile");
            this.switchOrderList.Add("ProfileGuidedOptimization");
            this.switchOrderList.Add("MidlCommandFile");
            this.switchOrderList.Add("IgnoreEmbeddedIDL");
            this.switchOrderList.Add("MergedIDLBaseFileName");
            this.switchOrderList.Add("TypeLibraryFile");
            this.switchOrderList.Add("TypeLibraryResourceID");
            this.switchOrderList.Add("AppContainer");
            this.switchOrderList.Add("GenerateWindowsMetadata");
            this.switchOrderList.Add("WindowsMetadataFile");
            this.switchOrderList.Add("WindowsMetadataLinkKeyFile");
            this.switchOrderList.Add("WindowsMetadataKeyContainer");
            this.switchOrderList.Add("WindowsMetadataLinkDelaySign");
            this.switchOrderList.Add("WindowsMetadataSignHash");
            this.switchOrderList.Add("EntryPointSymbol");
            this.switchOrderList.Add("NoEntryPoint");
            this.switchOrderList.Add("SetChecksum");
            this.switchOrderList.Add("BaseAddress");
            this.switchOrderList.Add("RandomizedBaseAddress");
            this.switchOrderList.Add("FixedBaseAddress");
            this.switchOrderList.Add("DataExecutionPrevention");
            this.switchOrderList.Add("TurnOffAssemblyGeneration");
            this.switchOrderList.Add("SupportUnloadOfDelayLoadedDLL");
            this.switchOrderList.Add("SupportNobindOfDelayLoadedDLL");
            this.switchOrderList.Add("ImportLibrary");
            this.switchOrderList.Add("MergeSections");
            this.switchOrderList.Add("TargetMachine");
            this.switchOrderList.Add("Profile");
            this.switchOrderList.Add("CLRThreadAttribute");
            this.switchOrderList.Add("CLRSupportLastError");
            this.switchOrderList.Add("CLRImageType");
            this.switchOrderList.Add("KeyFile");
            this.switchOrderList.Add("KeyContainer");
            this.switchOrderList.Add("DelaySign");
            this.switchOrderList.Add("CLRUnmanagedCodeCheck");
            this.switchOrderList.Add("DetectOneDefinitionRule");
            this.switchOrderList.Add("SectionAlignment");
            this.switchOrderList.Add("ImageHasSafeExceptionHandlers");
            this.switchOrderList.Add("LinkDLL");
            // Sources comes near the end, so the input files follow nearly all switches; only
            // AdditionalOptions, BuildingInIde and the two guard switches come after them.
            this.switchOrderList.Add("Sources");
            // AdditionalOptions has no property of its own in this class; the name refers to the
            // base class member of that name, placed after the inputs.
            this.switchOrderList.Add("AdditionalOptions");
            this.switchOrderList.Add("BuildingInIde");
            this.switchOrderList.Add("ControlFlowGuard");
            this.switchOrderList.Add("GuardEHContMetadata");
        }
        /// <summary>
        /// Adjusts the BaseAddress switch after the base class has finished its own pass over the
        /// active switches. A value that is neither hexadecimal with a 0x prefix, nor a plain
        /// decimal long, nor already prefixed with @ is treated as a file reference and gets @
        /// after the colon.
        /// </summary>
        protected override void PostProcessSwitchList()
        {
            // The base pass runs first, so this adjustment acts on the switch list as the base
            // class left it.
            base.PostProcessSwitchList();
            if (base.IsPropertySet("BaseAddress"))
            {
                // TrimStart with an empty character array strips leading white space, so a value
                // such as ' 0x10000000' is still recognized by the 0x test.
                string value = base.ActiveToolSwitches["BaseAddress"].Value.TrimStart(new char[0]);
                long result = 0L;
                // Examples: '0x10000000' starts with 0x and '268435456' parses as a long, so both
                // keep the ':' separator; '@bases.txt,app' already carries @ and is left alone;
                // 'bases.txt,app' fails all four tests and enters the branch.
                if ((!value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && !long.TryParse(value, out result)) && (!value.StartsWith("@", StringComparison.OrdinalIgnoreCase) && !value.StartsWith("\"@", StringComparison.OrdinalIgnoreCase)))
                {
                    // Replaces the setter's ':' so the last example above is written as
                    // /BASE:@bases.txt,app, a reference the linker reads from that file.
                    base.ActiveToolSwitches["BaseAddress"].Separator = ":@";
                }
            }
        }
        /// <summary>
        /// Raw link-line items: the switch gets no SwitchValue, so each string is written as given
        /// with no prefix, and no DisplayName or Description is attached.
        /// </summary>
        public virtual string[] LinkingLineGeneratedByMKLLinkTool
        {
            get
            {
                if (base.IsPropertySet("LinkingLineGeneratedByMKLLinkTool"))
                {
                    // Getters return stored switch data only when IsPropertySet reports the name;
                    // a property that was never assigned reads as null.
                    return base.ActiveToolSwitches["LinkingLineGeneratedByMKLLinkTool"].StringList;
                }
                return null;
            }
            set
            {
                // Every switch setter removes the old entry first: ActiveToolSwitches is a
                // dictionary whose Add throws on a duplicate key, so without this a second
                // assignment of the same property would fail.
                base.ActiveToolSwitches.Remove("LinkingLineGeneratedByMKLLinkTool");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.Name = "LinkingLineGeneratedByMKLLinkTool";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("LinkingLineGeneratedByMKLLinkTool", toolSwitch);
                // Called only after all fields of the switch are filled, the same closing step
                // most setters here take.
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// No SwitchValue is set, so each entry is written bare; ['kernel32.lib', 'user32.lib']
        /// puts both library names on the command line with no prefix.
        /// </summary>
        public virtual string[] AdditionalDependencies
        {
            get
            {
                if (base.IsPropertySet("AdditionalDependencies"))
                {
                    return base.ActiveToolSwitches["AdditionalDependencies"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("AdditionalDependencies");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Additional Dependencies";
                // The Description and DisplayName strings are descriptive metadata on the switch;
                // the command-line text comes only from SwitchValue, the separator and the value.
                toolSwitch.Description = "Specifies additional items to add to the link command line [i.e. kernel32.lib] ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "AdditionalDependencies";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("AdditionalDependencies", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Each entry is prefixed with /LIBPATH:, so ['C:\lib', 'D:\lib'] yields /LIBPATH:C:\lib
        /// and /LIBPATH:D:\lib as two separate switches.
        /// </summary>
        public virtual string[] AdditionalLibraryDirectories
        {
            get
            {
                if (base.IsPropertySet("AdditionalLibraryDirectories"))
                {
                    return base.ActiveToolSwitches["AdditionalLibraryDirectories"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("AdditionalLibraryDirectories");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Additional Library Directories";
                toolSwitch.Description = "Allows the user to override the environmental library path (/LIBPATH:folder)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/LIBPATH:";
                toolSwitch.Name = "AdditionalLibraryDirectories";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("AdditionalLibraryDirectories", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Each attribute string in the array becomes its own /MANIFESTDEPENDENCY: switch, in array
        /// order.
        /// </summary>
        public virtual string[] AdditionalManifestDependencies
        {
            get
            {
                if (base.IsPropertySet("AdditionalManifestDependencies"))
                {
                    return base.ActiveToolSwitches["AdditionalManifestDependencies"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("AdditionalManifestDependencies");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Additional Manifest Dependencies";
                toolSwitch.Description = "/MANIFESTDEPENDENCY lets you specify attributes that will be placed in the dependency section of the manifest file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/MANIFESTDEPENDENCY:";
                toolSwitch.Name = "AdditionalManifestDependencies";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("AdditionalManifestDependencies", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// One /ASSEMBLYMODULE: switch is written per module name supplied.
        /// </summary>
        public virtual string[] AddModuleNamesToAssembly
        {
            get
            {
                if (base.IsPropertySet("AddModuleNamesToAssembly"))
                {
                    return base.ActiveToolSwitches["AddModuleNamesToAssembly"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("AddModuleNamesToAssembly");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Add Module to Assembly";
                toolSwitch.Description = "The /ASSEMBLYMODULE option allows you to add a module reference to an assembly. Type information in the module will not be available to the assembly program that added the module reference. However, type information in the module will be available to any program that references the assembly.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ASSEMBLYMODULE:";
                toolSwitch.Name = "AddModuleNamesToAssembly";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("AddModuleNamesToAssembly", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Only a reverse form is defined, so true contributes no text and false writes
        /// /ALLOWISOLATION:NO. The getter returns false both when unset and when set to false.
        /// </summary>
        public virtual bool AllowIsolation
        {
            get
            {
                return (base.IsPropertySet("AllowIsolation") && base.ActiveToolSwitches["AllowIsolation"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("AllowIsolation");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Allow Isolation";
                toolSwitch.Description = "Specifies behavior for manifest lookup. (/ALLOWISOLATION:NO)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.ReverseSwitchValue = "/ALLOWISOLATION:NO";
                toolSwitch.Name = "AllowIsolation";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("AllowIsolation", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Two-form boolean: true writes /ASSEMBLYDEBUG, false writes /ASSEMBLYDEBUG:DISABLE.
        /// </summary>
        public virtual bool AssemblyDebug
        {
            get
            {
                return (base.IsPropertySet("AssemblyDebug") && base.ActiveToolSwitches["AssemblyDebug"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("AssemblyDebug");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Debuggable Assembly";
                toolSwitch.Description = "/ASSEMBLYDEBUG emits the DebuggableAttribute attribute with debug information tracking and disables JIT optimizations.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ASSEMBLYDEBUG";
                toolSwitch.ReverseSwitchValue = "/ASSEMBLYDEBUG:DISABLE";
                toolSwitch.Name = "AssemblyDebug";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("AssemblyDebug", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                // Overrides are filled after the switch was stored; that still takes effect
                // because ActiveToolSwitches holds this same ToolSwitch object. Each pair links
                // one spelling of the option, without its leading slash, to the spelling it
                // conflicts with, in both directions.
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("ASSEMBLYDEBUG", "ASSEMBLYDEBUG:DISABLE"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("ASSEMBLYDEBUG:DISABLE", "ASSEMBLYDEBUG"));
            }
        }
        /// <summary>
        /// /ASSEMBLYLINKRESOURCE: is prefixed to every resource entry in the array.
        /// </summary>
        public virtual string[] AssemblyLinkResource
        {
            get
            {
                if (base.IsPropertySet("AssemblyLinkResource"))
                {
                    return base.ActiveToolSwitches["AssemblyLinkResource"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("AssemblyLinkResource");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Assembly Link Resource";
                toolSwitch.Description = "The /ASSEMBLYLINKRESOURCE option creates a link to a .NET Framework resource in the output file; the resource file is not placed in the output file. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ASSEMBLYLINKRESOURCE:";
                toolSwitch.Name = "AssemblyLinkResource";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("AssemblyLinkResource", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Fixed at true with no setter, so callers cannot change it; the tracking base class reads
        /// it.
        /// </summary>
        public override bool AttributeFileTracking
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// String switch with ':' between /BASE and the value, giving /BASE:0x10000000;
        /// PostProcessSwitchList may later change that separator to ':@'.
        /// </summary>
        public virtual string BaseAddress
        {
            get
            {
                if (base.IsPropertySet("BaseAddress"))
                {
                    return base.ActiveToolSwitches["BaseAddress"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("BaseAddress");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Base Address";
                toolSwitch.Description = "Sets a base address for the program (/BASE:{address[,size] | @filename,key})";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "BaseAddress";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/BASE";
                base.ActiveToolSwitches.Add("BaseAddress", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// No switch text is set, so this property writes nothing itself; UseUnicodeOutput returns
        /// its value, and an unset property reads as false.
        /// </summary>
        public virtual bool BuildingInIde
        {
            get
            {
                return (base.IsPropertySet("BuildingInIde") && base.ActiveToolSwitches["BuildingInIde"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("BuildingInIde");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "BuildingInIde";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("BuildingInIde", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /APPCONTAINER; with no reverse form, false and unset both write nothing.
        /// </summary>
        public virtual bool AppContainer
        {
            get
            {
                return (base.IsPropertySet("AppContainer") && base.ActiveToolSwitches["AppContainer"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("AppContainer");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/APPCONTAINER";
                toolSwitch.Name = "AppContainer";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("AppContainer", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Enumerated string mapped through ReadSwitchMap: ForceIJWImage, ForcePureILImage and
        /// ForceSafeILImage select /CLRIMAGETYPE:IJW, PURE and SAFE, and Default maps to an empty
        /// string, so it yields no switch text.
        /// </summary>
        public virtual string CLRImageType
        {
            get
            {
                if (base.IsPropertySet("CLRImageType"))
                {
                    return base.ActiveToolSwitches["CLRImageType"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("CLRImageType");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "CLR Image Type";
                toolSwitch.Description = "Sets the type (IJW, pure, or safe) of a CLR image.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "ForceIJWImage", "/CLRIMAGETYPE:IJW" }, new string[] { "ForcePureILImage", "/CLRIMAGETYPE:PURE" }, new string[] { "ForceSafeILImage", "/CLRIMAGETYPE:SAFE" }, new string[] { "Default", "" } };
                // SwitchValue receives the mapped text while Value keeps the name passed in, so
                // the getter returns 'ForceIJWImage', not '/CLRIMAGETYPE:IJW'.
                toolSwitch.SwitchValue = base.ReadSwitchMap("CLRImageType", switchMap, value);
                toolSwitch.Name = "CLRImageType";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("CLRImageType", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Enabled, Disabled and SystemDlls select the plain, :NO and :SYSTEMDLL forms of the
        /// switch text; Value keeps the name for the getter.
        /// </summary>
        public virtual string CLRSupportLastError
        {
            get
            {
                if (base.IsPropertySet("CLRSupportLastError"))
                {
                    return base.ActiveToolSwitches["CLRSupportLastError"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("CLRSupportLastError");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Preserve Last Error Code for PInvoke Calls";
                toolSwitch.Description = "/CLRSUPPORTLASTERROR, which is on by default, preserves the last error code of functions called through the P/Invoke mechanism, which allows you to call native functions in DLLS, from code compiled with /clr.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "Enabled", "/CLRSupportLastError" }, new string[] { "Disabled", "/CLRSupportLastError:NO" }, new string[] { "SystemDlls", "/CLRSupportLastError:SYSTEMDLL" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("CLRSupportLastError", switchMap, value);
                toolSwitch.Name = "CLRSupportLastError";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("CLRSupportLastError", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// MTAThreadingAttribute, STAThreadingAttribute and DefaultThreadingAttribute select
        /// /CLRTHREADATTRIBUTE:MTA, :STA and :NONE respectively.
        /// </summary>
        public virtual string CLRThreadAttribute
        {
            get
            {
                if (base.IsPropertySet("CLRThreadAttribute"))
                {
                    return base.ActiveToolSwitches["CLRThreadAttribute"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("CLRThreadAttribute");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "CLR Thread Attribute";
                toolSwitch.Description = "Explicitly specify the threading attribute for the entry point of your CLR program.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "MTAThreadingAttribute", "/CLRTHREADATTRIBUTE:MTA" }, new string[] { "STAThreadingAttribute", "/CLRTHREADATTRIBUTE:STA" }, new string[] { "DefaultThreadingAttribute", "/CLRTHREADATTRIBUTE:NONE" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("CLRThreadAttribute", switchMap, value);
                toolSwitch.Name = "CLRThreadAttribute";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("CLRThreadAttribute", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /CLRUNMANAGEDCODECHECK and false writes /CLRUNMANAGEDCODECHECK:NO.
        /// </summary>
        public virtual bool CLRUnmanagedCodeCheck
        {
            get
            {
                return (base.IsPropertySet("CLRUnmanagedCodeCheck") && base.ActiveToolSwitches["CLRUnmanagedCodeCheck"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("CLRUnmanagedCodeCheck");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "CLR Unmanaged Code Check";
                toolSwitch.Description = "/CLRUNMANAGEDCODECHECK specifies whether the linker will apply SuppressUnmanagedCodeSecurityAttribute to linker-generated PInvoke calls from managed code into native DLLs.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/CLRUNMANAGEDCODECHECK";
                toolSwitch.ReverseSwitchValue = "/CLRUNMANAGEDCODECHECK:NO";
                toolSwitch.Name = "CLRUnmanagedCodeCheck";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("CLRUnmanagedCodeCheck", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                // The two pairs link the plain and :NO spellings as conflicting forms of the same
                // option, in both directions.
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("CLRUNMANAGEDCODECHECK", "CLRUNMANAGEDCODECHECK:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("CLRUNMANAGEDCODECHECK:NO", "CLRUNMANAGEDCODECHECK"));
            }
        }
        /// <summary>
        /// A string rather than a boolean so either an enum name or a bool string can arrive:
        /// 'Guard' and 'true' both yield /guard:cf, while 'false' maps to empty text.
        /// </summary>
        public virtual string ControlFlowGuard
        {
            get
            {
                if (base.IsPropertySet("ControlFlowGuard"))
                {
                    return base.ActiveToolSwitches["ControlFlowGuard"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ControlFlowGuard");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Control Flow Guard";
                toolSwitch.Description = "Guard security check helps detect attempts to dispatch to illegal block of code. (/guard:cf)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "Guard", "/guard:cf" }, new string[] { "true", "/guard:cf" }, new string[] { "false", "" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("ControlFlowGuard", switchMap, value);
                toolSwitch.Name = "ControlFlowGuard";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("ControlFlowGuard", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /guard:ehcont; no reverse text is set, so false and unset write nothing.
        /// </summary>
        public virtual bool GuardEHContMetadata
        {
            get
            {
                return (base.IsPropertySet("GuardEHContMetadata") && base.ActiveToolSwitches["GuardEHContMetadata"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("GuardEHContMetadata");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Enable EH Continuation Metadata";
                toolSwitch.Description = "Generates a sorted list of all the valid exception handling continuation targets for a binary, used during runtime for RIP validation. Currently available for x64 builds. (/guard:ehcont)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/guard:ehcont";
                toolSwitch.Name = "GuardEHContMetadata";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("GuardEHContMetadata", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File name of the command tlog that the tracking base class reads and writes for this
        /// tool.
        /// </summary>
        protected override string CommandTLogName
        {
            get
            {
                return "xilink.command.1.tlog";
            }
        }
        /// <summary>
        /// Enabled writes /FUNCTIONPADMIN with no size, while X86Image, X64Image and ItaniumImage
        /// write it with the sizes shown in the map.
        /// </summary>
        public virtual string CreateHotPatchableImage
        {
            get
            {
                if (base.IsPropertySet("CreateHotPatchableImage"))
                {
                    return base.ActiveToolSwitches["CreateHotPatchableImage"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("CreateHotPatchableImage");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Create Hot Patchable Image";
                toolSwitch.Description = "Prepares an image for hotpatching.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "Enabled", "/FUNCTIONPADMIN" }, new string[] { "X86Image", "/FUNCTIONPADMIN:5" }, new string[] { "X64Image", "/FUNCTIONPADMIN:6" }, new string[] { "ItaniumImage", "/FUNCTIONPADMIN:16" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("CreateHotPatchableImage", switchMap, value);
                toolSwitch.Name = "CreateHotPatchableImage";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("CreateHotPatchableImage", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /NXCOMPAT and false writes /NXCOMPAT:NO.
        /// </summary>
        public virtual bool DataExecutionPrevention
        {
            get
            {
                return (base.IsPropertySet("DataExecutionPrevention") && base.ActiveToolSwitches["DataExecutionPrevention"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("DataExecutionPrevention");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Data Execution Prevention (DEP)";
                toolSwitch.Description = "Marks an executable as having been tested to be compatible with Windows Data Execution Prevention feature. (/NXCOMPAT[:NO])";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NXCOMPAT";
                toolSwitch.ReverseSwitchValue = "/NXCOMPAT:NO";
                toolSwitch.Name = "DataExecutionPrevention";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("DataExecutionPrevention", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                // NXCOMPAT and NXCOMPAT:NO are recorded as conflicting spellings of each other.
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("NXCOMPAT", "NXCOMPAT:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("NXCOMPAT:NO", "NXCOMPAT"));
            }
        }
        /// <summary>
        /// One /DELAYLOAD: switch per DLL name, so ['a.dll', 'b.dll'] produces /DELAYLOAD:a.dll and
        /// /DELAYLOAD:b.dll.
        /// </summary>
        public virtual string[] DelayLoadDLLs
        {
            get
            {
                if (base.IsPropertySet("DelayLoadDLLs"))
                {
                    return base.ActiveToolSwitches["DelayLoadDLLs"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("DelayLoadDLLs");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Delay Loaded Dlls";
                toolSwitch.Description = "The /DELAYLOAD option causes delayed loading of DLLs. The dllname specifies a DLL to delay load. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DELAYLOAD:";
                toolSwitch.Name = "DelayLoadDLLs";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("DelayLoadDLLs", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /DELAYSIGN and false /DELAYSIGN:NO; the two are recorded as conflicting
        /// spellings below.
        /// </summary>
        public virtual bool DelaySign
        {
            get
            {
                return (base.IsPropertySet("DelaySign") && base.ActiveToolSwitches["DelaySign"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("DelaySign");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Delay Sign";
                toolSwitch.Description = "Partially sign an assembly. Use /DELAYSIGN if you only want to place the public key in the assembly. The default is /DELAYSIGN:NO.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DELAYSIGN";
                toolSwitch.ReverseSwitchValue = "/DELAYSIGN:NO";
                toolSwitch.Name = "DelaySign";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("DelaySign", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("DELAYSIGN", "DELAYSIGN:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("DELAYSIGN:NO", "DELAYSIGN"));
            }
        }
        /// <summary>
        /// True writes /ODR; no reverse form, so false writes nothing.
        /// </summary>
        public virtual bool DetectOneDefinitionRule
        {
            get
            {
                return (base.IsPropertySet("DetectOneDefinitionRule") && base.ActiveToolSwitches["DetectOneDefinitionRule"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("DetectOneDefinitionRule");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Detect One Definition Rule violations";
                toolSwitch.Description = "Detect One Definition Rule violations for user defined types. This option requires debug information (Zi/ZI/Z7 and DEBUG)   in each module and in the program to diagnose ODR violations. (/ODR)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ODR";
                toolSwitch.Name = "DetectOneDefinitionRule";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("DetectOneDefinitionRule", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// NotSet maps to empty text; Driver, UpOnly and WDM select /Driver, /DRIVER:UPONLY and
        /// /DRIVER:WDM.
        /// </summary>
        public virtual string Driver
        {
            get
            {
                if (base.IsPropertySet("Driver"))
                {
                    return base.ActiveToolSwitches["Driver"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("Driver");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Driver";
                toolSwitch.Description = "Use the /DRIVER linker option to build a Windows NT kernel mode driver.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "NotSet", "" }, new string[] { "Driver", "/Driver" }, new string[] { "UpOnly", "/DRIVER:UPONLY" }, new string[] { "WDM", "/DRIVER:WDM" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("Driver", switchMap, value);
                toolSwitch.Name = "Driver";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("Driver", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// One /ASSEMBLYRESOURCE: switch per resource file listed.
        /// </summary>
        public virtual string[] EmbedManagedResourceFile
        {
            get
            {
                if (base.IsPropertySet("EmbedManagedResourceFile"))
                {
                    return base.ActiveToolSwitches["EmbedManagedResourceFile"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("EmbedManagedResourceFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Embed Managed Resource File";
                toolSwitch.Description = "/ASSEMBLYRESOURCE embeds a resource file in the output file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ASSEMBLYRESOURCE:";
                toolSwitch.Name = "EmbedManagedResourceFile";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("EmbedManagedResourceFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /OPT:ICF and false /OPT:NOICF; unlike most two-form booleans here, no
        /// Overrides pairs are registered for these spellings.
        /// </summary>
        public virtual bool EnableCOMDATFolding
        {
            get
            {
                return (base.IsPropertySet("EnableCOMDATFolding") && base.ActiveToolSwitches["EnableCOMDATFolding"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("EnableCOMDATFolding");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Enable COMDAT Folding";
                toolSwitch.Description = "Use /OPT:ICF[=iterations] to perform identical COMDAT folding. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/OPT:ICF";
                toolSwitch.ReverseSwitchValue = "/OPT:NOICF";
                toolSwitch.Name = "EnableCOMDATFolding";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("EnableCOMDATFolding", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Parent of UACExecutionLevel and UACUIAccess. Its forward text ends with a colon so the
        /// related child values can follow it; false writes /MANIFESTUAC:NO.
        /// </summary>
        public virtual bool EnableUAC
        {
            get
            {
                return (base.IsPropertySet("EnableUAC") && base.ActiveToolSwitches["EnableUAC"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("EnableUAC");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Enable User Account Control (UAC)";
                toolSwitch.Description = "Specifies whether or not User Account Control is enabled.  (/MANIFESTUAC, /MANIFESTUAC:NO)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // UACExecutionLevel is attached with an empty separator right after /MANIFESTUAC:,
                // so AsInvoker can form /MANIFESTUAC:level='asInvoker' when the relation applies.
                toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("UACExecutionLevel", "true", true, ""));
                // UACUIAccess is attached after a single space, adding uiAccess='true' or
                // uiAccess='false' to the same switch.
                toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("UACUIAccess", "true", true, " "));
                toolSwitch.SwitchValue = "/MANIFESTUAC:";
                toolSwitch.ReverseSwitchValue = "/MANIFESTUAC:NO";
                toolSwitch.Name = "EnableUAC";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("EnableUAC", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// ':' sits between /ENTRY and the symbol, so 'wmainCRTStartup' becomes
        /// /ENTRY:wmainCRTStartup.
        /// </summary>
        public virtual string EntryPointSymbol
        {
            get
            {
                if (base.IsPropertySet("EntryPointSymbol"))
                {
                    return base.ActiveToolSwitches["EntryPointSymbol"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("EntryPointSymbol");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Entry Point";
                toolSwitch.Description = "The /ENTRY option specifies an entry point function as the starting address for an .exe file or DLL.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "EntryPointSymbol";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/ENTRY";
                base.ActiveToolSwitches.Add("EntryPointSymbol", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /FIXED and false /FIXED:NO; the getter cannot tell false from unset.
        /// </summary>
        public virtual bool FixedBaseAddress
        {
            get
            {
                return (base.IsPropertySet("FixedBaseAddress") && base.ActiveToolSwitches["FixedBaseAddress"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("FixedBaseAddress");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Fixed Base Address";
                toolSwitch.Description = "Creates a program that can be loaded only at its preferred base address (/FIXED[:NO])";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/FIXED";
                toolSwitch.ReverseSwitchValue = "/FIXED:NO";
                toolSwitch.Name = "FixedBaseAddress";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("FixedBaseAddress", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                // FIXED and FIXED:NO are linked as conflicting spellings in both directions.
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("FIXED", "FIXED:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("FIXED:NO", "FIXED"));
            }
        }
        /// <summary>
        /// Enabled, MultiplyDefinedSymbolOnly and UndefinedSymbolOnly select /FORCE,
        /// /FORCE:MULTIPLE and /FORCE:UNRESOLVED.
        /// </summary>
        public virtual string ForceFileOutput
        {
            get
            {
                if (base.IsPropertySet("ForceFileOutput"))
                {
                    return base.ActiveToolSwitches["ForceFileOutput"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ForceFileOutput");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Force File Output";
                toolSwitch.Description = "The /FORCE option tells the linker to create an .exe file or DLL even if a symbol is referenced but not defined or is multiply defined. It may create invalid exe file ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "Enabled", "/FORCE" }, new string[] { "MultiplyDefinedSymbolOnly", "/FORCE:MULTIPLE" }, new string[] { "UndefinedSymbolOnly", "/FORCE:UNRESOLVED" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("ForceFileOutput", switchMap, value);
                toolSwitch.Name = "ForceFileOutput";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("ForceFileOutput", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// One /INCLUDE: switch per symbol name in the array.
        /// </summary>
        public virtual string[] ForceSymbolReferences
        {
            get
            {
                if (base.IsPropertySet("ForceSymbolReferences"))
                {
                    return base.ActiveToolSwitches["ForceSymbolReferences"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ForceSymbolReferences");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Force Symbol References";
                toolSwitch.Description = "The /INCLUDE option tells the linker to add a specified symbol to the symbol table.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/INCLUDE:";
                toolSwitch.Name = "ForceSymbolReferences";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("ForceSymbolReferences", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        public virtual string FunctionOrder
        {
            get
            {
                if (base.IsPropertySet("FunctionOrder"))
                {
                    return base.ActiveToolSwitches["FunctionOrder"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("FunctionOrder");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":@";
                toolSwitch.DisplayName = "Function Order";
                toolSwitch.Description = "The /ORDER option tells LINK to optimize your program by placing certain COMDATs into the image in a predetermined order. LINK places the functions in the specified order within each section in the image.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ORDER";
                toolSwitch.Name = "FunctionOrder";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("FunctionOrder", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Accepts bool strings and names alike: 'false' and 'No' map to empty text, 'true' and
        /// 'Debug' to /DEBUG, 'DebugFastLink' to /DEBUG:FASTLINK and 'DebugFull' to /DEBUG:FULL.
        /// </summary>
        public virtual string GenerateDebugInformation
        {
            get
            {
                if (base.IsPropertySet("GenerateDebugInformation"))
                {
                    return base.ActiveToolSwitches["GenerateDebugInformation"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("GenerateDebugInformation");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Generate Debug Info";
                toolSwitch.Description = "This option enables creation of debugging information for the .exe file or the DLL.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "false", "" }, new string[] { "No", "" }, new string[] { "true", "/DEBUG" }, new string[] { "Debug", "/DEBUG" }, new string[] { "DebugFastLink", "/DEBUG:FASTLINK" }, new string[] { "DebugFull", "/DEBUG:FULL" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("GenerateDebugInformation", switchMap, value);
                toolSwitch.Name = "GenerateDebugInformation";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("GenerateDebugInformation", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /MANIFEST and false /MANIFEST:NO.
        /// </summary>
        public virtual bool GenerateManifest
        {
            get
            {
                return (base.IsPropertySet("GenerateManifest") && base.ActiveToolSwitches["GenerateManifest"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("GenerateManifest");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Generate Manifest";
                toolSwitch.Description = "/MANIFEST specifies that the linker should create a side-by-side manifest file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/MANIFEST";
                toolSwitch.ReverseSwitchValue = "/MANIFEST:NO";
                toolSwitch.Name = "GenerateManifest";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("GenerateManifest", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("MANIFEST", "MANIFEST:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("MANIFEST:NO", "MANIFEST"));
                // Besides the usual two-way pair, MANIFEST:NO is also linked to the manifest-file
                // and MANIFESTUAC: spellings, marking those as conflicting with the no-manifest
                // form.
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("MANIFEST:NO", "MANIFESTFILE"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("MANIFEST:NO", "MANIFESTUAC:"));
            }
        }
        /// <summary>
        /// True writes /MAP; no reverse form, so false writes nothing.
        /// </summary>
        public virtual bool GenerateMapFile
        {
            get
            {
                return (base.IsPropertySet("GenerateMapFile") && base.ActiveToolSwitches["GenerateMapFile"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("GenerateMapFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Generate Map File";
                toolSwitch.Description = "The /MAP option tells the linker to create a mapfile.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // MapFileName is related with an empty separator; MapFileName's own ':' separator
                // then gives forms like /MAP:app.map when a name is supplied.
                toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("MapFileName", "true", false, ""));
                toolSwitch.SwitchValue = "/MAP";
                toolSwitch.Name = "GenerateMapFile";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("GenerateMapFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// 'true', 'false' and 'Only' select /WINMD, /WINMD:NO and /WINMD:ONLY.
        /// </summary>
        public virtual string GenerateWindowsMetadata
        {
            get
            {
                if (base.IsPropertySet("GenerateWindowsMetadata"))
                {
                    return base.ActiveToolSwitches["GenerateWindowsMetadata"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("GenerateWindowsMetadata");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Generate Windows Metadata";
                toolSwitch.Description = "Enables or disable generation of Windows Metadata.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "true", "/WINMD" }, new string[] { "false", "/WINMD:NO" }, new string[] { "Only", "/WINMD:ONLY" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("GenerateWindowsMetadata", switchMap, value);
                toolSwitch.Name = "GenerateWindowsMetadata";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("GenerateWindowsMetadata", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Commit half of /HEAP. It is listed as a child of HeapReserveSize and has an empty
        /// SwitchValue, so it is not written on its own but as the argument HeapReserveSize's
        /// relation appends.
        /// </summary>
        public virtual string HeapCommitSize
        {
            get
            {
                if (base.IsPropertySet("HeapCommitSize"))
                {
                    return base.ActiveToolSwitches["HeapCommitSize"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("HeapCommitSize");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Heap Commit Size";
                toolSwitch.Description = "Specifies total heap allocation size in physical memory. Default is 4KB.    (/HEAP:reserve,commit)";
                // Parents ties this switch to HeapReserveSize, the switch that carries it onto the
                // command line.
                toolSwitch.Parents.AddLast("HeapReserveSize");
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "HeapCommitSize";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "";
                base.ActiveToolSwitches.Add("HeapCommitSize", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// ':' follows /HEAP, then the reserve value; the commit value joins after a comma through
        /// the relation below.
        /// </summary>
        public virtual string HeapReserveSize
        {
            get
            {
                if (base.IsPropertySet("HeapReserveSize"))
                {
                    return base.ActiveToolSwitches["HeapReserveSize"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("HeapReserveSize");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Heap Reserve Size";
                toolSwitch.Description = "Specifies total heap allocation size in virtual memory. Default is 1MB.    (/HEAP:reserve)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // Reserve 1048576 with commit 4096 forms /HEAP:1048576,4096; without a commit
                // value only /HEAP:1048576 is written.
                toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("HeapCommitSize", "", false, ","));
                toolSwitch.Name = "HeapReserveSize";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/HEAP";
                base.ActiveToolSwitches.Add("HeapReserveSize", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes bare /NODEFAULTLIB with no library name; false writes nothing.
        /// </summary>
        public virtual bool IgnoreAllDefaultLibraries
        {
            get
            {
                return (base.IsPropertySet("IgnoreAllDefaultLibraries") && base.ActiveToolSwitches["IgnoreAllDefaultLibraries"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("IgnoreAllDefaultLibraries");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Ignore All Default Libraries";
                toolSwitch.Description = "The /NODEFAULTLIB option tells the linker to remove one or more default libraries from the list of libraries it searches when resolving external references. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NODEFAULTLIB";
                toolSwitch.Name = "IgnoreAllDefaultLibraries";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("IgnoreAllDefaultLibraries", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /IGNOREIDL; false writes nothing.
        /// </summary>
        public virtual bool IgnoreEmbeddedIDL
        {
            get
            {
                return (base.IsPropertySet("IgnoreEmbeddedIDL") && base.ActiveToolSwitches["IgnoreEmbeddedIDL"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("IgnoreEmbeddedIDL");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Ignore Embedded IDL";
                toolSwitch.Description = "The /IGNOREIDL option specifies that any IDL attributes in source code should not be processed into an .idl file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/IGNOREIDL";
                toolSwitch.Name = "IgnoreEmbeddedIDL";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("IgnoreEmbeddedIDL", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// No switch text is set, so this boolean is carried for the build's own use and writes
        /// nothing itself.
        /// </summary>
        public virtual bool IgnoreImportLibrary
        {
            get
            {
                return (base.IsPropertySet("IgnoreImportLibrary") && base.ActiveToolSwitches["IgnoreImportLibrary"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("IgnoreImportLibrary");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Ignore Import Library";
                toolSwitch.Description = "Specifies that the import library generated by this configuration should not be imported into dependent projects.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "IgnoreImportLibrary";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("IgnoreImportLibrary", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// One /NODEFAULTLIB: switch per named library, distinct from the bare form written by
        /// IgnoreAllDefaultLibraries.
        /// </summary>
        public virtual string[] IgnoreSpecificDefaultLibraries
        {
            get
            {
                if (base.IsPropertySet("IgnoreSpecificDefaultLibraries"))
                {
                    return base.ActiveToolSwitches["IgnoreSpecificDefaultLibraries"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("IgnoreSpecificDefaultLibraries");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Ignore Specific Default Libraries";
                toolSwitch.Description = "Specifies one or more names of default libraries to ignore; separate multiple libraries with semi-colons.     (/NODEFAULTLIB:[name, name, ...])";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NODEFAULTLIB:";
                toolSwitch.Name = "IgnoreSpecificDefaultLibraries";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("IgnoreSpecificDefaultLibraries", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /SAFESEH and false /SAFESEH:NO, with the two spellings linked as conflicting
        /// below.
        /// </summary>
        public virtual bool ImageHasSafeExceptionHandlers
        {
            get
            {
                return (base.IsPropertySet("ImageHasSafeExceptionHandlers") && base.ActiveToolSwitches["ImageHasSafeExceptionHandlers"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("ImageHasSafeExceptionHandlers");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Image Has Safe Exception Handlers";
                toolSwitch.Description = "When /SAFESEH is specified, the linker will only produce an image if it can also produce a table of the image's safe exception handlers. This table specifies for the operating system which exception handlers are valid for the image.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/SAFESEH";
                toolSwitch.ReverseSwitchValue = "/SAFESEH:NO";
                toolSwitch.Name = "ImageHasSafeExceptionHandlers";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("ImageHasSafeExceptionHandlers", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("SAFESEH", "SAFESEH:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("SAFESEH:NO", "SAFESEH"));
            }
        }
        /// <summary>
        /// File switch: ':' joins /IMPLIB and the path, for example /IMPLIB:app.lib.
        /// </summary>
        public virtual string ImportLibrary
        {
            get
            {
                if (base.IsPropertySet("ImportLibrary"))
                {
                    return base.ActiveToolSwitches["ImportLibrary"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ImportLibrary");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Import Library";
                toolSwitch.Description = "Overrides the default import library name (/IMPLIB:filename)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/IMPLIB";
                toolSwitch.Name = "ImportLibrary";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("ImportLibrary", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File-typed switch with ':' separator, giving /KEYCONTAINER:name.
        /// </summary>
        public virtual string KeyContainer
        {
            get
            {
                if (base.IsPropertySet("KeyContainer"))
                {
                    return base.ActiveToolSwitches["KeyContainer"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("KeyContainer");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Key Container";
                toolSwitch.Description = "Specify a key container to sign an assembly. (/KEYCONTAINER:name)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/KEYCONTAINER";
                toolSwitch.Name = "KeyContainer";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("KeyContainer", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File-typed switch with ':' separator, giving /KEYFILE:path.
        /// </summary>
        public virtual string KeyFile
        {
            get
            {
                if (base.IsPropertySet("KeyFile"))
                {
                    return base.ActiveToolSwitches["KeyFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("KeyFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Key File";
                toolSwitch.Description = "Specify key or key pair to sign an assembly. (/KEYFILE:filename)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/KEYFILE";
                toolSwitch.Name = "KeyFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("KeyFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /LARGEADDRESSAWARE and false /LARGEADDRESSAWARE:NO; the pairs below link
        /// both spellings.
        /// </summary>
        public virtual bool LargeAddressAware
        {
            get
            {
                return (base.IsPropertySet("LargeAddressAware") && base.ActiveToolSwitches["LargeAddressAware"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("LargeAddressAware");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Enable Large Addresses";
                toolSwitch.Description = "The /LARGEADDRESSAWARE option tells the linker that the application can handle addresses larger than 2 gigabytes. By default, /LARGEADDRESSAWARE:NO is enabled if /LARGEADDRESSAWARE is not otherwise specified on the linker line.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/LARGEADDRESSAWARE";
                toolSwitch.ReverseSwitchValue = "/LARGEADDRESSAWARE:NO";
                toolSwitch.Name = "LargeAddressAware";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("LargeAddressAware", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("LARGEADDRESSAWARE", "LARGEADDRESSAWARE:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("LARGEADDRESSAWARE:NO", "LARGEADDRESSAWARE"));
            }
        }
        /// <summary>
        /// True writes /DLL. LinkDLL also selects the lld-link tlog names in ReadTLogNames and
        /// WriteTLogNames, so setting it changes which tracking logs are used.
        /// </summary>
        public virtual bool LinkDLL
        {
            get
            {
                return (base.IsPropertySet("LinkDLL") && base.ActiveToolSwitches["LinkDLL"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("LinkDLL");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DLL";
                toolSwitch.Name = "LinkDLL";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("LinkDLL", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /INCREMENTAL and false /INCREMENTAL:NO, linked as conflicting spellings.
        /// </summary>
        public virtual bool LinkIncremental
        {
            get
            {
                return (base.IsPropertySet("LinkIncremental") && base.ActiveToolSwitches["LinkIncremental"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("LinkIncremental");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Enable Incremental Linking";
                toolSwitch.Description = "Enables incremental linking.     (/INCREMENTAL, /INCREMENTAL:NO)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/INCREMENTAL";
                toolSwitch.ReverseSwitchValue = "/INCREMENTAL:NO";
                toolSwitch.Name = "LinkIncremental";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("LinkIncremental", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("INCREMENTAL", "INCREMENTAL:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("INCREMENTAL:NO", "INCREMENTAL"));
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /ILK:path.
        /// </summary>
        public virtual string IncrementalLinkDatabaseFile
        {
            get
            {
                if (base.IsPropertySet("IncrementalLinkDatabaseFile"))
                {
                    return base.ActiveToolSwitches["IncrementalLinkDatabaseFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("IncrementalLinkDatabaseFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Incremental Link Database File";
                toolSwitch.Description = "Specifies incremental link database file location.   (/ILK:[name])";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ILK";
                toolSwitch.Name = "IncrementalLinkDatabaseFile";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("IncrementalLinkDatabaseFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// No switch text, so this boolean writes nothing itself.
        /// </summary>
        public virtual bool LinkLibraryDependencies
        {
            get
            {
                return (base.IsPropertySet("LinkLibraryDependencies") && base.ActiveToolSwitches["LinkLibraryDependencies"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("LinkLibraryDependencies");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Link Library Dependencies";
                toolSwitch.Description = "Specifies whether or not library outputs from project dependencies are automatically linked in.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "LinkLibraryDependencies";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("LinkLibraryDependencies", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /LTCG:STATUS and false /LTCG:NOSTATUS, linked below as conflicting
        /// spellings.
        /// </summary>
        public virtual bool LinkStatus
        {
            get
            {
                return (base.IsPropertySet("LinkStatus") && base.ActiveToolSwitches["LinkStatus"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("LinkStatus");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Link Status";
                toolSwitch.Description = "Specifies whether the linker should display a progress indicator showing what percentage of the link is complete. The default is to not display this status information. (/LTCG:STATUS|LTCG:NOSTATUS)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/LTCG:STATUS";
                toolSwitch.ReverseSwitchValue = "/LTCG:NOSTATUS";
                toolSwitch.Name = "LinkStatus";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("LinkStatus", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("LTCG:STATUS", "LTCG:NOSTATUS"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("LTCG:NOSTATUS", "LTCG:STATUS"));
            }
        }
        /// <summary>
        /// Fixed at true and passed to CanonicalTrackedInputFiles in ExecuteTool as its
        /// maintainCompositeRootingMarkers argument.
        /// </summary>
        protected override bool MaintainCompositeRootingMarkers
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// File switch joined by ':', so the manifest name follows the switch text after a colon.
        /// </summary>
        public virtual string ManifestFile
        {
            get
            {
                if (base.IsPropertySet("ManifestFile"))
                {
                    return base.ActiveToolSwitches["ManifestFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ManifestFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Manifest File";
                toolSwitch.Description = "/MANIFESTFILE lets you change the default name of the manifest file. The default name of the manifest file is the file name with .manifest appended.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ManifestFile";
                toolSwitch.Name = "ManifestFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("ManifestFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /MAPINFO:EXPORTS; false writes nothing.
        /// </summary>
        public virtual bool MapExports
        {
            get
            {
                return (base.IsPropertySet("MapExports") && base.ActiveToolSwitches["MapExports"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("MapExports");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Map Exports";
                toolSwitch.Description = "The /MAPINFO option tells the linker to include the specified information in a mapfile, which is created if you specify the /MAP option. EXPORTS tells the linker to include exported functions.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/MAPINFO:EXPORTS";
                toolSwitch.Name = "MapExports";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("MapExports", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Listed as a child of GenerateMapFile with no SwitchValue, so the name is written only as
        /// the argument of /MAP, after its ':' separator.
        /// </summary>
        public virtual string MapFileName
        {
            get
            {
                if (base.IsPropertySet("MapFileName"))
                {
                    return base.ActiveToolSwitches["MapFileName"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("MapFileName");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Map File Name";
                toolSwitch.Description = "A user-specified name for the mapfile. It replaces the default name.";
                toolSwitch.Parents.AddLast("GenerateMapFile");
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "MapFileName";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("MapFileName", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /IDLOUT:name.
        /// </summary>
        public virtual string MergedIDLBaseFileName
        {
            get
            {
                if (base.IsPropertySet("MergedIDLBaseFileName"))
                {
                    return base.ActiveToolSwitches["MergedIDLBaseFileName"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("MergedIDLBaseFileName");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Merged IDL Base File Name";
                toolSwitch.Description = "The /IDLOUT option specifies the name and extension of the .idl file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/IDLOUT";
                toolSwitch.Name = "MergedIDLBaseFileName";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("MergedIDLBaseFileName", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Value passed through as given after /MERGE:, for example /MERGE:.rdata=.text.
        /// </summary>
        public virtual string MergeSections
        {
            get
            {
                if (base.IsPropertySet("MergeSections"))
                {
                    return base.ActiveToolSwitches["MergeSections"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("MergeSections");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Merge Sections";
                toolSwitch.Description = "The /MERGE option combines the first section (from) with the second section (to), naming the resulting section to. For example, /merge:.rdata=.text.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "MergeSections";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/MERGE";
                base.ActiveToolSwitches.Add("MergeSections", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        public virtual string MidlCommandFile
        {
            get
            {
                if (base.IsPropertySet("MidlCommandFile"))
                {
                    return base.ActiveToolSwitches["MidlCommandFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("MidlCommandFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":@";
                toolSwitch.DisplayName = "MIDL Commands";
                toolSwitch.Description = "Specify MIDL command line Options (/MIDL:@responsefile)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/MIDL";
                toolSwitch.Name = "MidlCommandFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("MidlCommandFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Child of SubSystem with ',' separator and empty SwitchValue; SubSystem's relation
        /// attaches it, so Console with '6.00' can form /SUBSYSTEM:CONSOLE,6.00.
        /// </summary>
        public virtual string MinimumRequiredVersion
        {
            get
            {
                if (base.IsPropertySet("MinimumRequiredVersion"))
                {
                    return base.ActiveToolSwitches["MinimumRequiredVersion"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("MinimumRequiredVersion");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ",";
                toolSwitch.DisplayName = "Minimum Required Version";
                toolSwitch.Description = "Specify the minimum required version of the subsystem. The arguments are decimal numbers in the range 0 through 65,535.";
                toolSwitch.Parents.AddLast("SubSystem");
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "MinimumRequiredVersion";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "";
                base.ActiveToolSwitches.Add("MinimumRequiredVersion", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /DEF:file.def.
        /// </summary>
        public virtual string ModuleDefinitionFile
        {
            get
            {
                if (base.IsPropertySet("ModuleDefinitionFile"))
                {
                    return base.ActiveToolSwitches["ModuleDefinitionFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ModuleDefinitionFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Module Definition File";
                toolSwitch.Description = "The /DEF option passes a module-definition file (.def) to the linker. Only one .def file can be specified to LINK. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DEF";
                toolSwitch.Name = "ModuleDefinitionFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("ModuleDefinitionFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /STUB:file.
        /// </summary>
        public virtual string MSDOSStubFileName
        {
            get
            {
                if (base.IsPropertySet("MSDOSStubFileName"))
                {
                    return base.ActiveToolSwitches["MSDOSStubFileName"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("MSDOSStubFileName");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "MS-DOS Stub File Name";
                toolSwitch.Description = "The /STUB option attaches an MS-DOS stub program to a Win32 program. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/STUB";
                toolSwitch.Name = "MSDOSStubFileName";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("MSDOSStubFileName", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /NOENTRY; false writes nothing.
        /// </summary>
        public virtual bool NoEntryPoint
        {
            get
            {
                return (base.IsPropertySet("NoEntryPoint") && base.ActiveToolSwitches["NoEntryPoint"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("NoEntryPoint");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "No Entry Point";
                toolSwitch.Description = "The /NOENTRY option is required for creating a resource-only DLL.Use this option to prevent LINK from linking a reference to _main into the DLL.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NOENTRY";
                toolSwitch.Name = "NoEntryPoint";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("NoEntryPoint", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// MSBuild output parameter backed by objectFiles; values are stored and returned as they
        /// are.
        /// </summary>
        [Output]
        public string[] ObjectFiles
        {
            get
            {
                return this.objectFiles;
            }
            set
            {
                this.objectFiles = value;
            }
        }
        /// <summary>
        /// True writes /OPT:REF and false /OPT:NOREF, with no Overrides pairs registered.
        /// </summary>
        public virtual bool OptimizeReferences
        {
            get
            {
                return (base.IsPropertySet("OptimizeReferences") && base.ActiveToolSwitches["OptimizeReferences"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("OptimizeReferences");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "References";
                toolSwitch.Description = "/OPT:REF eliminates functions and/or data that are never referenced while /OPT:NOREF keeps functions and/or data that are never referenced. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/OPT:REF";
                toolSwitch.ReverseSwitchValue = "/OPT:NOREF";
                toolSwitch.Name = "OptimizeReferences";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("OptimizeReferences", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// /OUT:path. InputDependencyFilter compares tracked reads against this value and against
        /// the same path with the .ilk extension.
        /// </summary>
        public virtual string OutputFile
        {
            get
            {
                if (base.IsPropertySet("OutputFile"))
                {
                    return base.ActiveToolSwitches["OutputFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("OutputFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Output File";
                toolSwitch.Description = "The /OUT option overrides the default name and location of the program that the linker creates.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/OUT";
                toolSwitch.Name = "OutputFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("OutputFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// No switch text, so this boolean writes nothing itself.
        /// </summary>
        public virtual bool PerUserRedirection
        {
            get
            {
                return (base.IsPropertySet("PerUserRedirection") && base.ActiveToolSwitches["PerUserRedirection"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("PerUserRedirection");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Per-user Redirection";
                toolSwitch.Description = "When Register Output is enabled, Per-user redirection forces registry writes to HKEY_CLASSES_ROOT to be redirected to HKEY_CURRENT_USER.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "PerUserRedirection";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("PerUserRedirection", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// MSBuild output parameter backed by preprocessOutput, which starts as an empty array.
        /// </summary>
        [Output]
        public ITaskItem[] PreprocessOutput
        {
            get
            {
                return this.preprocessOutput;
            }
            set
            {
                this.preprocessOutput = value;
            }
        }
        /// <summary>
        /// True writes /ALLOWBIND and false /ALLOWBIND:NO, with both spellings linked below.
        /// </summary>
        public virtual bool PreventDllBinding
        {
            get
            {
                return (base.IsPropertySet("PreventDllBinding") && base.ActiveToolSwitches["PreventDllBinding"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("PreventDllBinding");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Prevent Dll Binding";
                toolSwitch.Description = "/ALLOWBIND:NO sets a bit in a DLL's header that indicates to Bind.exe that the image is not allowed to be bound. You may not want a DLL to be bound if it has been digitally signed (binding invalidates the signature).";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/ALLOWBIND";
                toolSwitch.ReverseSwitchValue = "/ALLOWBIND:NO";
                toolSwitch.Name = "PreventDllBinding";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("PreventDllBinding", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("ALLOWBIND", "ALLOWBIND:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("ALLOWBIND:NO", "ALLOWBIND"));
            }
        }
        /// <summary>
        /// True writes /PROFILE; false writes nothing.
        /// </summary>
        public virtual bool Profile
        {
            get
            {
                return (base.IsPropertySet("Profile") && base.ActiveToolSwitches["Profile"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("Profile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Profile";
                toolSwitch.Description = "Produces an output file that can be used with the Performance Tools profiler. Requires GenerateDebugInformation (/DEBUG) to be set. (/PROFILE)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/PROFILE";
                toolSwitch.Name = "Profile";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("Profile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch giving /PDB:path. InputDependencyFilter drops tracked reads of exactly this
        /// path.
        /// </summary>
        public virtual string ProgramDatabaseFile
        {
            get
            {
                if (base.IsPropertySet("ProgramDatabaseFile"))
                {
                    return base.ActiveToolSwitches["ProgramDatabaseFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ProgramDatabaseFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Generate Program Database File";
                toolSwitch.Description = "By default, when /DEBUG is specified, the linker creates a program database (PDB) which holds debugging information. The default file name for the PDB has the base name of the program and the extension .pdb.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/PDB";
                toolSwitch.Name = "ProgramDatabaseFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("ProgramDatabaseFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /DYNAMICBASE and false /DYNAMICBASE:NO, linked below as conflicting
        /// spellings.
        /// </summary>
        public virtual bool RandomizedBaseAddress
        {
            get
            {
                return (base.IsPropertySet("RandomizedBaseAddress") && base.ActiveToolSwitches["RandomizedBaseAddress"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("RandomizedBaseAddress");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Randomized Base Address";
                toolSwitch.Description = "Randomized Base Address (/DYNAMICBASE[:NO])";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DYNAMICBASE";
                toolSwitch.ReverseSwitchValue = "/DYNAMICBASE:NO";
                toolSwitch.Name = "RandomizedBaseAddress";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("RandomizedBaseAddress", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("DYNAMICBASE", "DYNAMICBASE:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("DYNAMICBASE:NO", "DYNAMICBASE"));
            }
        }
        /// <summary>
        /// Chooses which read tlogs the base class loads: with CompiledWithIPO or LinkDLL the set
        /// is xilink plus xilink-lld-link, otherwise xilink plus xilink-link and its cvtres and rc
        /// helpers. The * lets each pattern match every numbered log with that prefix.
        /// </summary>
        protected override string[] ReadTLogNames
        {
            get
            {
                // WriteTLogNames applies the same test, so the read and write sets always switch
                // together.
                if (CompiledWithIPO || LinkDLL)
                {
                    return new string[] { "xilink.read.*.tlog", "xilink-lld-link.read.*.tlog" };
                }
                return new string[] { "xilink.read.*.tlog", "xilink-link.read.*.tlog", "xilink-link-cvtres.read.*.tlog", "xilink-link-rc.read.*.tlog" };
            }
        }
        /// <summary>
        /// No switch text, so this boolean writes nothing itself.
        /// </summary>
        public virtual bool RegisterOutput
        {
            get
            {
                return (base.IsPropertySet("RegisterOutput") && base.ActiveToolSwitches["RegisterOutput"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("RegisterOutput");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Register Output";
                toolSwitch.Description = "Specifies whether to register the primary output of this build.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "RegisterOutput";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("RegisterOutput", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Integer switch written as /ALIGN:n; the getter returns 0 when unset, which cannot be
        /// told apart from an explicit 0.
        /// </summary>
        public virtual int SectionAlignment
        {
            get
            {
                if (base.IsPropertySet("SectionAlignment"))
                {
                    return base.ActiveToolSwitches["SectionAlignment"].Number;
                }
                return 0;
            }
            set
            {
                base.ActiveToolSwitches.Remove("SectionAlignment");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Integer);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "SectionAlignment";
                toolSwitch.Description = "The /ALIGN option specifies the alignment of each section within the linear address space of the program. The number argument is in bytes and must be a power of two.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // The bounds passed are int.MinValue and int.MaxValue, spanning the whole int
                // range; IsValid records the result of that check.
                if (base.ValidateInteger("/ALIGN", -2147483648, 2147483647, value))
                {
                    toolSwitch.IsValid = true;
                }
                else
                {
                    toolSwitch.IsValid = false;
                }
                toolSwitch.Name = "SectionAlignment";
                toolSwitch.SwitchValue = "/ALIGN";
                toolSwitch.Number = value;
                base.ActiveToolSwitches.Add("SectionAlignment", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /RELEASE; false writes nothing.
        /// </summary>
        public virtual bool SetChecksum
        {
            get
            {
                return (base.IsPropertySet("SetChecksum") && base.ActiveToolSwitches["SetChecksum"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("SetChecksum");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Set Checksum";
                toolSwitch.Description = "The /RELEASE option sets the Checksum in the header of an .exe file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/RELEASE";
                toolSwitch.Name = "SetChecksum";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("SetChecksum", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// NotSet maps to empty text; the LinkVerbose names select /VERBOSE or one of its :Lib,
        /// :ICF, :REF, :SAFESEH and :CLR forms.
        /// </summary>
        public virtual string ShowProgress
        {
            get
            {
                if (base.IsPropertySet("ShowProgress"))
                {
                    return base.ActiveToolSwitches["ShowProgress"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ShowProgress");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Show Progress";
                toolSwitch.Description = "Prints Linker Progress Messages";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "NotSet", "" }, new string[] { "LinkVerbose", "/VERBOSE" }, new string[] { "LinkVerboseLib", "/VERBOSE:Lib" }, new string[] { "LinkVerboseICF", "/VERBOSE:ICF" }, new string[] { "LinkVerboseREF", "/VERBOSE:REF" }, new string[] { "LinkVerboseSAFESEH", "/VERBOSE:SAFESEH" }, new string[] { "LinkVerboseCLR", "/VERBOSE:CLR" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("ShowProgress", switchMap, value);
                toolSwitch.Name = "ShowProgress";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("ShowProgress", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Required both by MSBuild, through the attribute, and on the switch itself.
        /// TrackedInputFiles returns these items, so they are the inputs whose changes trigger a
        /// relink.
        /// </summary>
        [Required]
        public virtual ITaskItem[] Sources
        {
            get
            {
                if (base.IsPropertySet("Sources"))
                {
                    return base.ActiveToolSwitches["Sources"].TaskItemArray;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("Sources");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.ITaskItemArray);
                // Items have no switch prefix and are separated by CRLF, so each input takes its
                // own line when written into a response file.
                toolSwitch.Separator = "\r\n";
                toolSwitch.Required = true;
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.TaskItemArray = value;
                base.ActiveToolSwitches.Add("Sources", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// String switch joined by ':', giving /SECTION:value.
        /// </summary>
        public virtual string SpecifySectionAttributes
        {
            get
            {
                if (base.IsPropertySet("SpecifySectionAttributes"))
                {
                    return base.ActiveToolSwitches["SpecifySectionAttributes"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("SpecifySectionAttributes");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Specify Section Attributes";
                toolSwitch.Description = "The /SECTION option changes the attributes of a section, overriding the attributes set when the .obj file for the section was compiled.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "SpecifySectionAttributes";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/SECTION";
                base.ActiveToolSwitches.Add("SpecifySectionAttributes", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Commit half of /STACK: a child of StackReserveSize with an empty SwitchValue, written
        /// only as the argument that StackReserveSize appends.
        /// </summary>
        public virtual string StackCommitSize
        {
            get
            {
                if (base.IsPropertySet("StackCommitSize"))
                {
                    return base.ActiveToolSwitches["StackCommitSize"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("StackCommitSize");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Stack Commit Size";
                toolSwitch.Description = "Specifies the total stack allocation size in physical memory. Default is 4KB.     (/STACK:reserve,commit)";
                toolSwitch.Parents.AddLast("StackReserveSize");
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "StackCommitSize";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "";
                base.ActiveToolSwitches.Add("StackCommitSize", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Reserve 1048576 with commit 4096 forms /STACK:1048576,4096, the commit value joining
        /// after a comma through the relation.
        /// </summary>
        public virtual string StackReserveSize
        {
            get
            {
                if (base.IsPropertySet("StackReserveSize"))
                {
                    return base.ActiveToolSwitches["StackReserveSize"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("StackReserveSize");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Stack Reserve Size";
                toolSwitch.Description = "Specifies the total stack allocation size in virtual memory. Default is 1MB.     (/STACK:reserve)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("StackCommitSize", "", false, ","));
                toolSwitch.Name = "StackReserveSize";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/STACK";
                base.ActiveToolSwitches.Add("StackReserveSize", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /PDBSTRIPPED:path.
        /// </summary>
        public virtual string StripPrivateSymbols
        {
            get
            {
                if (base.IsPropertySet("StripPrivateSymbols"))
                {
                    return base.ActiveToolSwitches["StripPrivateSymbols"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("StripPrivateSymbols");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Strip Private Symbols";
                toolSwitch.Description = "The /PDBSTRIPPED option creates a second program database (PDB) file when you build your program image with any of the compiler or linker options that generate a PDB file (/DEBUG, /Z7, /Zd, or /Zi).";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/PDBSTRIPPED";
                toolSwitch.Name = "StripPrivateSymbols";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("StripPrivateSymbols", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// NotSet maps to empty text; the other names select the matching /SUBSYSTEM: form, for
        /// example 'EFI Runtime' gives /SUBSYSTEM:EFI_RUNTIME_DRIVER.
        /// </summary>
        public virtual string SubSystem
        {
            get
            {
                if (base.IsPropertySet("SubSystem"))
                {
                    return base.ActiveToolSwitches["SubSystem"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("SubSystem");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "SubSystem";
                toolSwitch.Description = "The /SUBSYSTEM option tells the operating system how to run the .exe file.The choice of subsystem affects the entry point symbol (or entry point function) that the linker will choose.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // MinimumRequiredVersion is related with an empty separator; its own ',' separator
                // puts the version after the subsystem name.
                toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("MinimumRequiredVersion", "", false, ""));
                string[][] switchMap = new string[][] { new string[] { "NotSet", "" }, new string[] { "Console", "/SUBSYSTEM:CONSOLE" }, new string[] { "Windows", "/SUBSYSTEM:WINDOWS" }, new string[] { "Native", "/SUBSYSTEM:NATIVE" }, new string[] { "EFI Application", "/SUBSYSTEM:EFI_APPLICATION" }, new string[] { "EFI Boot Service Driver", "/SUBSYSTEM:EFI_BOOT_SERVICE_DRIVER" }, new string[] { "EFI ROM", "/SUBSYSTEM:EFI_ROM" }, new string[] { "EFI Runtime", "/SUBSYSTEM:EFI_RUNTIME_DRIVER" }, new string[] { "POSIX", "/SUBSYSTEM:POSIX" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("SubSystem", switchMap, value);
                toolSwitch.Name = "SubSystem";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("SubSystem", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /DELAY:NOBIND; false writes nothing.
        /// </summary>
        public virtual bool SupportNobindOfDelayLoadedDLL
        {
            get
            {
                return (base.IsPropertySet("SupportNobindOfDelayLoadedDLL") && base.ActiveToolSwitches["SupportNobindOfDelayLoadedDLL"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("SupportNobindOfDelayLoadedDLL");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Nobind delay loaded DLL";
                toolSwitch.Description = "The NOBIND qualifier tells the linker not to include a bindable IAT in the final image. The default is to create the bindable IAT for delay-loaded DLLs. (/DELAY:NOBIND)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DELAY:NOBIND";
                toolSwitch.Name = "SupportNobindOfDelayLoadedDLL";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("SupportNobindOfDelayLoadedDLL", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                // Only one pair is registered here, DELAY:NOBIND against DELAY:UNLOAD;
                // SupportUnloadOfDelayLoadedDLL registers the mirror pair.
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("DELAY:NOBIND", "DELAY:UNLOAD"));
            }
        }
        /// <summary>
        /// True writes /DELAY:UNLOAD; false writes nothing.
        /// </summary>
        public virtual bool SupportUnloadOfDelayLoadedDLL
        {
            get
            {
                return (base.IsPropertySet("SupportUnloadOfDelayLoadedDLL") && base.ActiveToolSwitches["SupportUnloadOfDelayLoadedDLL"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("SupportUnloadOfDelayLoadedDLL");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Unload delay loaded DLL";
                toolSwitch.Description = "The UNLOAD qualifier tells the delay-load helper function to support explicit unloading of the DLL. (/DELAY:UNLOAD)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/DELAY:UNLOAD";
                toolSwitch.Name = "SupportUnloadOfDelayLoadedDLL";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("SupportUnloadOfDelayLoadedDLL", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("DELAY:UNLOAD", "DELAY:NOBIND"));
            }
        }
        /// <summary>
        /// True writes /NOLOGO; false writes nothing.
        /// </summary>
        public virtual bool SuppressStartupBanner
        {
            get
            {
                return (base.IsPropertySet("SuppressStartupBanner") && base.ActiveToolSwitches["SuppressStartupBanner"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("SuppressStartupBanner");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Suppress Startup Banner";
                toolSwitch.Description = "The /NOLOGO option prevents display of the copyright message and version number. ";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NOLOGO";
                toolSwitch.Name = "SuppressStartupBanner";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("SuppressStartupBanner", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /SWAPRUN:CD; false writes nothing.
        /// </summary>
        public virtual bool SwapRunFromCD
        {
            get
            {
                return (base.IsPropertySet("SwapRunFromCD") && base.ActiveToolSwitches["SwapRunFromCD"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("SwapRunFromCD");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Swap Run From CD";
                toolSwitch.Description = "The /SWAPRUN option tells the operating system to first copy the linker output to a swap file, and then run the image from there. This is a Windows NT 4.0 (and later) feature.When CD is specified, the operating system will copy the image on a removable disk to a page file and then load it.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/SWAPRUN:CD";
                toolSwitch.Name = "SwapRunFromCD";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("SwapRunFromCD", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /SWAPRUN:NET; false writes nothing.
        /// </summary>
        public virtual bool SwapRunFromNET
        {
            get
            {
                return (base.IsPropertySet("SwapRunFromNET") && base.ActiveToolSwitches["SwapRunFromNET"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("SwapRunFromNET");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Swap Run From Network";
                toolSwitch.Description = "The /SWAPRUN option tells the operating system to first copy the linker output to a swap file, and then run the image from there. This is a Windows NT 4.0 (and later) feature. If NET is specified, the operating system will first copy the binary image from the network to a swap file and load it from there. This option is useful for running applications over the network.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/SWAPRUN:NET";
                toolSwitch.Name = "SwapRunFromNET";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("SwapRunFromNET", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Gives the base class the order list built in the constructor, the same ArrayList
        /// instance on every call.
        /// </summary>
        protected override ArrayList SwitchOrderList
        {
            get
            {
                return this.switchOrderList;
            }
        }
        /// <summary>
        /// NotSet maps to empty text; each Machine name selects its /MACHINE: form, for example
        /// MachineX64 gives /MACHINE:X64.
        /// </summary>
        public virtual string TargetMachine
        {
            get
            {
                if (base.IsPropertySet("TargetMachine"))
                {
                    return base.ActiveToolSwitches["TargetMachine"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("TargetMachine");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Target Machine";
                toolSwitch.Description = "The /MACHINE option specifies the target platform for the program.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "NotSet", "" }, new string[] { "MachineARM", "/MACHINE:ARM" }, new string[] { "MachineARM64", "/MACHINE:ARM64" }, new string[] { "MachineEBC", "/MACHINE:EBC" }, new string[] { "MachineIA64", "/MACHINE:IA64" }, new string[] { "MachineMIPS", "/MACHINE:MIPS" }, new string[] { "MachineMIPS16", "/MACHINE:MIPS16" }, new string[] { "MachineMIPSFPU", "/MACHINE:MIPSFPU" }, new string[] { "MachineMIPSFPU16", "/MACHINE:MIPSFPU16" }, new string[] { "MachineSH4", "/MACHINE:SH4" }, new string[] { "MachineTHUMB", "/MACHINE:THUMB" }, new string[] { "MachineX64", "/MACHINE:X64" }, new string[] { "MachineX86", "/MACHINE:X86" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("TargetMachine", switchMap, value);
                toolSwitch.Name = "TargetMachine";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("TargetMachine", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /TSAWARE and false /TSAWARE:NO, linked below as conflicting spellings.
        /// </summary>
        public virtual bool TerminalServerAware
        {
            get
            {
                return (base.IsPropertySet("TerminalServerAware") && base.ActiveToolSwitches["TerminalServerAware"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("TerminalServerAware");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Terminal Server";
                toolSwitch.Description = "The /TSAWARE option sets a flag in the IMAGE_OPTIONAL_HEADER DllCharacteristics field in the program image's optional header. When this flag is set, Terminal Server will not make certain changes to the application.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/TSAWARE";
                toolSwitch.ReverseSwitchValue = "/TSAWARE:NO";
                toolSwitch.Name = "TerminalServerAware";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("TerminalServerAware", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("TSAWARE", "TSAWARE:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("TSAWARE:NO", "TSAWARE"));
            }
        }
        /// <summary>
        /// Executable name the base class locates and launches.
        /// </summary>
        protected override string ToolName
        {
            get
            {
                return "xilink.exe";
            }
        }

        /// <summary>
        /// Returns XILINKOptions verbatim; null, empty or white-space-only text becomes
        /// string.Empty so no stray text reaches the front of the command line.
        /// </summary>
        protected override string AlwaysAppend
        {
            get
            {
                if (this.XILINKOptions.IsNullOrWhiteSpace() == false) return this.XILINKOptions;
                return string.Empty;
            }
        }
        /// <summary>
        /// The Sources items are the inputs the tracking base class checks for changes.
        /// </summary>
        protected override ITaskItem[] TrackedInputFiles
        {
            get
            {
                return this.Sources;
            }
        }
        /// <summary>
        /// Directory for the tlogs: TrackerLogDirectory, which its setter gives a trailing slash,
        /// or string.Empty when unset.
        /// </summary>
        protected override string TrackerIntermediateDirectory
        {
            get
            {
                if (this.TrackerLogDirectory != null)
                {
                    return this.TrackerLogDirectory;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Directory-typed switch whose value also serves as TrackerIntermediateDirectory.
        /// </summary>
        public virtual string TrackerLogDirectory
        {
            get
            {
                if (base.IsPropertySet("TrackerLogDirectory"))
                {
                    return base.ActiveToolSwitches["TrackerLogDirectory"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("TrackerLogDirectory");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Directory);
                toolSwitch.DisplayName = "Tracker Log Directory";
                toolSwitch.Description = "Tracker log directory.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // EnsureTrailingSlash turns 'obj\Debug' into 'obj\Debug\', so tlog file names can
                // be appended directly.
                toolSwitch.Value = Microsoft.Build.CPPTasks.VCToolTask.EnsureTrailingSlash(value);
                base.ActiveToolSwitches.Add("TrackerLogDirectory", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /WX and false /WX:NO, with the two spellings linked below.
        /// </summary>
        public virtual bool TreatLinkerWarningAsErrors
        {
            get
            {
                return (base.IsPropertySet("TreatLinkerWarningAsErrors") && base.ActiveToolSwitches["TreatLinkerWarningAsErrors"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("TreatLinkerWarningAsErrors");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Treat Linker Warning As Errors";
                toolSwitch.Description = "/WX causes no output file to be generated if the linker generates a warning.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/WX";
                toolSwitch.ReverseSwitchValue = "/WX:NO";
                toolSwitch.Name = "TreatLinkerWarningAsErrors";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("TreatLinkerWarningAsErrors", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("WX", "WX:NO"));
                toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("WX:NO", "WX"));
            }
        }
        /// <summary>
        /// True writes /NOASSEMBLY; false writes nothing.
        /// </summary>
        public virtual bool TurnOffAssemblyGeneration
        {
            get
            {
                return (base.IsPropertySet("TurnOffAssemblyGeneration") && base.ActiveToolSwitches["TurnOffAssemblyGeneration"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("TurnOffAssemblyGeneration");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Turn Off Assembly Generation";
                toolSwitch.Description = "The /NOASSEMBLY option tells the linker to create an image for the current output file without a .NET Framework assembly.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NOASSEMBLY";
                toolSwitch.Name = "TurnOffAssemblyGeneration";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("TurnOffAssemblyGeneration", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /TLBOUT:file.tlb.
        /// </summary>
        public virtual string TypeLibraryFile
        {
            get
            {
                if (base.IsPropertySet("TypeLibraryFile"))
                {
                    return base.ActiveToolSwitches["TypeLibraryFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("TypeLibraryFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Type Library";
                toolSwitch.Description = "The /TLBOUT option specifies the name and extension of the .tlb file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/TLBOUT";
                toolSwitch.Name = "TypeLibraryFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("TypeLibraryFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Integer switch written as /TLBID:n; reads as 0 when unset, and its validity check uses
        /// the full int range as bounds.
        /// </summary>
        public virtual int TypeLibraryResourceID
        {
            get
            {
                if (base.IsPropertySet("TypeLibraryResourceID"))
                {
                    return base.ActiveToolSwitches["TypeLibraryResourceID"].Number;
                }
                return 0;
            }
            set
            {
                base.ActiveToolSwitches.Remove("TypeLibraryResourceID");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Integer);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "TypeLib Resource ID";
                toolSwitch.Description = "Allows you to specify the resource ID of the linker-generated type library. (/TLBID:id)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                if (base.ValidateInteger("/TLBID", -2147483648, 2147483647, value))
                {
                    toolSwitch.IsValid = true;
                }
                else
                {
                    toolSwitch.IsValid = false;
                }
                toolSwitch.Name = "TypeLibraryResourceID";
                toolSwitch.SwitchValue = "/TLBID";
                toolSwitch.Number = value;
                base.ActiveToolSwitches.Add("TypeLibraryResourceID", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Child of EnableUAC; the map gives level='asInvoker', level='highestAvailable' or
        /// level='requireAdministrator', text meant to follow /MANIFESTUAC: rather than stand
        /// alone.
        /// </summary>
        public virtual string UACExecutionLevel
        {
            get
            {
                if (base.IsPropertySet("UACExecutionLevel"))
                {
                    return base.ActiveToolSwitches["UACExecutionLevel"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("UACExecutionLevel");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "UAC Execution Level";
                toolSwitch.Description = "Specifies the requested execution level for the application when running with User Account Control.  (/MANIFESTUAC:level=[value])";
                toolSwitch.Parents.AddLast("EnableUAC");
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "AsInvoker", "level='asInvoker'" }, new string[] { "HighestAvailable", "level='highestAvailable'" }, new string[] { "RequireAdministrator", "level='requireAdministrator'" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("UACExecutionLevel", switchMap, value);
                toolSwitch.Name = "UACExecutionLevel";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("UACExecutionLevel", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Child of EnableUAC; true gives uiAccess='true' and false uiAccess='false', appended
        /// after a space to the /MANIFESTUAC: switch.
        /// </summary>
        public virtual bool UACUIAccess
        {
            get
            {
                return (base.IsPropertySet("UACUIAccess") && base.ActiveToolSwitches["UACUIAccess"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("UACUIAccess");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "UAC Bypass UI Protection";
                toolSwitch.Description = "UAC Bypass UI Protection : Specifies whether or not to bypass user interface protection levels for other windows on the desktop.  Set this property to 'Yes' only for accessibility applications.  (/MANIFESTUAC:uiAccess=[true | false])";
                toolSwitch.Parents.AddLast("EnableUAC");
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "uiAccess='true'";
                toolSwitch.ReverseSwitchValue = "uiAccess='false'";
                toolSwitch.Name = "UACUIAccess";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("UACUIAccess", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /manifest:embed; false writes nothing.
        /// </summary>
        public virtual bool ManifestEmbed
        {
            get
            {
                return (base.IsPropertySet("ManifestEmbed") && base.ActiveToolSwitches["ManifestEmbed"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("ManifestEmbed");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Embed Manifest";
                toolSwitch.Description = "Specifies if the manifest file should be embedded in the assembly or created as a stand-alone file.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/manifest:embed";
                toolSwitch.Name = "ManifestEmbed";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("ManifestEmbed", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// One /manifestinput: switch per manifest listed.
        /// </summary>
        public virtual string[] ManifestInput
        {
            get
            {
                if (base.IsPropertySet("ManifestInput"))
                {
                    return base.ActiveToolSwitches["ManifestInput"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ManifestInput");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Manifest Input";
                toolSwitch.Description = "Used to specify manifests that need to be embedded.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/manifestinput:";
                toolSwitch.Name = "ManifestInput";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("ManifestInput", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// One /NATVIS: switch per file listed.
        /// </summary>
        public virtual string[] Natvis
        {
            get
            {
                if (base.IsPropertySet("Natvis"))
                {
                    return base.ActiveToolSwitches["Natvis"].StringList;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("Natvis");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
                toolSwitch.DisplayName = "Natvis files";
                toolSwitch.Description = "Natvis files to add to the pdb";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/NATVIS:";
                toolSwitch.Name = "Natvis";
                toolSwitch.StringList = value;
                base.ActiveToolSwitches.Add("Natvis", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// No switch text, so this boolean writes nothing itself.
        /// </summary>
        public virtual bool UseLibraryDependencyInputs
        {
            get
            {
                return (base.IsPropertySet("UseLibraryDependencyInputs") && base.ActiveToolSwitches["UseLibraryDependencyInputs"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("UseLibraryDependencyInputs");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Use Library Dependency Inputs";
                toolSwitch.Description = "Specifies whether or not the inputs to the librarian tool are used rather than the library file itself when linking in library outputs of project dependencies.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "UseLibraryDependencyInputs";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("UseLibraryDependencyInputs", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Follows BuildingInIde, so Unicode output is requested only when that property is true;
        /// unset reads as false.
        /// </summary>
        protected override bool UseUnicodeOutput
        {
            get
            {
                return this.BuildingInIde;
            }
        }
        /// <summary>
        /// String switch joined by ':', so '1.2' becomes /VERSION:1.2.
        /// </summary>
        public virtual string Version
        {
            get
            {
                if (base.IsPropertySet("Version"))
                {
                    return base.ActiveToolSwitches["Version"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("Version");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Version";
                toolSwitch.Description = "The /VERSION option tells the linker to put a version number in the header of the .exe or .dll file. Use DUMPBIN /HEADERS to see the image version field of the OPTIONAL HEADER VALUES to see the effect of /VERSION.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "Version";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/VERSION";
                base.ActiveToolSwitches.Add("Version", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /WINMDFILE:path.
        /// </summary>
        public virtual string WindowsMetadataFile
        {
            get
            {
                if (base.IsPropertySet("WindowsMetadataFile"))
                {
                    return base.ActiveToolSwitches["WindowsMetadataFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WindowsMetadataFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Windows Metadata File";
                toolSwitch.Description = "The /WINMDFILE option switch";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/WINMDFILE";
                toolSwitch.Name = "WindowsMetadataFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("WindowsMetadataFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /WINMDKEYCONTAINER:name.
        /// </summary>
        public virtual string WindowsMetadataKeyContainer
        {
            get
            {
                if (base.IsPropertySet("WindowsMetadataKeyContainer"))
                {
                    return base.ActiveToolSwitches["WindowsMetadataKeyContainer"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WindowsMetadataKeyContainer");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Windows Metadata Key Container";
                toolSwitch.Description = "Specify a key container to sign an Windows Metadata. (/WINMDKEYCONTAINER:name)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/WINMDKEYCONTAINER";
                toolSwitch.Name = "WindowsMetadataKeyContainer";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("WindowsMetadataKeyContainer", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes /WINMDDELAYSIGN and false /WINMDDELAYSIGN:NO; no Overrides pairs are
        /// registered here.
        /// </summary>
        public virtual bool WindowsMetadataLinkDelaySign
        {
            get
            {
                return (base.IsPropertySet("WindowsMetadataLinkDelaySign") && base.ActiveToolSwitches["WindowsMetadataLinkDelaySign"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("WindowsMetadataLinkDelaySign");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Windows Metadata Delay Sign";
                toolSwitch.Description = "Partially sign an Windows Metadata. Use /WINMDDELAYSIGN if you only want to place the public key in the Windows Metadata. The default is /WINMDDELAYSIGN:NO.";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/WINMDDELAYSIGN";
                toolSwitch.ReverseSwitchValue = "/WINMDDELAYSIGN:NO";
                toolSwitch.Name = "WindowsMetadataLinkDelaySign";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("WindowsMetadataLinkDelaySign", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// File switch joined by ':', giving /WINMDKEYFILE:path.
        /// </summary>
        public virtual string WindowsMetadataLinkKeyFile
        {
            get
            {
                if (base.IsPropertySet("WindowsMetadataLinkKeyFile"))
                {
                    return base.ActiveToolSwitches["WindowsMetadataLinkKeyFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WindowsMetadataLinkKeyFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = ":";
                toolSwitch.DisplayName = "Windows Metadata Key File";
                toolSwitch.Description = "Specify key or key pair to sign an Windows Metadata. (/WINMDKEYFILE:filename)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/WINMDKEYFILE";
                toolSwitch.Name = "WindowsMetadataLinkKeyFile";
                toolSwitch.Value = value;
                base.ActiveToolSwitches.Add("WindowsMetadataLinkKeyFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// SHA1, SHA256, SHA384 and SHA512 map to /SHA1, /SHA256, /SHA384 and /SHA512 respectively.
        /// </summary>
        public virtual string WindowsMetadataSignHash
        {
            get
            {
                if (base.IsPropertySet("WindowsMetadataSignHash"))
                {
                    return base.ActiveToolSwitches["WindowsMetadataSignHash"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WindowsMetadataSignHash");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Windows Metadata Sign Hash";
                toolSwitch.Description = "Specifies to Linker the algorithm for hashing the signing key. ( /WINMDSIGNHASH : [ SHA1 | SHA256| SHA384| SHA512] ).";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "SHA1", "/SHA1" }, new string[] { "SHA256", "/SHA256" }, new string[] { "SHA384", "/SHA384" }, new string[] { "SHA512", "/SHA512" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("WindowsMetadataSignHash", switchMap, value);
                toolSwitch.Name = "WindowsMetadataSignHash";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("WindowsMetadataSignHash", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// Write-tlog counterpart of ReadTLogNames, chosen by the same CompiledWithIPO or LinkDLL
        /// test.
        /// </summary>
        protected override string[] WriteTLogNames
        {
            get
            {
                if (CompiledWithIPO || LinkDLL)
                {
                    return new string[] { "xilink.write.*.tlog", "xilink-lld-link.write.*.tlog" };
                }
                return new string[] { "xilink.write.*.tlog", "xilink-link.write.*.tlog", "xilink-link-cvtres.write.*.tlog", "xilink-link-rc.write.*.tlog" };
            }
        }

        /// <summary>
        /// Replays deferred assignments before the base run, so a switch such as
        /// InterproceduralOptimization is built from the final values of LlvmTransitionalOption and
        /// CompiledWithIPO whatever order MSBuild set them in.
        /// </summary>
        public override bool Execute()
        {
            try
            {
                // Must come before base.Execute, which generates the command line from the
                // switches as they stand at that point.
                ReEvaluateParams();
                return base.Execute();
            }
            finally
            {
                // Clearing in finally means a later Execute on the same instance re-parks the next
                // first assignment instead of building immediately.
                taskParamValues.Clear();
            }
        }
        /// <summary>
        /// Runs the linker under the tracker and, whatever the outcome, rewrites the tlogs and
        /// command-line table when tracking or minimal rebuild is on. A nonzero exit removes this
        /// link's entries so the next build relinks; exit code 0 records filtered reads and writes
        /// plus the command line used. Returns the tool's exit code.
        /// </summary>
        protected override int ExecuteTool(string pathToTool, string responseFileCommands, string commandLineCommands)
        {
            int result = 0;
            string cachedCmdLine = string.Empty;
            try
            {
                // Kept as one string for the comparison in the finally block.
                commandLine = pathToTool + " " + responseFileCommands + " " + commandLineCommands;
                // TrackerExecuteTool launches the linker under the file tracker, and its exit code
                // becomes the result.
                result = base.TrackerExecuteTool(pathToTool, responseFileCommands, commandLineCommands);
            }
            finally
            {
                // Tlogs are only touched when the base class tracks file access or does minimal
                // rebuilds; otherwise only the report scan further down runs.
                if (MinimalRebuildFromTracking || TrackFileAccess)
                {
                    // Both trackers load the existing logs named by WriteTLogNames and
                    // ReadTLogNames; the input tracker is given the output tracker and the
                    // excluded paths, with minimal-rebuild optimization turned off.
                    CanonicalTrackedOutputFiles outputs = new CanonicalTrackedOutputFiles(this.TLogWriteFiles);
                    // The last argument is MaintainCompositeRootingMarkers, which is true, so the
                    // sources are tracked under one rooting marker built from all of them.
                    CanonicalTrackedInputFiles canonicalTrackedInputFiles = new CanonicalTrackedInputFiles(this.TLogReadFiles, this.Sources, base.ExcludedInputPaths, outputs, false, this.MaintainCompositeRootingMarkers);
                    // The current source-to-command-line table; both branches below update it and
                    // write it back.
                    IDictionary<string, string> dictionary = base.MapSourcesToCommandLines();
                    // Failure path: everything recorded for this link is discarded so that a later
                    // build cannot treat the failed output as up to date.
                    if (result != 0)
                    {
                        // Entries for the compiled sources are dropped from the write log, then
                        // from the read log, each saved right after.
                        outputs.RemoveEntriesForSource(base.SourcesCompiled);
                        outputs.SaveTlog();
                        canonicalTrackedInputFiles.RemoveEntriesForSource(base.SourcesCompiled);
                        canonicalTrackedInputFiles.SaveTlog();
                        // With the stored command line removed for this rooting marker, the next
                        // build finds no recorded command for these sources and links again.
                        dictionary.Remove(FileTracker.FormatRootingMarker(base.SourcesCompiled));
                        base.WriteSourcesToCommandLinesTable(dictionary);
                    }
                    else
                    {
                        // Success path: the tracked base class's hooks add and remove
                        // task-specific outputs, then entries naming files that no longer exist
                        // are pruned for the compiled sources.
                        this.AddTaskSpecificOutputs(base.SourcesCompiled, outputs);
                        this.RemoveTaskSpecificOutputs(outputs);
                        outputs.RemoveDependenciesFromEntryIfMissing(base.SourcesCompiled);

                        // Must be rebuilt before the write log is saved, because
                        // OutputDependencyFilter looks paths up here; the comparer ignores case,
                        // so 'C:\Out\A.pdb' and 'c:\out\a.pdb' match.
                        this.trackedOutputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
                        if (this.TrackedOutputFilesToIgnore != null)
                        {
                            foreach (ITaskItem item in this.TrackedOutputFilesToIgnore)
                            {
                                // Keys come from FullPath metadata; two ignore items with the same
                                // full path make Add throw ArgumentException.
                                this.trackedOutputFilesToRemove.Add(item.GetMetadata("FullPath"), item);
                            }
                        }
                        // The delegate is evaluated lazily inside SaveTlog, so it sees the ignore
                        // table and directory list as they are at save time.
                        var outputFilter = new DependencyFilter(OutputDependencyFilter);   
                        // The list can still be null here on the first run, since only
                        // OutputDependencyFilter and this branch create it.
                        if (directoriesToFilterOut == null)
                        {
                            directoriesToFilterOut = new List<string>();
                        }
                        // Tracked writes under the TEMP directory are then dropped by the prefix
                        // test in OutputDependencyFilter; an unset or empty TEMP adds nothing.
                        String tempDir = Environment.GetEnvironmentVariable("TEMP");
                        if (!string.IsNullOrEmpty(tempDir))
                        {
                            directoriesToFilterOut.Add(tempDir);
                        }
                        // SaveTlog keeps only the output paths for which OutputDependencyFilter
                        // returns true.
                        outputs.SaveTlog(outputFilter);
                        // The input side receives the same treatment: task-specific inputs are
                        // removed first, then entries for files that no longer exist.
                        this.RemoveTaskSpecificInputs(canonicalTrackedInputFiles);
                        canonicalTrackedInputFiles.RemoveDependenciesFromEntryIfMissing(base.SourcesCompiled);

                        // Rebuilt right before the input log is saved, because
                        // InputDependencyFilter reads it during that save.
                        this.trackedInputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
                        // Add in our default files to ignore
                        if (TrackedInputFilesToIgnore != null)
                        {
                            foreach (ITaskItem item in TrackedInputFilesToIgnore)
                            {
                                // Keyed by FullPath like the output table, so a duplicate full
                                // path among the ignore items makes Add throw.
                                this.trackedInputFilesToRemove.Add(item.GetMetadata("FullPath"), item);
                            }
                        }
                        var dependencyFilter = new DependencyFilter(InputDependencyFilter);
                        // SaveTlog keeps only the input paths for which InputDependencyFilter
                        // returns true.
                        canonicalTrackedInputFiles.SaveTlog(dependencyFilter);
                        // Stores the tracking form of the command line under the rooting marker;
                        // on the next build the base class compares it with the new command line
                        // to see whether options changed.
                        dictionary[FileTracker.FormatRootingMarker(base.SourcesCompiled)] = base.GenerateCommandLine(VCToolTask.CommandLineFormat.ForTracking, VCToolTask.EscapeFormat.Default);
                        base.WriteSourcesToCommandLinesTable(dictionary);
                    }

                }

                // When commandLine differs from cachedCmdLine, the write tlogs are read afresh
                // from TLogWriteFiles.
                if (!commandLine.Equals(cachedCmdLine))
                {
                    var outputs = new CanonicalTrackedOutputFiles(TLogWriteFiles);
                    IList<string> reportFiles = new List<string>();
                    // Walks every source entry and each of its written files, gathering paths
                    // whose extension is .optrpt in any letter case into reportFiles.
                    outputs.DependencyTable.ForEach(data => data.Value.ForEach(item =>
                    {
                        if (Path.GetExtension(item.Key).Equals(".optrpt", StringComparison.OrdinalIgnoreCase))
                            reportFiles.Add(item.Key);
                    }));
                }
            }
            return result;
        }

        /// <summary>
        /// Read-tlog filter for SaveTlog, returning false to drop a path. The PDB, the main output
        /// and the .ilk beside the output are dropped so they are not recorded as inputs of the
        /// link; any other path is kept unless it is in trackedInputFilesToRemove.
        /// </summary>
        private bool InputDependencyFilter(string fullInputPath)
        {
            // Example: OutputFile 'C:\out\app.exe' also excludes 'C:\out\app.ilk'. Comparisons
            // ignore case, and a null ProgramDatabaseFile or OutputFile never matches, since
            // string.Equals with a null argument returns false.
            if (fullInputPath.Equals(ProgramDatabaseFile, StringComparison.OrdinalIgnoreCase) ||
               fullInputPath.Equals(OutputFile, StringComparison.OrdinalIgnoreCase) ||
               fullInputPath.Equals(Path.ChangeExtension(OutputFile, ".ilk"), StringComparison.OrdinalIgnoreCase))
                return false;
            // Case-insensitive lookup, because the table was built with
            // StringComparer.OrdinalIgnoreCase.
            return !trackedInputFilesToRemove.ContainsKey(fullInputPath);
        }

        /// <summary>
        /// Write-tlog filter for SaveTlog, returning false to drop a path. A .inspxe file is
        /// dropped and its folder remembered; after that, paths under any remembered folder, any
        /// .OBJ file in any letter case, and listed ignore files are dropped too.
        /// </summary>
        private bool OutputDependencyFilter(string fullOutputPath)
        {
            // The extension test ignores case, so '.INSPXE' counts as well.
            if (Path.GetExtension(fullOutputPath).Equals(".inspxe", StringComparison.OrdinalIgnoreCase))
            {
                if (directoriesToFilterOut == null)
                {
                    directoriesToFilterOut = new List<string>();
                }
                // Because the folder joins the list here, only outputs checked after this entry
                // are caught by the folder prefix test.
                String inspxeDir = Path.GetDirectoryName(fullOutputPath);
                // Contains keeps each folder in the list once, however many .inspxe files share
                // it.
                if (!directoriesToFilterOut.Contains(inspxeDir))
                {
                    directoriesToFilterOut.Add(inspxeDir);
                }
                return false;
            }
            // The prefix test ignores case, and object files are dropped whatever folder they are
            // in.
            if (((this.directoriesToFilterOut != null) && directoriesToFilterOut.Any(elem => fullOutputPath.StartsWith(elem, StringComparison.OrdinalIgnoreCase)))
                    || fullOutputPath.EndsWith(".OBJ", StringComparison.OrdinalIgnoreCase))
                return false;
            // Whatever survives the earlier tests is kept unless its full path is in the ignore
            // table built before the save.
            return !this.trackedOutputFilesToRemove.ContainsKey(fullOutputPath);
        }

        #region Ported Properties
        /// <summary>
        /// Free-form text returned by AlwaysAppend, which leads the command line.
        /// </summary>
        public virtual string XILINKOptions { get; set; }

        public virtual string Platform { get; set; }

        public virtual string Compiler { get; set; }

        /// <summary>
        /// ProjectFilePath and SolutionPath are forwarded to Parser.LogEvents with every output
        /// line the parser recognizes.
        /// </summary>
        public virtual string ProjectFilePath { get; set; }

        public virtual string SolutionPath { get; set; }

        /// <summary>
        /// Read by ReadTLogNames, WriteTLogNames and the InterproceduralOptimization setter.
        /// </summary>
        public virtual bool CompiledWithIPO { get; set; }

        /// <summary>
        /// Disabled, PGOOptimize and PGOOptimizeLLVM map to empty text; PGOInstrument and
        /// PGOInstrumentLLVM both map to -qprofile-instr-generate.
        /// </summary>
        public virtual string ProfileGuidedOptimization
        {
            get
            {
                if (base.IsPropertySet("ProfileGuidedOptimization"))
                {
                    return base.ActiveToolSwitches["ProfileGuidedOptimization"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("ProfileGuidedOptimization");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Profile-Guided Build Options";
                toolSwitch.Description = "Selects the Profile-Guided Optimization build phase.     (-qprofile-instr-generate)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "Disabled", "" }, new string[] { "PGOInstrument", "-qprofile-instr-generate" }, new string[] { "PGOOptimize", "" }, new string[] { "PGOInstrumentLLVM", "-qprofile-instr-generate" }, new string[] { "PGOOptimizeLLVM", "" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("ProfileGuidedOptimization", switchMap, value);
                toolSwitch.Name = "ProfileGuidedOptimization";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("ProfileGuidedOptimization", toolSwitch);
            }
        }
        /// <summary>
        /// True writes -qnextgen. This value, together with CompiledWithIPO, also decides whether
        /// InterproceduralOptimization gets its -qipo form.
        /// </summary>
        public virtual bool LlvmTransitionalOption
        {
            get
            {
                return (base.IsPropertySet("LlvmTransitionalOption") && base.ActiveToolSwitches["LlvmTransitionalOption"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("LlvmTransitionalOption");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "LlvmTransitionalOption";
                toolSwitch.SwitchValue = "-qnextgen";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("LlvmTransitionalOption", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// The first assignment only parks the value in taskParamValues; ReEvaluateParams in
        /// Execute assigns it again, and that second pass builds the switch. A second assignment
        /// before Execute therefore builds immediately.
        /// </summary>
        public bool InterproceduralOptimization
        {
            get
            {
                return (base.IsPropertySet("InterproceduralOptimization") && base.ActiveToolSwitches["InterproceduralOptimization"].BooleanValue);
            }
            set
            {
                // The key is still present after parking, which is what sends the replay from
                // ReEvaluateParams down the build path below.
                if (!taskParamValues.ContainsKey("InterproceduralOptimization"))
                {
                    taskParamValues["InterproceduralOptimization"] = value;
                    return;
                }
                base.ActiveToolSwitches.Remove("InterproceduralOptimization");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Interprocedural Optimization";
                toolSwitch.Description = "Enables interprocedural optimization between files.     (/q[no]ipo)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // The reverse text /qnoipo is always set, so false always writes it.
                toolSwitch.ReverseSwitchValue = "/qnoipo";
                // -qipo becomes the forward text only when LlvmTransitionalOption and
                // CompiledWithIPO are both true at this moment; otherwise true leaves SwitchValue
                // unset.
                if (LlvmTransitionalOption && CompiledWithIPO)
                {
                    toolSwitch.SwitchValue = "-qipo";
                }
                toolSwitch.Name = "InterproceduralOptimization";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("InterproceduralOptimization", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// None maps to empty text; Disabled, MinSpace, MaxSpeed and MaxSpeedHighLevel select
        /// -qopt-level=0 through -qopt-level=3.
        /// </summary>
        public virtual string LinkTimeOptimization
        {
            get
            {
                if (base.IsPropertySet("LinkTimeOptimization"))
                {
                    return base.ActiveToolSwitches["LinkTimeOptimization"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("LinkTimeOptimization");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "LinkTimeOptimization";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "None", "" }, new string[] { "Disabled", "-qopt-level=0" }, new string[] { "MinSpace", "-qopt-level=1" }, new string[] { "MaxSpeed", "-qopt-level=2" }, new string[] { "MaxSpeedHighLevel", "-qopt-level=3" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("LinkTimeOptimization", switchMap, value);
                toolSwitch.Name = "LinkTimeOptimization";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("LinkTimeOptimization", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// True writes the three options as one switch text; the reverse form is an empty string,
        /// so false writes nothing.
        /// </summary>
        public virtual bool ExtraOptionsAsCompiledWithIPOAndOptLevel
        {
            get
            {
                return (base.IsPropertySet("ExtraOptionsAsCompiledWithIPOAndOptLevel") && base.ActiveToolSwitches["ExtraOptionsAsCompiledWithIPOAndOptLevel"].BooleanValue);
            }
            set
            {
                base.ActiveToolSwitches.Remove("ExtraOptionsAsCompiledWithIPOAndOptLevel");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "ExtraOptionsAsCompiledWithIPOAndOptLevel";
                toolSwitch.Description = "Extra options when compiled with Qipo and Qopt-level options";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "-qopt-report -qopt-level=fast -qopt-mem-layout-trans=4";
                toolSwitch.ReverseSwitchValue = "";
                toolSwitch.Name = "ExtraOptionsAsCompiledWithIPOAndOptLevel";
                toolSwitch.BooleanValue = value;
                base.ActiveToolSwitches.Add("ExtraOptionsAsCompiledWithIPOAndOptLevel", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// NoListing maps to empty text; the other names select /qipo_fa, /qipo_fac, /qipo_fas or
        /// /qipo_facs.
        /// </summary>
        public string WPOAssemblyOutput
        {
            get
            {
                if (base.IsPropertySet("WPOAssemblyOutput"))
                {
                    return base.ActiveToolSwitches["WPOAssemblyOutput"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WPOAssemblyOutput");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Assembler Output";
                toolSwitch.Description = "Specifies the contents of the WPO assembly language output file. (WPO should be enabled).     (/qipo_fa, /qipo_fac, /qipo_fas, /qipo_facs)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][] { new string[] { "NoListing", "" }, new string[] { "AsmOnly", "/qipo_fa" }, new string[] { "Asm_and_MachineCode", "/qipo_fac" }, new string[] { "Asm_and_Source", "/qipo_fas" }, new string[] { "Asm_and_MachineCode_and_Source", "/qipo_facs" } };
                toolSwitch.SwitchValue = base.ReadSwitchMap("WPOAssemblyOutput", switchMap, value);
                toolSwitch.Name = "WPOAssemblyOutput";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                base.ActiveToolSwitches.Add("WPOAssemblyOutput", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// String switch whose text is /qipo-fa; no separator is assigned on this switch, and the
        /// value is stored as given.
        /// </summary>
        public string WPOAsmListLocation
        {
            get
            {
                if (base.IsPropertySet("WPOAsmListLocation"))
                {
                    return base.ActiveToolSwitches["WPOAsmListLocation"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WPOAsmListLocation");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "ASM List Location";
                toolSwitch.Description = "Specifies relative path and/or name for WPO ASM listing file; can be file or directory name. (WPO should be enabled).     (/qipo-fa<name>)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "WPOAsmListLocation";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/qipo-fa";
                base.ActiveToolSwitches.Add("WPOAsmListLocation", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        /// <summary>
        /// String switch whose text is /qipo_fo; no separator is assigned on this switch, and the
        /// value is stored as given.
        /// </summary>
        public string WPOObjectFile
        {
            get
            {
                if (base.IsPropertySet("WPOObjectFile"))
                {
                    return base.ActiveToolSwitches["WPOObjectFile"].Value;
                }
                return null;
            }
            set
            {
                base.ActiveToolSwitches.Remove("WPOObjectFile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Object File Name";
                toolSwitch.Description = "Specifies a name to override the default WPO object file name; can be file or directory name. (WPO should be enabled).     (/qipo_fo<name>)";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.Name = "WPOObjectFile";
                toolSwitch.Value = value;
                toolSwitch.SwitchValue = "/qipo_fo";
                base.ActiveToolSwitches.Add("WPOObjectFile", toolSwitch);
                base.AddActiveSwitchToolValue(toolSwitch);
            }
        }
        #endregion
        /// <summary>
        /// Called for each line the linker prints. Lines the parser recognizes go to
        /// Parser.LogEvents with the project and solution paths; anything else is logged as a plain
        /// message at the importance the base class passed in.
        /// </summary>
        protected override void LogEventsFromTextOutput(string singleLine, MessageImportance messageImportance)
        {
            // A null line is rejected with ArgumentNullException naming singleLine.
            if (singleLine == null)
            {
                throw new ArgumentNullException("singleLine", "cannot be null");
            }
            // TaskResources is the table from the constructor's ResourceManager.
            Parser.Parts parts = Parser.Parse(TaskResources, singleLine);
            // A null result means the parser did not recognize the line, so it is logged unchanged
            // and the method returns.
            if (parts == null)
            {
                Log.LogMessage(messageImportance, singleLine);
                return;
            }
 
            // Only reached with parsed parts, which are turned into log events against this task's
            // Log.
            Parser.LogEvents(parts, Log, ProjectFilePath, SolutionPath);
        }
    }
}
