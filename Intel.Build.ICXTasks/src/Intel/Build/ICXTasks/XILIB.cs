/*
 * Runs xilib.exe as an MSBuild tracked tool task. Each public option property builds a ToolSwitch
 * and stores it in ActiveToolSwitches under its own name, and the base class assembles the command
 * line from those entries in the order set by switchOrderList. ExecuteTool runs the tool through
 * the file tracker. When MinimalRebuildFromTracking or TrackFileAccess is set, it then rewrites
 * the read and write tlogs and the per-source command-line table, depending on the exit code.
 * OutputDependencyFilter decides which written paths reach the write tlog, and it shares
 * directoriesToFilterOut and trackedOutputFilesToRemove with ExecuteTool, which must fill the
 * latter before saving.
 */
using Intel.Misc.Utilities;
using Microsoft.Build.CPPTasks;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Linq;

namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// CPPTasks wrapper for the Intel(R) Librarian tool
    /// </summary>
    public class XILIB : TrackedVCToolTask
    {
        /// <summary>
        /// Switch names in the order the base class emits them on the command line. Each name must
        /// match the ActiveToolSwitches key used by the matching property setter, or that switch
        /// has no place in the ordering. Reordering entries here changes the order of the generated
        /// command line and therefore the text recorded in the command tlog.
        /// </summary>
        private ArrayList switchOrderList;
        /// <summary>
        /// Full paths of outputs to leave out of the write tlog, compared case-insensitively. It is
        /// rebuilt only in the successful branch of ExecuteTool and read by OutputDependencyFilter,
        /// so it must be assigned before SaveTlog is given that filter.
        /// </summary>
        private Dictionary<string, ITaskItem> trackedOutputFilesToRemove;
        /// <summary>
        /// Directory prefixes whose outputs are dropped from the write tlog. It is created lazily
        /// by ExecuteTool or OutputDependencyFilter, whichever runs first, and is never cleared, so
        /// entries added in one run stay for later runs on the same task instance.
        /// </summary>
        private IList<string> directoriesToFilterOut;

        /// <summary>
        /// The static constructor runs once, when the type is first used, so this handler is added
        /// to the current AppDomain only once however many tasks are created.
        /// </summary>
        static XILIB()
        {
            // AssemblyResolve fires only when the runtime fails to load an assembly by itself, so
            // this handler is consulted before any code needing the utilities assembly can fail to
            // load it.
            AppDomain.CurrentDomain.AssemblyResolve += MiscUtilitiesAssemblyResolver.ResolverHandler;
        }

        /// <summary>
        /// Constructor for XILIB
        /// </summary>
        public XILIB()
          : base(new ResourceManager("Intel.Build.ICXTasks.Resources.Resources", System.Reflection.Assembly.GetExecutingAssembly()))
        {
            // These two handlers are added in the instance constructor, so every new XILIB adds
            // them to the AppDomain again. The static constructor's handler is added only once.
            AppDomain.CurrentDomain.AssemblyResolve += Intel.Misc.Utilities.AssemblyResolver.OptreportsDBAssemblyResolver;
            AppDomain.CurrentDomain.AssemblyResolve += Intel.Misc.Utilities.AssemblyResolver.OptreportsDBresourcesAssemblyResolver;
            // ArrayList is used because SwitchOrderList, overridden below, returns this exact list
            // to the base class.
            switchOrderList = new ArrayList();
            switchOrderList.Add("AlwaysAppend");
            switchOrderList.Add("OutputFile");
            switchOrderList.Add("AdditionalDependencies");
            switchOrderList.Add("AdditionalLibraryDirectories");
            switchOrderList.Add("SuppressStartupBanner");
            switchOrderList.Add("ModuleDefinitionFile");
            switchOrderList.Add("IgnoreAllDefaultLibraries");
            switchOrderList.Add("IgnoreSpecificDefaultLibraries");
            switchOrderList.Add("ExportNamedFunctions");
            switchOrderList.Add("ForceSymbolReferences");
            switchOrderList.Add("UseUnicodeResponseFiles");
            switchOrderList.Add("LinkLibraryDependencies");
            switchOrderList.Add("DisplayLibrary");
            switchOrderList.Add("TreatLibWarningAsErrors");
            switchOrderList.Add("TargetMachine");
            switchOrderList.Add("SubSystem");
            switchOrderList.Add("MinimumRequiredVersion");
            switchOrderList.Add("RemoveObjects");
            switchOrderList.Add("Verbose");
            switchOrderList.Add("Name");
            switchOrderList.Add("Sources");
            switchOrderList.Add("TrackerLogDirectory");
            switchOrderList.Add("AdditionalOptions");
            switchOrderList.Add("LlvmTransitionalOption");
            switchOrderList.Add("InterproceduralOptimization");
            switchOrderList.Add("LinkTimeOptimization");
        }

        #region Properties
        /// <summary>
        /// Librarian tool name
        /// </summary>
        protected override string ToolName
        {
            get
            {
                // Only the executable name is given here. The base tool task uses it to locate and
                // launch the librarian.
                return "xilib.exe";
            }
        }

        /// <summary>
        /// Options always appended to the command line
        /// </summary>
        protected override string AlwaysAppend
        {
            get
            {
                // When the IsNullOrWhiteSpace check holds, an empty string is appended instead, so
                // an unset XILIBOptions adds nothing to the command line.
                return (XILIBOptions.IsNullOrWhiteSpace()) ? string.Empty : XILIBOptions;
            }
        }

        /// <summary>
        /// Composite rooting markers are maintained
        /// </summary>
        protected override bool MaintainCompositeRootingMarkers
        {
            get
            {
                // The same value is passed to CanonicalTrackedInputFiles in ExecuteTool. There all
                // sources are tracked under one composite rooting marker, the same key that
                // FileTracker.FormatRootingMarker(SourcesCompiled) produces for the command-line
                // table.
                return true;
            }
        }

        /// <summary>
        /// xilib.exe does not use a mangled /TLOGLOCATION:"x:\you\don't want to know" path,
        /// like cl.exe does, for its TLog output intermediate directory.
        /// </summary>
        protected override string TrackerIntermediateDirectory
        {
            get
            {
                // TrackerLogDirectory already carries a trailing slash from its setter, so tlog
                // file names can be appended to it directly. An unset directory yields an empty
                // string rather than null.
                return (TrackerLogDirectory != null) ? TrackerLogDirectory : String.Empty;
            }
        }

        /// <summary>
        /// Read TLog names
        /// </summary>
        protected override string[] ReadTLogNames
        {
            get
            {
                // The second name is a wildcard pattern, so read tlogs with any numeric suffix in
                // that family are picked up alongside the fixed first file.
                return new string[] { "xilib-xilink.read.1.tlog", "xilib-xilink-lld-link.read.*.tlog" };
            }
        }

        /// <summary>
        /// Write TLog names
        /// </summary>
        protected override string[] WriteTLogNames
        {
            get
            {
                // These must mirror ReadTLogNames. ExecuteTool builds CanonicalTrackedOutputFiles
                // from TLogWriteFiles, which the base derives from these names.
                return new string[] { "xilib-xilink.write.1.tlog", "xilib-xilink-lld-link.write.*.tlog" };
            }
        }

        /// <summary>
        /// Command TLog name
        /// </summary>
        protected override string CommandTLogName
        {
            get
            {
                // The command tlog holds the sources-to-command-line table that
                // MapSourcesToCommandLines reads and WriteSourcesToCommandLinesTable writes in
                // ExecuteTool.
                return "xilib.command.1.tlog";
            }
        }

        /// <summary>
        /// Gets the tracked input files.
        /// </summary>
        /// <value>The tracked input files.</value>
        protected override ITaskItem[] TrackedInputFiles
        {
            get
            {
                // Returning Sources makes the tracked inputs the same items that are passed on the
                // command line and used to build CanonicalTrackedInputFiles.
                return Sources;
            }
        }

        /// <summary>
        /// The base class walks this list to order the active switches when it generates the
        /// command line.
        /// </summary>
        protected override ArrayList SwitchOrderList
        {
            get
            {
                return switchOrderList;
            }
        }

        /// <summary>
        /// Options always passed to the librarian
        /// </summary>
        public virtual string XILIBOptions { get; set; }

        /// <summary>
        /// Target platform
        /// </summary>
        public virtual string Platform { get; set; }

        /// <summary>
        /// Compiler
        /// </summary>
        public virtual string Compiler { get; set; }

        /// <summary>
        /// Path of the project file
        /// </summary>
        public virtual string ProjectFilePath { get; set; }

        /// <summary>
        /// Path of the solution
        /// </summary>
        public virtual string SolutionPath { get; set; }
        #endregion

        #region Command-line switches
        /// <summary>
        /// Writes the XILIB Sources parameter
        /// </summary>
        [Required]
        public virtual ITaskItem[] Sources
        {
            get
            {
                // An unset Sources returns null rather than an empty array. Each setter below
                // follows the same pattern of keying the switch by the property name.
                return IsPropertySet("Sources") ? ActiveToolSwitches["Sources"].TaskItemArray : null;
            }

            set
            {
                // Removing any earlier entry first lets the property be set more than once: the
                // new switch replaces the old one instead of colliding with it on Add.
                ActiveToolSwitches.Remove("Sources");
                var sourcesSwitch = new ToolSwitch(ToolSwitchType.ITaskItemArray);
                // The CRLF separator puts each source item on its own line when the list is
                // written out.
                sourcesSwitch.Separator = "\r\n";
                // Marking the switch required matches the [Required] attribute on the property, so
                // the task cannot produce a command line without sources.
                sourcesSwitch.Required = true;
                sourcesSwitch.ArgumentRelationList = new ArrayList();
                sourcesSwitch.TaskItemArray = value;
                ActiveToolSwitches.Add("Sources", sourcesSwitch);
                AddActiveSwitchToolValue(sourcesSwitch);
            }
        }

        public virtual string TrackerLogDirectory
        {
            get
            {
                // The returned value is the one stored by the setter after EnsureTrailingSlash,
                // not the raw string that was assigned.
                return IsPropertySet("TrackerLogDirectory") ? ActiveToolSwitches["TrackerLogDirectory"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("TrackerLogDirectory");
                var TrackerLogDirectorySw = new ToolSwitch(ToolSwitchType.Directory);
                TrackerLogDirectorySw.DisplayName = "Tracker Log Directory";
                TrackerLogDirectorySw.Description = "Tracker log directory.";
                TrackerLogDirectorySw.ArgumentRelationList = new ArrayList();
                // A trailing slash is ensured so that TrackerIntermediateDirectory can be joined
                // with tlog names. For example, an input without a final separator gains one
                // before it is stored.
                TrackerLogDirectorySw.Value = EnsureTrailingSlash(value);
                ActiveToolSwitches.Add("TrackerLogDirectory", TrackerLogDirectorySw);
                AddActiveSwitchToolValue(TrackerLogDirectorySw);
            }
        }

        public virtual bool LlvmTransitionalOption
        {
            get
            {
                // A Boolean switch that was never set reads as false. The && short-circuits, so
                // ActiveToolSwitches is indexed only when the key exists.
                return IsPropertySet("LlvmTransitionalOption") && ActiveToolSwitches["LlvmTransitionalOption"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("LlvmTransitionalOption");
                var llvmTransitionalSw = new ToolSwitch(ToolSwitchType.Boolean);
                llvmTransitionalSw.ArgumentRelationList = new ArrayList();
                llvmTransitionalSw.Name = "LlvmTransitionalOption";
                // When BooleanValue is true, the switch contributes the literal text "-qnextgen".
                // It is placed near the end of the command line by its position in
                // switchOrderList.
                llvmTransitionalSw.SwitchValue = "-qnextgen";
                llvmTransitionalSw.BooleanValue = value;
                ActiveToolSwitches.Add("LlvmTransitionalOption", llvmTransitionalSw);
                AddActiveSwitchToolValue(llvmTransitionalSw);
            }
        }

        public bool InterproceduralOptimization
        {
            get
            {
                // As with the other Boolean switches, an unset property reads as false instead of
                // throwing on the missing dictionary key.
                return IsPropertySet("InterproceduralOptimization") && ActiveToolSwitches["InterproceduralOptimization"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("InterproceduralOptimization");
                var ipoSw = new ToolSwitch(ToolSwitchType.Boolean);
                ipoSw.ArgumentRelationList = new ArrayList();
                // The literal "-qipo" is the text this switch contributes when it is enabled.
                ipoSw.SwitchValue = "-qipo";
                ipoSw.Name = "InterproceduralOptimization";
                ipoSw.BooleanValue = value;
                ActiveToolSwitches.Add("InterproceduralOptimization", ipoSw);
                AddActiveSwitchToolValue(ipoSw);
            }
        }

        public virtual string LinkTimeOptimization
        {
            get
            {
                return IsPropertySet("LinkTimeOptimization") ? ActiveToolSwitches["LinkTimeOptimization"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("LinkTimeOptimization");
                var ltoSw = new ToolSwitch(ToolSwitchType.String);
                ltoSw.DisplayName = "LinkTimeOptimization";
                ltoSw.ArgumentRelationList = new ArrayList();
                // ReadSwitchMap looks up the assigned value in the first column and returns the
                // second. For example, "MaxSpeed" gives "-qopt-level=2", and "None" gives an empty
                // string, so that choice adds no option text.
                string[][] switchMap = new string[][]
                {
                    new string[] { "None", "" },
                    new string[] { "Disabled", "-qopt-level=0" },
                    new string[] { "MinSpace", "-qopt-level=1" },
                    new string[] { "MaxSpeed", "-qopt-level=2" },
                    new string[] { "MaxSpeedHighLevel", "-qopt-level=3" }
                };
                // SwitchValue holds the mapped option text, while Value keeps the original
                // enumeration name, which is what the getter returns.
                ltoSw.SwitchValue = ReadSwitchMap("LinkTimeOptimization", switchMap, value);
                ltoSw.Name = "LinkTimeOptimization";
                ltoSw.Value = value;
                ltoSw.MultipleValues = true;
                ActiveToolSwitches.Add("LinkTimeOptimization", ltoSw);
                AddActiveSwitchToolValue(ltoSw);
            }
        }

        public virtual string[] AdditionalDependencies
        {
            get
            {
                // An unset list returns null. An assigned empty array is stored as given.
                return IsPropertySet("AdditionalDependencies") ? ActiveToolSwitches["AdditionalDependencies"].StringList : null;
            }

            set
            {
                ActiveToolSwitches.Remove("AdditionalDependencies");
                var additionalDependenciesSw = new ToolSwitch(ToolSwitchType.StringArray);
                additionalDependenciesSw.DisplayName = "Additional Dependencies";
                // No SwitchValue is set for this list, so the entries, such as library names, are
                // not prefixed by a switch.
                additionalDependenciesSw.Description = "Specifies additional items to add to the link command line [i.e. kernel32.lib] ";
                additionalDependenciesSw.ArgumentRelationList = new ArrayList();
                additionalDependenciesSw.Name = "AdditionalDependencies";
                additionalDependenciesSw.StringList = value;
                ActiveToolSwitches.Add("AdditionalDependencies", additionalDependenciesSw);
                AddActiveSwitchToolValue(additionalDependenciesSw);
            }
        }

        public virtual string[] AdditionalLibraryDirectories
        {
            get
            {
                return IsPropertySet("AdditionalLibraryDirectories") ? ActiveToolSwitches["AdditionalLibraryDirectories"].StringList : null;
            }

            set
            {
                ActiveToolSwitches.Remove("AdditionalLibraryDirectories");
                var additionalLibraryDirectoriesSw = new ToolSwitch(ToolSwitchType.StringArray);
                additionalLibraryDirectoriesSw.DisplayName = "Additional Library Directories";
                additionalLibraryDirectoriesSw.Description = "Allows the user to override the environmental library path";
                additionalLibraryDirectoriesSw.ArgumentRelationList = new ArrayList();
                // Each directory in the list is emitted behind the "/LIBPATH:" prefix. For
                // example, an entry C:\libs becomes /LIBPATH:C:\libs.
                additionalLibraryDirectoriesSw.SwitchValue = "/LIBPATH:";
                additionalLibraryDirectoriesSw.Name = "AdditionalLibraryDirectories";
                additionalLibraryDirectoriesSw.StringList = value;
                ActiveToolSwitches.Add("AdditionalLibraryDirectories", additionalLibraryDirectoriesSw);
                AddActiveSwitchToolValue(additionalLibraryDirectoriesSw);
            }
        }

        public virtual string DisplayLibrary
        {
            get
            {
                return IsPropertySet("DisplayLibrary") ? ActiveToolSwitches["DisplayLibrary"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("DisplayLibrary");
                var displayLibrarySw = new ToolSwitch(ToolSwitchType.String);
                // The ":" separator joins the switch and its value. For example, a value out.txt
                // is emitted as /LIST:out.txt.
                displayLibrarySw.Separator = ":";
                displayLibrarySw.DisplayName = "Display Library to standard output";
                displayLibrarySw.Description = "Displays information about the output library to standard output. The output can be redirected to a file. You can use /LIST to determine the contents of an existing library without modifying it.";
                displayLibrarySw.ArgumentRelationList = new ArrayList();
                displayLibrarySw.Name = "DisplayLibrary";
                displayLibrarySw.Value = value;
                displayLibrarySw.SwitchValue = "/LIST";
                ActiveToolSwitches.Add("DisplayLibrary", displayLibrarySw);
                AddActiveSwitchToolValue(displayLibrarySw);
            }
        }

        public virtual string[] ExportNamedFunctions
        {
            get
            {
                return IsPropertySet("ExportNamedFunctions") ? ActiveToolSwitches["ExportNamedFunctions"].StringList : null;
            }

            set
            {
                ActiveToolSwitches.Remove("ExportNamedFunctions");
                var exportNamedFunctionsSw = new ToolSwitch(ToolSwitchType.StringArray);
                exportNamedFunctionsSw.DisplayName = "Export Named Functions";
                exportNamedFunctionsSw.Description = "Export one or more specified functions";
                exportNamedFunctionsSw.ArgumentRelationList = new ArrayList();
                // The prefix ends in ":" and no separator is set, so each function name follows
                // the prefix directly, as in /EXPORT:name.
                exportNamedFunctionsSw.SwitchValue = "/EXPORT:";
                exportNamedFunctionsSw.Name = "ExportNamedFunctions";
                exportNamedFunctionsSw.StringList = value;
                ActiveToolSwitches.Add("ExportNamedFunctions", exportNamedFunctionsSw);
                AddActiveSwitchToolValue(exportNamedFunctionsSw);
            }
        }

        public virtual string ForceSymbolReferences
        {
            get
            {
                return IsPropertySet("ForceSymbolReferences") ? ActiveToolSwitches["ForceSymbolReferences"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("ForceSymbolReferences");
                var forceSymbolReferencesSw = new ToolSwitch(ToolSwitchType.String);
                // With SwitchValue "/INCLUDE" and separator ":", a symbol value sym is emitted as
                // /INCLUDE:sym.
                forceSymbolReferencesSw.Separator = ":";
                forceSymbolReferencesSw.DisplayName = "Force Symbol References";
                forceSymbolReferencesSw.Description = "Force Lib to include a reference to this symbol";
                forceSymbolReferencesSw.ArgumentRelationList = new ArrayList();
                forceSymbolReferencesSw.Name = "ForceSymbolReferences";
                forceSymbolReferencesSw.Value = value;
                forceSymbolReferencesSw.SwitchValue = "/INCLUDE";
                ActiveToolSwitches.Add("ForceSymbolReferences", forceSymbolReferencesSw);
                AddActiveSwitchToolValue(forceSymbolReferencesSw);
            }
        }

        public virtual bool IgnoreAllDefaultLibraries
        {
            get
            {
                return IsPropertySet("IgnoreAllDefaultLibraries") && ActiveToolSwitches["IgnoreAllDefaultLibraries"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("IgnoreAllDefaultLibraries");
                var ignoreAllDefaultLibrariesSw = new ToolSwitch(ToolSwitchType.Boolean);
                ignoreAllDefaultLibrariesSw.DisplayName = "Ignore All Default Libraries";
                ignoreAllDefaultLibrariesSw.Description = "The /NODEFAULTLIB option tells the lib to remove one or more default libraries from the list of libraries it searches when resolving external references. ";
                ignoreAllDefaultLibrariesSw.ArgumentRelationList = new ArrayList();
                // The Boolean form emits the bare flag with no colon.
                // IgnoreSpecificDefaultLibraries below uses the colon form, one per library.
                ignoreAllDefaultLibrariesSw.SwitchValue = "/NODEFAULTLIB";
                ignoreAllDefaultLibrariesSw.Name = "IgnoreAllDefaultLibraries";
                ignoreAllDefaultLibrariesSw.BooleanValue = value;
                ActiveToolSwitches.Add("IgnoreAllDefaultLibraries", ignoreAllDefaultLibrariesSw);
                AddActiveSwitchToolValue(ignoreAllDefaultLibrariesSw);
            }
        }

        public virtual string[] IgnoreSpecificDefaultLibraries
        {
            get
            {
                return IsPropertySet("IgnoreSpecificDefaultLibraries") ? ActiveToolSwitches["IgnoreSpecificDefaultLibraries"].StringList : null;
            }

            set
            {
                ActiveToolSwitches.Remove("IgnoreSpecificDefaultLibraries");
                var ignoreSpecificDefaultLibrariesSw = new ToolSwitch(ToolSwitchType.StringArray);
                ignoreSpecificDefaultLibrariesSw.DisplayName = "Ignore Specific Default Libraries";
                ignoreSpecificDefaultLibrariesSw.Description = "A library that you want the lib to ignore when it resolves external references.";
                ignoreSpecificDefaultLibrariesSw.ArgumentRelationList = new ArrayList();
                // Each library name in the list gets its own prefix. For example, two entries
                // produce two separate /NODEFAULTLIB: arguments.
                ignoreSpecificDefaultLibrariesSw.SwitchValue = "/NODEFAULTLIB:";
                ignoreSpecificDefaultLibrariesSw.Name = "IgnoreSpecificDefaultLibraries";
                ignoreSpecificDefaultLibrariesSw.StringList = value;
                ActiveToolSwitches.Add("IgnoreSpecificDefaultLibraries", ignoreSpecificDefaultLibrariesSw);
                AddActiveSwitchToolValue(ignoreSpecificDefaultLibrariesSw);
            }
        }

        public virtual bool LinkLibraryDependencies
        {
            get
            {
                return IsPropertySet("LinkLibraryDependencies") && ActiveToolSwitches["LinkLibraryDependencies"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("LinkLibraryDependencies");
                var linkLibraryDependenciesSw = new ToolSwitch(ToolSwitchType.Boolean);
                linkLibraryDependenciesSw.DisplayName = "Link Library Dependencies";
                linkLibraryDependenciesSw.Description = "Specifies whether or not library outputs from project dependencies are automatically linked in.";
                linkLibraryDependenciesSw.ArgumentRelationList = new ArrayList();
                // No SwitchValue is given, so this switch only carries a Boolean value for other
                // build logic and adds no librarian flag text.
                linkLibraryDependenciesSw.Name = "LinkLibraryDependencies";
                linkLibraryDependenciesSw.BooleanValue = value;
                ActiveToolSwitches.Add("LinkLibraryDependencies", linkLibraryDependenciesSw);
                AddActiveSwitchToolValue(linkLibraryDependenciesSw);
            }
        }

        public virtual string MinimumRequiredVersion
        {
            get
            {
                return IsPropertySet("MinimumRequiredVersion") ? ActiveToolSwitches["MinimumRequiredVersion"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("MinimumRequiredVersion");
                var minimumRequiredVersionSw = new ToolSwitch(ToolSwitchType.String);
                // The "," separator and the empty SwitchValue go with the SubSystem parent added
                // below. The SubSystem setter declares an ArgumentRelation naming this switch,
                // which ties the version to that switch as an argument rather than a standalone
                // flag.
                minimumRequiredVersionSw.Separator = ",";
                minimumRequiredVersionSw.DisplayName = "Minimum Required Version";
                minimumRequiredVersionSw.Description = "Specify the minimum required version of the subsystem. The arguments are decimal numbers in the range 0 through 65,535.";
                // Parents records SubSystem as the switch this value belongs to. It matches the
                // ArgumentRelation added in the SubSystem setter, so both sides must keep the same
                // names.
                minimumRequiredVersionSw.Parents.AddLast("SubSystem");
                minimumRequiredVersionSw.ArgumentRelationList = new ArrayList();
                minimumRequiredVersionSw.Name = "MinimumRequiredVersion";
                minimumRequiredVersionSw.Value = value;
                minimumRequiredVersionSw.SwitchValue = "";
                ActiveToolSwitches.Add("MinimumRequiredVersion", minimumRequiredVersionSw);
                AddActiveSwitchToolValue(minimumRequiredVersionSw);
            }
        }

        public virtual string ModuleDefinitionFile
        {
            get
            {
                return IsPropertySet("ModuleDefinitionFile") ? ActiveToolSwitches["ModuleDefinitionFile"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("ModuleDefinitionFile");
                // A File-typed switch with separator ":" renders, for example, a value lib.def as
                // /DEF:lib.def.
                var moduleDefinitionFileSw = new ToolSwitch(ToolSwitchType.File);
                moduleDefinitionFileSw.Separator = ":";
                moduleDefinitionFileSw.DisplayName = "Module Definition File Name";
                moduleDefinitionFileSw.Description = "The /DEF option passes a module-definition file (.def) to LIB. Only one .def file can be specified to LIB.";
                moduleDefinitionFileSw.ArgumentRelationList = new ArrayList();
                moduleDefinitionFileSw.SwitchValue = "/DEF";
                moduleDefinitionFileSw.Name = "ModuleDefinitionFile";
                moduleDefinitionFileSw.Value = value;
                ActiveToolSwitches.Add("ModuleDefinitionFile", moduleDefinitionFileSw);
                AddActiveSwitchToolValue(moduleDefinitionFileSw);
            }
        }

        public virtual string Name
        {
            get
            {
                return IsPropertySet("Name") ? ActiveToolSwitches["Name"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("Name");
                var nameSw = new ToolSwitch(ToolSwitchType.File);
                nameSw.DisplayName = "Name";
                nameSw.Description = "When building an import library, specifies the name of the DLL for which the import library is being built.";
                nameSw.ArgumentRelationList = new ArrayList();
                // The colon is part of the prefix here rather than a separator, so a DLL name
                // follows it directly.
                nameSw.SwitchValue = "/NAME:";
                nameSw.Name = "Name";
                nameSw.Value = value;
                ActiveToolSwitches.Add("Name", nameSw);
                AddActiveSwitchToolValue(nameSw);
            }
        }

        public virtual string OutputFile
        {
            get
            {
                return IsPropertySet("OutputFile") ? ActiveToolSwitches["OutputFile"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("OutputFile");
                var outputFileSw = new ToolSwitch(ToolSwitchType.File);
                // With separator ":", an output path x.lib is emitted as /OUT:x.lib. OutputFile
                // comes second in switchOrderList, right after the appended options.
                outputFileSw.Separator = ":";
                outputFileSw.DisplayName = "Output File";
                outputFileSw.Description = "The /OUT option overrides the default name and location of the program that the lib creates.";
                outputFileSw.ArgumentRelationList = new ArrayList();
                outputFileSw.SwitchValue = "/OUT";
                outputFileSw.Name = "OutputFile";
                outputFileSw.Value = value;
                ActiveToolSwitches.Add("OutputFile", outputFileSw);
                AddActiveSwitchToolValue(outputFileSw);
            }
        }

        public virtual string[] RemoveObjects
        {
            get
            {
                return IsPropertySet("RemoveObjects") ? ActiveToolSwitches["RemoveObjects"].StringList : null;
            }

            set
            {
                ActiveToolSwitches.Remove("RemoveObjects");
                var removeObjectsSw = new ToolSwitch(ToolSwitchType.StringArray);
                removeObjectsSw.DisplayName = "Remove Objects";
                removeObjectsSw.Description = "Omits the specified object from the output library. LIB creates an output library by combining all objects (whether in object files or libraries), and then deleting any objects specified with /REMOVE.";
                removeObjectsSw.ArgumentRelationList = new ArrayList();
                // Each object name in the list is emitted with its own /REMOVE: prefix.
                removeObjectsSw.SwitchValue = "/REMOVE:";
                removeObjectsSw.Name = "RemoveObjects";
                removeObjectsSw.StringList = value;
                ActiveToolSwitches.Add("RemoveObjects", removeObjectsSw);
                AddActiveSwitchToolValue(removeObjectsSw);
            }
        }

        public virtual string SubSystem
        {
            get
            {
                return IsPropertySet("SubSystem") ? ActiveToolSwitches["SubSystem"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("SubSystem");
                var subSystemSw = new ToolSwitch(ToolSwitchType.String);
                subSystemSw.DisplayName = "SubSystem";
                subSystemSw.Description = "The /SUBSYSTEM option tells the operating system how to run the .exe file.The choice of subsystem affects the entry point symbol (or entry point function) that the linker will choose.";
                subSystemSw.ArgumentRelationList = new ArrayList();
                // This relation names MinimumRequiredVersion as an argument of SubSystem. The
                // empty strings and false are passed exactly as the relation's remaining fields.
                subSystemSw.ArgumentRelationList.Add(new ArgumentRelation("MinimumRequiredVersion", "", false, ""));
                string[][] switchMap = new string[][]
                {
                    new string[] { "Console", "/SUBSYSTEM:CONSOLE" },
                    new string[] { "Windows", "/SUBSYSTEM:WINDOWS" },
                    new string[] { "Native", "/SUBSYSTEM:NATIVE" },
                    new string[] { "EFI Application", "/SUBSYSTEM:EFI_APPLICATION" },
                    new string[] { "EFI Boot Service Driver", "/SUBSYSTEM:EFI_BOOT_SERVICE_DRIVER" },
                    new string[] { "EFI ROM", "/SUBSYSTEM:EFI_ROM" },
                    new string[] { "EFI Runtime", "/SUBSYSTEM:EFI_RUNTIME_DRIVER" },
                    new string[] { "WindowsCE", "/SUBSYSTEM:WINDOWSCE" },
                    new string[] { "POSIX", "/SUBSYSTEM:POSIX" }
                };
                // The mapped text is the full switch. For example, "Console" gives
                // "/SUBSYSTEM:CONSOLE", and "EFI Runtime" gives "/SUBSYSTEM:EFI_RUNTIME_DRIVER".
                subSystemSw.SwitchValue = ReadSwitchMap("SubSystem", switchMap, value);
                subSystemSw.Name = "SubSystem";
                subSystemSw.Value = value;
                subSystemSw.MultipleValues = true;
                ActiveToolSwitches.Add("SubSystem", subSystemSw);
                AddActiveSwitchToolValue(subSystemSw);
            }
        }

        public virtual bool SuppressStartupBanner
        {
            get
            {
                return IsPropertySet("SuppressStartupBanner") && ActiveToolSwitches["SuppressStartupBanner"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("SuppressStartupBanner");
                var suppressStartupBannerSw = new ToolSwitch(ToolSwitchType.Boolean);
                suppressStartupBannerSw.DisplayName = "Suppress Startup Banner";
                suppressStartupBannerSw.Description = "The /NOLOGO option prevents display of the copyright message and version number. ";
                suppressStartupBannerSw.ArgumentRelationList = new ArrayList();
                // When enabled, the flag /NOLOGO is added, placed early in the command line by
                // switchOrderList.
                suppressStartupBannerSw.SwitchValue = "/NOLOGO";
                suppressStartupBannerSw.Name = "SuppressStartupBanner";
                suppressStartupBannerSw.BooleanValue = value;
                ActiveToolSwitches.Add("SuppressStartupBanner", suppressStartupBannerSw);
                AddActiveSwitchToolValue(suppressStartupBannerSw);
            }
        }

        public virtual string TargetMachine
        {
            get
            {
                return IsPropertySet("TargetMachine") ? ActiveToolSwitches["TargetMachine"].Value : null;
            }

            set
            {
                ActiveToolSwitches.Remove("TargetMachine");
                var targetMachineSw = new ToolSwitch(ToolSwitchType.String);
                targetMachineSw.DisplayName = "Target Machine";
                targetMachineSw.Description = "The /MACHINE option specifies the target platform for the program.";
                targetMachineSw.ArgumentRelationList = new ArrayList();
                string[][] switchMap = new string[][]
                {
                    new string[] { "MachineARM", "/MACHINE:ARM" },
                    new string[] { "MachineARM64", "/MACHINE:ARM64" },
                    new string[] { "MachineEBC", "/MACHINE:EBC" },
                    new string[] { "MachineIA64", "/MACHINE:IA64" },
                    new string[] { "MachineMIPS", "/MACHINE:MIPS" },
                    new string[] { "MachineMIPS16", "/MACHINE:MIPS16" },
                    new string[] { "MachineMIPSFPU", "/MACHINE:MIPSFPU" },
                    new string[] { "MachineMIPSFPU16", "/MACHINE:MIPSFPU16" },
                    new string[] { "MachineSH4", "/MACHINE:SH4" },
                    new string[] { "MachineTHUMB", "/MACHINE:THUMB" },
                    new string[] { "MachineX64", "/MACHINE:X64" },
                    new string[] { "MachineX86", "/MACHINE:X86" }
                };
                // For example, "MachineX64" maps to "/MACHINE:X64". The getter still returns
                // "MachineX64" because Value keeps the name that was assigned.
                targetMachineSw.SwitchValue = ReadSwitchMap("TargetMachine", switchMap, value);
                targetMachineSw.Name = "TargetMachine";
                targetMachineSw.Value = value;
                targetMachineSw.MultipleValues = true;
                ActiveToolSwitches.Add("TargetMachine", targetMachineSw);
                AddActiveSwitchToolValue(targetMachineSw);
            }
        }

        public virtual bool TreatLibWarningAsErrors
        {
            get
            {
                return IsPropertySet("TreatLibWarningAsErrors") && ActiveToolSwitches["TreatLibWarningAsErrors"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("TreatLibWarningAsErrors");
                var treatLibWarningAsErrorsSw = new ToolSwitch(ToolSwitchType.Boolean);
                treatLibWarningAsErrorsSw.DisplayName = "Treat Lib Warning As Errors";
                treatLibWarningAsErrorsSw.Description = "/WX causes no output file to be generated if lib generates a warning.";
                treatLibWarningAsErrorsSw.ArgumentRelationList = new ArrayList();
                // True emits /WX and false emits the ReverseSwitchValue /WX:NO, so an explicit
                // false still appears on the command line, unlike the other Boolean switches here.
                treatLibWarningAsErrorsSw.SwitchValue = "/WX";
                treatLibWarningAsErrorsSw.ReverseSwitchValue = "/WX:NO";
                treatLibWarningAsErrorsSw.Name = "TreatLibWarningAsErrors";
                treatLibWarningAsErrorsSw.BooleanValue = value;
                ActiveToolSwitches.Add("TreatLibWarningAsErrors", treatLibWarningAsErrorsSw);
                AddActiveSwitchToolValue(treatLibWarningAsErrorsSw);
                // The Overrides entries are added after the switch was stored in
                // ActiveToolSwitches. They still take effect because the dictionary holds this
                // same ToolSwitch object, not a copy. The two pairs record each form of the switch
                // against the other.
                treatLibWarningAsErrorsSw.Overrides.AddLast(new KeyValuePair<string, string>("WX", "WX:NO"));
                treatLibWarningAsErrorsSw.Overrides.AddLast(new KeyValuePair<string, string>("WX:NO", "WX"));
            }
        }

        public virtual bool UseUnicodeResponseFiles
        {
            get
            {
                return IsPropertySet("UseUnicodeResponseFiles") && ActiveToolSwitches["UseUnicodeResponseFiles"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("UseUnicodeResponseFiles");
                var useUnicodeResponseFilesSw = new ToolSwitch(ToolSwitchType.Boolean);
                useUnicodeResponseFilesSw.DisplayName = "Use Unicode Response Files";
                useUnicodeResponseFilesSw.Description = "Use UNICODE Response Files : Instructs the project system to generate UNICODE response files when spawning the librarian.  Set this property to 'Yes' when files in the project have UNICODE paths.";
                useUnicodeResponseFilesSw.ArgumentRelationList = new ArrayList();
                useUnicodeResponseFilesSw.Name = "UseUnicodeResponseFiles";
                // No SwitchValue is set, so this switch adds no flag text. It carries a value that
                // the base task's response-file handling can consult.
                useUnicodeResponseFilesSw.BooleanValue = value;
                ActiveToolSwitches.Add("UseUnicodeResponseFiles", useUnicodeResponseFilesSw);
                AddActiveSwitchToolValue(useUnicodeResponseFilesSw);
            }
        }

        public virtual bool Verbose
        {
            get
            {
                return IsPropertySet("Verbose") && ActiveToolSwitches["Verbose"].BooleanValue;
            }

            set
            {
                ActiveToolSwitches.Remove("Verbose");
                var verboseSw = new ToolSwitch(ToolSwitchType.Boolean);
                verboseSw.DisplayName = "Verbose";
                verboseSw.Description = "Verbose";
                verboseSw.ArgumentRelationList = new ArrayList();
                // When enabled, the flag /VERBOSE is added, near the end of the ordered switches.
                verboseSw.SwitchValue = "/VERBOSE";
                verboseSw.Name = "Verbose";
                verboseSw.BooleanValue = value;
                ActiveToolSwitches.Add("Verbose", verboseSw);
                AddActiveSwitchToolValue(verboseSw);
            }
        }
        #endregion

        #region Execution methods

        /// <summary>
        /// Handle output dependency processing.
        /// </summary>
        protected override int ExecuteTool(string pathToTool, string responseFileCommands, string commandLineCommands)
        {
            // The exit code starts at zero and is replaced only by the tracked run's result. The
            // finally block below branches on whatever value it holds at that point.
            int exitCode = 0;

            try
            {
                // TrackerExecuteTool launches the librarian under file tracking, so its reads and
                // writes land in the tlogs that the finally block then loads.
                exitCode = base.TrackerExecuteTool(pathToTool, responseFileCommands, commandLineCommands);
            }
            finally
            {
                // The tlog and command-table bookkeeping runs only when one of these two tracking
                // flags is on. Otherwise the task just returns the exit code.
                if (MinimalRebuildFromTracking || TrackFileAccess)
                {
                    // Track the outputs
                    CanonicalTrackedOutputFiles trackedOutputFiles = new CanonicalTrackedOutputFiles(TLogWriteFiles);

                    // Track the inputs
                    CanonicalTrackedInputFiles trackedInputFiles = new CanonicalTrackedInputFiles(TLogReadFiles,	Sources,	ExcludedInputPaths,	trackedOutputFiles,	false,	MaintainCompositeRootingMarkers);

                    // Retrieve the command line that was used for each source file
                    IDictionary<string,string> sourcesToCommandLines = MapSourcesToCommandLines();

                    // A nonzero exit code means the library may be stale or missing. The sources'
                    // entries and command-line fingerprint are removed under the composite rooting
                    // marker, so the next incremental build sees them as out of date and reruns
                    // the tool.
                    if (exitCode != 0)
                    {
                        // Remove from the outputs the items listed in the ExcludeOutputFiles
                        trackedOutputFiles.RemoveEntriesForSource(SourcesCompiled);
                        //	need to rewrite tlog files
                        trackedOutputFiles.SaveTlog();

                        // Write out the inputs, but only if they haven't gone away
                        trackedInputFiles.RemoveEntriesForSource(SourcesCompiled);
                        // The input tlog is rewritten after the outputs so that both files drop
                        // the same SourcesCompiled entries before the command table is updated.
                        trackedInputFiles.SaveTlog();

                        // Remove compilation fingerprints for broken builds
                        sourcesToCommandLines.Remove(FileTracker.FormatRootingMarker(SourcesCompiled));

                        // Cache content for later retrieval if this it the final, ouput file
                        WriteSourcesToCommandLinesTable(sourcesToCommandLines);
                    }
                    else
                    {
                        // Add in output for files whose outputs were not captured due to tracking limitations
                        AddTaskSpecificOutputs(SourcesCompiled, trackedOutputFiles);
                        // Remove outputs we don't care about
                        RemoveTaskSpecificOutputs(trackedOutputFiles);
                        // Remove files missing from disk and add their output file to the deleted file table
                        trackedOutputFiles.RemoveDependenciesFromEntryIfMissing(SourcesCompiled);

                        // Regenerate the dependency table with potentially new output information.
                        // Filter out paths from DependencyFilter objects to avoid walking dir paths.
                        trackedOutputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);

                        // Remove unnecessary outputs
                        if (TrackedOutputFilesToIgnore != null)
                        {
                            // Dictionary.Add throws if two ignored items resolve to the same full
                            // path, case-insensitively, because of the OrdinalIgnoreCase comparer.
                            foreach(ITaskItem fileToIgnore in TrackedOutputFilesToIgnore)
                            {
                                trackedOutputFilesToRemove.Add(fileToIgnore.GetMetadata("FullPath"), fileToIgnore);
                            }
                        }

                        // The filter delegate reads trackedOutputFilesToRemove and
                        // directoriesToFilterOut when SaveTlog calls it. Both must therefore be
                        // ready before the SaveTlog call below, and not merely before this line.
                        DependencyFilter outputFilter = new DependencyFilter(OutputDependencyFilter);

                        if (directoriesToFilterOut == null)
                        {
                            // This creates the list only if OutputDependencyFilter has not already
                            // done so in an earlier run on this instance.
                            directoriesToFilterOut = new List<string>();
                        }

                        // A missing or empty TEMP variable adds nothing. Otherwise its value
                        // becomes a prefix, and every written path under it is dropped from the
                        // write tlog.
                        var tempPath = Environment.GetEnvironmentVariable("TEMP");
                        if (!string.IsNullOrEmpty(tempPath))
                        {
                            // shouldn't depend obj file from %TEMP% dir
                            directoriesToFilterOut.Add(tempPath);
                        }

                        // SaveTlog calls the filter for each written path and keeps only those for
                        // which it returns true. Any .inspxe folder met during this call is added
                        // to directoriesToFilterOut for the paths checked after it.
                        trackedOutputFiles.SaveTlog(outputFilter);

                        // Remove compilation-only inputs
                        RemoveTaskSpecificInputs(trackedInputFiles);

                        //	Remove missing files and outputs potentially associated with missing files
                        trackedInputFiles.RemoveDependenciesFromEntryIfMissing(SourcesCompiled);

                        // Regenerate the dependency table
                        trackedInputFiles.SaveTlog();

                        // Retrieve the command line that was used for each source file
                        sourcesToCommandLines[FileTracker.FormatRootingMarker(SourcesCompiled)] = GenerateCommandLine(CommandLineFormat.ForTracking);

                        // Cache content for later retrieval if this it the final, ouput file
                        WriteSourcesToCommandLinesTable(sourcesToCommandLines);
                    }
                }
            }

            // The result is returned after the finally block has finished its tlog work, so
            // callers see the tool's exit code whatever the tracking branch did.
            return exitCode;
        }

        /// <summary>
        /// Returns false for any output to drop from the write tlog. The checks run in order:
        /// .inspxe paths, filtered directory prefixes and .OBJ files, and finally the explicit
        /// ignore set built in ExecuteTool.
        /// </summary>
        bool OutputDependencyFilter(string fullOutputPath)
        {
            // A path ending in .inspxe is not only dropped itself. Its parent directory is
            // recorded as a prefix, so later paths in the same SaveTlog call that start with it
            // are dropped as well.
            if (System.IO.Path.GetExtension(fullOutputPath).Equals(".inspxe", StringComparison.OrdinalIgnoreCase))
            {
                // This is.inspxe result folder...
                if (directoriesToFilterOut == null)
                {
                    directoriesToFilterOut = new List<string>();
                }

                // For example, C:\out\r000.inspxe records C:\out. A later C:\out\data.bin then
                // matches the prefix test below and returns false.
                string outputDir = System.IO.Path.GetDirectoryName(fullOutputPath);
                // Contains uses default, case-sensitive string equality. Only an exact repeat of
                // the same directory text is skipped.
                if (!directoriesToFilterOut.Contains(outputDir))
                {
                    directoriesToFilterOut.Add(outputDir);
                }
                return false;
            }

            // Check that the specified output file is not an intermediate file (we
            // are trying to remove these) and that we do not have some output file
            // that starts with a directory that we are trying to filter out.
            if ((directoriesToFilterOut != null && directoriesToFilterOut.Any(elem => fullOutputPath.StartsWith(elem, StringComparison.OrdinalIgnoreCase))) || fullOutputPath.EndsWith(".OBJ", StringComparison.OrdinalIgnoreCase))
            {
                // The prefix test is a plain case-insensitive StartsWith. The .OBJ test matches
                // any path ending in .obj in any letter case, such as C:\build\a.obj.
                return false;
            }
            // Whatever passes the earlier checks is kept unless it appears in
            // trackedOutputFilesToRemove, which uses the case-insensitive comparer set in
            // ExecuteTool.
            return !trackedOutputFilesToRemove.ContainsKey(fullOutputPath);
        }

        /// <summary>
        /// Parses the tool output and logs recognized messages as build events.
        /// </summary>
        protected override void LogEventsFromTextOutput(string singleLine, MessageImportance messageImportance)
        {
            // A null line is rejected with ArgumentNullException before parsing. An empty string
            // is passed on to Parser.Parse like any other line.
            if (singleLine == null)
            {
                throw new ArgumentNullException("singleLine", "cannot be null");
            }

            // Parse receives the task's resources along with the line. A null result is the case
            // handled below by plain logging.
            Parser.Parts parts = Parser.Parse(TaskResources, singleLine);
            if (parts == null)
            {
                // Lines that Parse does not turn into parts are logged unchanged at the importance
                // the caller supplied.
                Log.LogMessage(messageImportance, singleLine);
                return;
            }

            // Recognized parts are handed to LogEvents with the task logger and the project and
            // solution paths set on this task.
            Parser.LogEvents(parts, Log, ProjectFilePath, SolutionPath);
        }

        #endregion
    }
}
