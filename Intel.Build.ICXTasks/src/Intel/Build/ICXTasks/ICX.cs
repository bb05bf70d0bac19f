/*
 * Runs icx-cl.exe as an MSBuild compile task under file tracking. Each public property setter
 * turns a task parameter into a ToolSwitch in ActiveToolSwitches, and SwitchOrderList fixes where
 * each switch lands on the command line. Setters that depend on Compiler, Platform or other
 * settings only park their value in taskParamValues on the first call. PostProcessSwitchList
 * replays them through reflection once every parameter has been assigned. ComputeOutOfDateSources
 * reads the tracking logs to pick and narrow the sources to build, ExecuteTool rejects unsupported
 * Compiler values and runs the tool, and PostExecuteTool rewrites the read, write and command
 * logs. The rewrite depends on the exit code and on PreprocessToFile, using state shared between
 * these phases.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Build.CPPTasks;
using Microsoft.Build.Utilities;
using Microsoft.Build.Framework;

using System.Diagnostics;
using System.Linq;
using Intel.Misc.Utilities;

namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// Compile task built on the tracked VC tool base. The properties below only describe switches.
    /// The base class turns ActiveToolSwitches into the response file, and the overrides in the
    /// Execute region decide which sources run and how the tracking logs are rewritten afterwards.
    /// </summary>
    public class ICX : TrackedVCToolTask
    {
        #region constructor
        /// <summary>
        /// Runs once per AppDomain, before the first instance exists. Any assembly the runtime
        /// cannot locate on its own is then offered to
        /// MiscUtilitiesAssemblyResolver.ResolverHandler, which must be in place before a member
        /// that needs such an assembly is first used.
        /// </summary>
        static ICX()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(MiscUtilitiesAssemblyResolver.ResolverHandler);
        }
        

        /// <summary>
        /// One item per source for the .i files produced when PreprocessToFile is set.
        /// ComputePreprocessedOutputFiles replaces the whole array, and ComputeOutOfDateSources,
        /// PostExecuteTool and MovePreprocessedOutput combine it with Sources to form the tracking
        /// root. It starts as an empty array, and the only other assignment comes from ToArray, so
        /// the tracking calls that receive it are not handed null.
        /// </summary>
        private Microsoft.Build.Framework.ITaskItem[] preprocessOutput = new Microsoft.Build.Framework.ITaskItem[0];

        /// <summary>
        /// Values parked by deferring setters, keyed by property name. The setter checks whether
        /// its key is present: absent means store and return, present means build the switch.
        /// ReEvaluateParams replays the stored values while the keys still exist, and
        /// PostProcessSwitchList clears the dictionary afterwards, so a later assignment to one of
        /// those properties is deferred again.
        /// </summary>
        readonly Dictionary<string, object> taskParamValues = new Dictionary<string,object>();

        /// <summary>
        /// Task messages such as UnsupportedToolset.Error, Move.Error and Move.FileComment are
        /// looked up in the embedded Resources table given to the base constructor. Two more
        /// AssemblyResolve handlers are attached here. Unlike the static hook, each new ICX
        /// instance attaches them again, so the AppDomain collects one pair per instance created.
        /// </summary>
        public ICX()
            : base(new System.Resources.ResourceManager("Intel.Build.ICXTasks.Resources.Resources", System.Reflection.Assembly.GetExecutingAssembly()))
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Intel.Misc.Utilities.AssemblyResolver.OptreportsDBAssemblyResolver);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Intel.Misc.Utilities.AssemblyResolver.OptreportsDBresourcesAssemblyResolver);
            // With this false, standard-error lines are not all logged as errors. They reach
            // LogEventsFromTextOutput like standard output, and Parser decides there which lines
            // are warnings or errors and which are plain messages.
            base.LogStandardErrorAsError = false;

            // The order of names here is the order in which the base task emits switches.
            // AlwaysAppend comes first, so "/c" and the extra option strings lead the command
            // line. AdditionalOptions comes just before Sources, so raw project options follow
            // every mapped switch and precede the file names. A switch-building property missing
            // from this list, such as IclProfileDirectory, has no position of its own here.
            switchOrderList = new ArrayList();
            this.switchOrderList.Add("AlwaysAppend");
            this.switchOrderList.Add("AdditionalIncludeDirectories");
            this.switchOrderList.Add("DebugInformationFormat");
            this.switchOrderList.Add("SuppressStartupBanner");
            this.switchOrderList.Add("WarningLevel");
            this.switchOrderList.Add("TreatWarningAsError");
            this.switchOrderList.Add("TrackerLogDirectory");
            this.switchOrderList.Add("EnableParallelDebugChecks");
            this.switchOrderList.Add("Optimization");
            this.switchOrderList.Add("InlineFunctionExpansion");
            this.switchOrderList.Add("IntrinsicFunctions");
            this.switchOrderList.Add("FavorSizeOrSpeed");
            this.switchOrderList.Add("InterproceduralOptimization");
            this.switchOrderList.Add("OptimizeForWindowsApplication");
            this.switchOrderList.Add("EnableAddressSanitizer");
            this.switchOrderList.Add("EnableUndefinedBehaviorSanitizer");
            this.switchOrderList.Add("ProfileGuidedOptimization");
            this.switchOrderList.Add("PGOUsePreTrainedModel");
            this.switchOrderList.Add("CodeCoverageOperations");
            this.switchOrderList.Add("LoopUnrolling");
            this.switchOrderList.Add("HWPGOProfile");
            this.switchOrderList.Add("HWPGOOptimize");
            this.switchOrderList.Add("GenerateDebugInformation");
            this.switchOrderList.Add("PreprocessorDefinitions");
            this.switchOrderList.Add("UndefinePreprocessorDefinitions");
            this.switchOrderList.Add("IgnoreStandardIncludePath");
            this.switchOrderList.Add("PreprocessToFile");
            this.switchOrderList.Add("PreprocessSuppressLineNumbers");
            this.switchOrderList.Add("PreprocessKeepComments");
            this.switchOrderList.Add("StringPooling");
            this.switchOrderList.Add("ExceptionHandling");
            this.switchOrderList.Add("RuntimeLibrary");
            this.switchOrderList.Add("StructMemberAlignment");
            this.switchOrderList.Add("BufferSecurityCheck");
            this.switchOrderList.Add("FunctionLevelLinking");
            this.switchOrderList.Add("EnableEnhancedInstructionSet");
            this.switchOrderList.Add("FloatingPointModel");
            this.switchOrderList.Add("FloatingPointExceptions");
            this.switchOrderList.Add("GuardEHContMetadata");
            this.switchOrderList.Add("GenerateAlternateCodePaths");
            this.switchOrderList.Add("UseProcessorExtensions");
            this.switchOrderList.Add("Mtune");
            this.switchOrderList.Add("OffloadOpenMPTarget");
            this.switchOrderList.Add("ForceConformanceInForLoopScope");
            this.switchOrderList.Add("RuntimeTypeInfo");
            this.switchOrderList.Add("LanguageStandard");
            this.switchOrderList.Add("LanguageStandard_C");
            this.switchOrderList.Add("TreatWChar_tAsBuiltInType");
            this.switchOrderList.Add("OpenMP");
            this.switchOrderList.Add("OpenMPOffloading");
            this.switchOrderList.Add("SpecifyFrontendTargetOptionsForOpenMP");
            this.switchOrderList.Add("SpecifyBuffersSizeForOpenMP");
            this.switchOrderList.Add("DisableFunctionSplitting");
            this.switchOrderList.Add("CCppSupport");
            this.switchOrderList.Add("PrecompiledHeader");
            this.switchOrderList.Add("PrecompiledHeaderFile");
            this.switchOrderList.Add("PrecompiledHeaderOutputFile");
            this.switchOrderList.Add("AssemblerOutput");
            this.switchOrderList.Add("AssemblerListingLocation");
            this.switchOrderList.Add("ObjectFileName");
            this.switchOrderList.Add("OptimizationDiagnosticLevel");
            this.switchOrderList.Add("EmitOptimizationDiagnosticsToFile");
            this.switchOrderList.Add("OptimizationDiagnosticsFile");
            this.switchOrderList.Add("CheckUnicodeSecurity");
            this.switchOrderList.Add("IclGAPFileOptions");
            this.switchOrderList.Add("CallingConvention");
            this.switchOrderList.Add("CompileAs");
            this.switchOrderList.Add("ControlFlowGuard");
            this.switchOrderList.Add("ForcedIncludeFiles");
            this.switchOrderList.Add("ShowIncludes");
            this.switchOrderList.Add("OmitDefaultLibName");
            this.switchOrderList.Add("EnableSyclOffload");
            this.switchOrderList.Add("EnableFPGACompilationAhead");
            this.switchOrderList.Add("SpecifySyclTargets");
            this.switchOrderList.Add("SpecifySyclForceTarget");
            this.switchOrderList.Add("SpecifySyclFrontendTargetOptions");
            this.switchOrderList.Add("SYCLShowVerboseInformation");
            this.switchOrderList.Add("FSYCLUnnamedLambda");
            this.switchOrderList.Add("FSYCLEarlyOptimizations");
            this.switchOrderList.Add("FSYCLDeadArgsOptimization");
            // AdditionalOptions has already had the unsupported entries removed by
            // PostProcessSwitchList by the time the base task builds the command line.
            this.switchOrderList.Add("AdditionalOptions");
            this.switchOrderList.Add("Sources");
            // BuildingInIde is listed last. Its switch carries no switch text, so it sits after
            // the file names without adding an option string of its own.
            this.switchOrderList.Add("BuildingInIde");
        }
        
        /// <summary>
        /// Gets a value indicating whether the selected compiler version is supported.
        /// </summary>
        public bool IsPlatformToolsetSupported
        {
            // Compares Compiler case-insensitively against three fixed values. Any other value,
            // including null and COMPPRO2022 (which several setters below still branch on), makes
            // ExecuteTool log UnsupportedToolset.Error and return -1 before the tool is started.
            get
            {
                return string.Equals(this.Compiler, "COMPPRO2023", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(this.Compiler, "COMPPRO2024", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(this.Compiler, "COMPPRO2025", StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion
        #region ICX Properties

        /// <summary>
        /// Free-form option text added by AlwaysAppend right after "/c", with ICXOptions first.
        /// Null or whitespace-only values add nothing. Neither string passes through a switch map,
        /// so it is emitted exactly as given.
        /// </summary>
        public virtual string ICVSOptions { get; set; }

        public virtual string ICXOptions { get; set; }

        /// <summary>
        /// Read only by EnableEnhancedInstructionSet, whose replayed setter compares it
        /// case-insensitively with "x64". Any other value, including null, selects the map in which
        /// NoExtensions emits /arch:IA32.
        /// </summary>
        public virtual string Platform { get; set; }

        /// <summary>
        /// Selects between per-version switch maps and switch prefixes, and is passed to
        /// SYCLProperties for the SYCL switches. Deferred setters read it only when
        /// ReEvaluateParams replays them, so the value it holds at PostProcessSwitchList time
        /// decides those switches, whatever order MSBuild assigned the parameters in.
        /// </summary>
        public virtual string Compiler { get; set; }

        /// <summary>
        /// ProjectFilePath and SolutionPath are used only when a tool output line parses as a
        /// diagnostic; both are handed to Parser.LogEvents with the parsed parts.
        /// </summary>
        public virtual string ProjectFilePath { get; set; }

        public virtual string SolutionPath { get; set; }

        /// <summary>
        /// When true, ExecuteTool does not call PostExecuteTool after the tool returns. For that
        /// invocation neither the tracking logs are rewritten nor the .i files moved, and the exit
        /// code is returned as the tool produced it.
        /// </summary>
        public virtual bool MultiProcessorCompilation { get; set; }

        /// <summary>
        /// Boolean switch pattern shared by many properties below. The getter reports false both
        /// when the switch was never assigned and when it was set to false. The setter first
        /// removes any switch of the same name, so only the last assignment survives, then
        /// registers the new one with AddActiveSwitchToolValue. True emits /debug:parallel.
        /// </summary>
        public virtual bool EnableParallelDebugChecks
        {
            get { return IsPropertySet("EnableParallelDebugChecks") && ActiveToolSwitches["EnableParallelDebugChecks"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("EnableParallelDebugChecks");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Parallel Debug Checks";
                property.Description =
                    "Enables parallel debug code instrumentations needed for the thread data sharing and reentrant call detection of the Intel(R) Debugger Extensions.     (/debug:parallel)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/debug:parallel";
                property.Name = "EnableParallelDebugChecks";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("EnableParallelDebugChecks", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// String-map switch pattern repeated throughout. The map pairs each accepted property
        /// value with its switch text, and ReadSwitchMap picks the text for value, so MultiFile
        /// gives /Qipo and NoIPO gives an empty switch. Value keeps the original word, so the
        /// getter returns "MultiFile", which PdbIsRequired compares against.
        /// </summary>
        public virtual string InterproceduralOptimization
        {
            get
            {
                // The getter returns null, not an empty string, when the property was never
                // assigned; callers such as PdbIsRequired rely on string.Equals handling that
                // null.
                if (IsPropertySet("InterproceduralOptimization") == true)
                {
                    return ActiveToolSwitches["InterproceduralOptimization"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("InterproceduralOptimization");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Interprocedural Optimization";
                property.Description =
                    "Enables interprocedural optimization between files.     (/Qipo)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map = { new string[] { "NoIPO", "" }, new string[] { "MultiFile", "/Qipo" } };
                property.SwitchValue = ReadSwitchMap("InterproceduralOptimization", map, value);
                property.Name = "InterproceduralOptimization";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("InterproceduralOptimization", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /GA. No ReverseSwitchValue is set, unlike GuardEHContMetadata or
        /// RuntimeTypeInfo, so false is expressed only by leaving the switch out.
        /// </summary>
        public virtual bool OptimizeForWindowsApplication
        {
            get { return IsPropertySet("OptimizeForWindowsApplication") && ActiveToolSwitches["OptimizeForWindowsApplication"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("OptimizeForWindowsApplication");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Optimize For Windows Application";
                property.Description =
                    "Specify whether to optimize code in favor of Windows .EXE execution.     (/GA)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/GA";
                property.Name = "OptimizeForWindowsApplication";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("OptimizeForWindowsApplication", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// InstrumentForCodeCoverage maps to /fcoverage-mapping and Disabled to an empty switch.
        /// IclProfileDirectory names this property as one of its two parents, so the profile
        /// directory can accompany the coverage build phase as well as the PGO phases.
        /// </summary>
        public virtual string CodeCoverageOperations
        {
            get
            {
                if (IsPropertySet("CodeCoverageOperations") == true)
                {
                    return ActiveToolSwitches["CodeCoverageOperations"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("CodeCoverageOperations");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Code Coverage Build Options";
                property.Description =
                    "Select the Code Coverage Data Generation build phase.  (/fcoverage-mapping)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map = { new string[] { "Disabled", "" }, new string[] { "InstrumentForCodeCoverage", "/fcoverage-mapping" } };
                property.SwitchValue = ReadSwitchMap("CodeCoverageOperations", map, value);
                property.Name = "CodeCoverageOperations";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("CodeCoverageOperations", property);
            }
        }
        /// <summary>
        /// The getter returns 0 both when the property is unset and when it was explicitly set to
        /// 0. The description gives 0 the meaning of disabling unrolling, so only IsPropertySet
        /// tells the two cases apart.
        /// </summary>
        public virtual int LoopUnrolling
        {
            get
            {
                if (IsPropertySet("LoopUnrolling") == true)
                {
                    return ActiveToolSwitches["LoopUnrolling"].Number;
                }
                return 0;
            }
            set
            {
                ActiveToolSwitches.Remove("LoopUnrolling");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Integer);
                // The ':' separator joins the number to the switch text, so a value of 4 is
                // described as /Qunroll:4.
                property.Separator = ":";
                property.DisplayName = "Loop Unrolling";
                property.Description =
                    "Specifies the maximum number of times to unroll a loop; use 0 to disable loop unrolling; set blank to let the compiler decide.     (/Qunroll[:n])";
                property.ArgumentRelationList = new ArrayList();
                // The bounds are int.MinValue and int.MaxValue, so the range test itself rejects
                // no int. IsValid simply records whatever ValidateInteger reports for the switch
                // name and value.
                if (ValidateInteger("/Qunroll", int.MinValue, int.MaxValue, value) == true)
                {
                    property.IsValid = true;
                }
                else
                {
                    property.IsValid = false;
                }
                property.Name = "LoopUnrolling";
                property.SwitchValue = @"/Qunroll";
                property.Number = value;
                ActiveToolSwitches.Add("LoopUnrolling", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// File switch with empty switch text and an empty Separator, placed under
        /// CodeCoverageOperations and ProfileGuidedOptimization as parents.
        /// ProfileGuidedOptimization's argument relations attach it to the four enabled phases,
        /// whose switch texts end in '='. The empty separator fits that trailing '=', so a
        /// directory follows the '=' with no gap.
        /// </summary>
        public virtual string IclProfileDirectory
        {
            get
            {
                if (IsPropertySet("IclProfileDirectory") == true)
                {
                    return ActiveToolSwitches["IclProfileDirectory"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("IclProfileDirectory");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.File);
                property.Separator = "";
                property.DisplayName = "Profile Directory";
                property.Description = "Specifies the directory in which static and dynamic information files are created.";
                property.Parents.AddLast("CodeCoverageOperations");
                property.Parents.AddLast("ProfileGuidedOptimization");
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"";
                property.Name = "IclProfileDirectory";
                property.Value = value;
                ActiveToolSwitches.Add("IclProfileDirectory", property);
            }
        }
        /// <summary>
        /// None emits nothing, Minimal gives /debug:minimal and Full gives /debug:full. This switch
        /// sets no DisplayName or Description, so only Name and the mapped switch text identify it.
        /// </summary>
        public virtual string GenerateDebugInformation
        {
            get
            {
                if (IsPropertySet("GenerateDebugInformation") == true)
                {
                    return ActiveToolSwitches["GenerateDebugInformation"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("GenerateDebugInformation");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = ReadSwitchMap
                    (
                        "GenerateDebugInformation",
                        new string[][]
                        {
                            new string[] { "None", "" },
                            new string[] { "Minimal", "/debug:minimal" },
                            new string[] { "Full", "/debug:full" }
                        },
                        value
                    );
                property.Name = "GenerateDebugInformation";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("GenerateDebugInformation", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Maps a target name to one auto-dispatch /Qax switch; AVX2 gives /QaxCORE-AVX2, ICELAKE
        /// gives /Qaxicelake-client, None gives nothing. The map is the same for every Compiler
        /// value, so this setter is not deferred.
        /// </summary>
        public virtual string GenerateAlternateCodePaths
        {
            get
            {
                if (IsPropertySet("GenerateAlternateCodePaths") == true)
                {
                    return ActiveToolSwitches["GenerateAlternateCodePaths"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("GenerateAlternateCodePaths");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Add Processor-Optimized Code Path";
                property.Description =
                    "Generates a processor-specific auto-dispatched code path in addition to the default code path (controlled by /arch or /Qx switch).     (/QaxSSE2, /QaxSSE3, /QaxSSSE3, /QaxSSE4.1, /QaxSSE4.2, /QaxAVX, QaxCORE-AVX-I, QaxCORE-AVX2, QaxCORE-AVX512, QaxCOMMON-AVX512)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                {
                    new string[] { "None", "" },
                    new string[] { "SSE3", "/QaxSSE3" },
                    new string[] { "SSE42", "/QaxSSE4.2" },
                    new string[] { "AVX", "/QaxAVX" },
                    new string[] { "AVX2", "/QaxCORE-AVX2" },
                    new string[] { "CORE512", "/QaxCORE-AVX512" },
                    new string[] { "COMMON512", "/QaxCOMMON-AVX512" },
                    new string[] { "CANNONLAKE", "/Qaxcannonlake" },
                    new string[] { "ICELAKE", "/Qaxicelake-client" },
                    new string[] { "ICELAKESERVER", "/Qaxicelake-server" },
                    new string[] { "GOLDMONT", "/Qaxgoldmont" },
                    new string[] { "GOLDMONTPLUS", "/Qaxgoldmont-plus" },
                    new string[] { "TREMONT", "/Qaxtremont" },
                    new string[] { "CASCADELAKE", "/Qaxcascadelake" },
                    new string[] { "KABYLAKE", "/Qaxkabylake" },
                    new string[] { "COFFEELAKE", "/Qaxcoffeelake" },
                    new string[] { "AMBERLAKE", "/Qaxamberlake" },
                    new string[] { "WHISKEYLAKE", "/Qaxwhiskeylake" },
                    new string[] { "SIERRAFOREST", "/Qaxsierraforest" },
                    new string[] { "GRANDRIDGE", "/Qaxgrandridge" },
                    new string[] { "GRANITERAPIDS", "/Qaxgraniterapids" },
                    new string[] { "EMERALDRAPIDS", "/Qaxemeraldrapids" },
                    new string[] { "GRANITERAPIDS-D", "/Qaxgraniterapids-d" },
                    new string[] { "ARROWLAKE", "/Qaxarrowlake" },
                    new string[] { "ARROWLAKE-S", "/Qaxarrowlake-s" },
                    new string[] { "LUNARLAKE", "/Qaxlunarlake" },
                    new string[] { "PANTHERLAKE", "/Qaxpantherlake" },
                    new string[] { "CLEARWATERFOREST", "/Qaxclearwaterforest" },
                    new string[] { "DIAMONDRAPIDS", "/Qaxdiamondrapids" }
                };
                property.SwitchValue = ReadSwitchMap("GenerateAlternateCodePaths", map, value);
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("GenerateAlternateCodePaths", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Deferred setter. The first assignment only records value in taskParamValues and returns,
        /// leaving any earlier switch untouched and adding none. When ReEvaluateParams calls the
        /// setter again the key exists, so execution continues past this check and the switch is
        /// built with whatever Compiler holds at that moment.
        /// </summary>
        public virtual string UseProcessorExtensions
        {
            get
            {
                if (IsPropertySet("UseProcessorExtensions") == true)
                {
                    return ActiveToolSwitches["UseProcessorExtensions"].Value;
                }
                return null;
            } 
            set
            {
                if (!taskParamValues.ContainsKey("UseProcessorExtensions"))
                {
                    taskParamValues["UseProcessorExtensions"] = value;
                    return;
                }
                ActiveToolSwitches.Remove("UseProcessorExtensions");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Intel Processor-Specific Optimization";
                // The two description texts differ only in that the COMPPRO2022 one also lists
                // /QxMIC-AVX512, matching the AVX512 entry found only in that version's map below.
                if (string.Equals(this.Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase))
                {
                    property.Description =
                        "Generates optimized code for specific Intel processors and enables additional optimizations. Code should only be run on the targeted processor or a compatible Intel processor.    (/Qxalderlake, /Qxamberlake, /Qxbroadwell, /Qxcannonlake, /Qxcascadelake, /Qxcoffeelake, /Qxcooperlake, /Qxgoldmont, /Qxgoldmont-plus, /Qxicelake-client, /Qxicelake-server, /Qxkabylake, /Qxrocketlake, /Qxsapphirerapids, /Qxskylake, /Qxtigerlake, /Qxtremont, /Qxwhiskeylake, /QxCOMMON-AVX512, /QxMIC-AVX512, /QxCORE-AVX512, /QxCORE-AVX2, /QxAVX, /QxSSE4.2, /QxATOM_SSE4.2, /QxATOM_SSSE3, /QxSSE3, /QxHost)";
                }
                else
                {
                    property.Description =
                        "Generates optimized code for specific Intel processors and enables additional optimizations. Code should only be run on the targeted processor or a compatible Intel processor.    (/Qxalderlake, /Qxamberlake, /Qxbroadwell, /Qxcannonlake, /Qxcascadelake, /Qxcoffeelake, /Qxcooperlake, /Qxgoldmont, /Qxgoldmont-plus, /Qxicelake-client, /Qxicelake-server, /Qxkabylake, /Qxrocketlake, /Qxsapphirerapids, /Qxskylake, /Qxtigerlake, /Qxtremont, /Qxwhiskeylake, /QxCOMMON-AVX512, /QxCORE-AVX512, /QxCORE-AVX2, /QxAVX, /QxSSE4.2, /QxATOM_SSE4.2, /QxATOM_SSSE3, /QxSSE3, /QxHost)";
                }
                property.ArgumentRelationList = new ArrayList();

                string[][] map;
                // COMPPRO2022 gets a map where AVX512 gives /QxMIC-AVX512 and the newest targets
                // are absent. Every other Compiler value gets a map without AVX512 that adds
                // SIERRAFOREST through DIAMONDRAPIDS, for example LUNARLAKE gives /Qxlunarlake.
                // The entries both maps share, such as HOST giving /QxHost and AVX2 giving
                // /QxCORE-AVX2, are identical.
                if (string.Equals(this.Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase))
                {
                    map =
                        new string[][]
                        {
                            new string[] { "None", "" },
                            new string[] { "SSE3", "/QxSSE3" },
                            new string[] { "SSE3_ATOM", "/QxATOM_SSSE3" },
                            new string[] { "SSE42_ATOM", "/QxATOM_SSE4.2" },
                            new string[] { "SSE42", "/QxSSE4.2" },
                            new string[] { "AVX", "/QxAVX" },
                            new string[] { "AVX2", "/QxCORE-AVX2" },
                            new string[] { "AVX512", "/QxMIC-AVX512" },
                            new string[] { "CORE512", "/QxCORE-AVX512" },
                            new string[] { "COMMON512", "/QxCOMMON-AVX512" },
                            new string[] { "HOST", "/QxHost" },
                            new string[] { "ICELAKE", "/Qxicelake-client" },
                            new string[] { "ICELAKESERVER", "/Qxicelake-server" },
                            new string[] { "CANNONLAKE", "/Qxcannonlake" },
                            new string[] { "GOLDMONT", "/Qxgoldmont" },
                            new string[] { "GOLDMONTPLUS", "/Qxgoldmont-plus" },
                            new string[] { "TREMONT", "/Qxtremont" },
                            new string[] { "CASCADELAKE", "/Qxcascadelake" },
                            new string[] { "KABYLAKE", "/Qxkabylake" },
                            new string[] { "COFFEELAKE", "/Qxcoffeelake" },
                            new string[] { "AMBERLAKE", "/Qxamberlake" },
                            new string[] { "WHISKEYLAKE", "/Qxwhiskeylake" },
                            new string[] { "ROCKETLAKE", "/Qxrocketlake" },
                            new string[] { "ALDERLAKE", "/Qxalderlake" },
                            new string[] { "SAPPHIRERAPIDS", "/Qxsapphirerapids" },
                            new string[] { "TIGERLAKE", "/Qxtigerlake" },
                            new string[] { "COOPERLAKE", "/Qxcooperlake" },
                            new string[] { "BROADWELL", "/Qxbroadwell" },
                            new string[] { "SKYLAKE", "/Qxskylake" }
                        };
                }
                else
                {
                    map =
                        new string[][]
                        {
                            new string[] { "None", "" },
                            new string[] { "SSE3", "/QxSSE3" },
                            new string[] { "SSE3_ATOM", "/QxATOM_SSSE3" },
                            new string[] { "SSE42_ATOM", "/QxATOM_SSE4.2" },
                            new string[] { "SSE42", "/QxSSE4.2" },
                            new string[] { "AVX", "/QxAVX" },
                            new string[] { "AVX2", "/QxCORE-AVX2" },
                            new string[] { "CORE512", "/QxCORE-AVX512" },
                            new string[] { "COMMON512", "/QxCOMMON-AVX512" },
                            new string[] { "HOST", "/QxHost" },
                            new string[] { "ICELAKE", "/Qxicelake-client" },
                            new string[] { "ICELAKESERVER", "/Qxicelake-server" },
                            new string[] { "CANNONLAKE", "/Qxcannonlake" },
                            new string[] { "GOLDMONT", "/Qxgoldmont" },
                            new string[] { "GOLDMONTPLUS", "/Qxgoldmont-plus" },
                            new string[] { "TREMONT", "/Qxtremont" },
                            new string[] { "CASCADELAKE", "/Qxcascadelake" },
                            new string[] { "KABYLAKE", "/Qxkabylake" },
                            new string[] { "COFFEELAKE", "/Qxcoffeelake" },
                            new string[] { "AMBERLAKE", "/Qxamberlake" },
                            new string[] { "WHISKEYLAKE", "/Qxwhiskeylake" },
                            new string[] { "ROCKETLAKE", "/Qxrocketlake" },
                            new string[] { "ALDERLAKE", "/Qxalderlake" },
                            new string[] { "SAPPHIRERAPIDS", "/Qxsapphirerapids" },
                            new string[] { "TIGERLAKE", "/Qxtigerlake" },
                            new string[] { "COOPERLAKE", "/Qxcooperlake" },
                            new string[] { "BROADWELL", "/Qxbroadwell" },
                            new string[] { "SKYLAKE", "/Qxskylake" },
                            new string[] { "SIERRAFOREST", "/Qxsierraforest" },
                            new string[] { "GRANDRIDGE", "/Qxgrandridge" },
                            new string[] { "GRANITERAPIDS", "/Qxgraniterapids" },
                            new string[] { "EMERALDRAPIDS", "/Qxemeraldrapids" },
                            new string[] { "GRANITERAPIDS-D", "/Qxgraniterapids-d" },
                            new string[] { "ARROWLAKE", "/Qxarrowlake" },
                            new string[] { "ARROWLAKE-S", "/Qxarrowlake-s" },
                            new string[] { "LUNARLAKE", "/Qxlunarlake" },
                            new string[] { "PANTHERLAKE", "/Qxpantherlake" },
                            new string[] { "CLEARWATERFOREST", "/Qxclearwaterforest" },
                            new string[] { "DIAMONDRAPIDS", "/Qxdiamondrapids" }
                        };
                }

                // The map chosen above decides which keys ReadSwitchMap can resolve. A value
                // present in only one version's map, such as AVX512 or LUNARLAKE, therefore
                // resolves only for the matching Compiler.
                property.SwitchValue = ReadSwitchMap("UseProcessorExtensions",map, value);
                property.Name = "UseProcessorExtensions";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("UseProcessorExtensions", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// No emits nothing; every other key gives a /tune: switch with a lower-case name, for
        /// example IcelakeServer gives /tune:icelake-server and GoldmontPlus gives
        /// /tune:goldmont-plus. The map does not vary with Compiler, and the setter is not
        /// deferred.
        /// </summary>
        public virtual string Mtune
        {
            get
            {
                if (IsPropertySet("Mtune") == true)
                {
                    return ActiveToolSwitches["Mtune"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("Mtune");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Intel Processor Microarchitecture-Specific Optimization";
                property.Description =
                    "Optimizes application for specific Intel processors’ microarchitecture.";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[]{"No",""},
                        new string[] { "Sandybridge", "/tune:sandybridge" },
                        new string[] { "Ivybridge", "/tune:ivybridge" },
                        new string[] { "Silvermont", "/tune:silvermont" },
                        new string[] { "Haswell", "/tune:haswell" },
                        new string[] { "Broadwell", "/tune:broadwell" },
                        new string[] { "Skylake", "/tune:skylake" },
                        new string[] { "Icelake", "/tune:icelake-client" },
                        new string[] { "IcelakeServer", "/tune:icelake-server" },
                        new string[] { "Cannonlake", "/tune:cannonlake" },
                        new string[] { "Goldmont", "/tune:goldmont" },
                        new string[] { "GoldmontPlus", "/tune:goldmont-plus" },
                        new string[] { "Tremont", "/tune:tremont" },
                        new string[] { "Cascadelake", "/tune:cascadelake" },
                        new string[] { "Kabylake", "/tune:kabylake" },
                        new string[] { "Coffeelake", "/tune:coffeelake" },
                        new string[] { "Amberlake", "/tune:amberlake" },
                        new string[] { "Whiskeylake", "/tune:whiskeylake" }
                    };
                property.SwitchValue = ReadSwitchMap("Mtune", map, value);
                property.Name = "Mtune";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("Mtune", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Deferred like UseProcessorExtensions, so a value set before Compiler is still rebuilt at
        /// PostProcessSwitchList. GenerateParallelCode gives /Qiopenmp, GenerateSequentialCode
        /// gives /Qopenmp-stubs and None gives nothing.
        /// </summary>
        public virtual string OpenMP
        {
            get
            {
                if (IsPropertySet("OpenMP") == true)
                {
                    return ActiveToolSwitches["OpenMP"].Value;
                }
                return null;
            }
            set
            {
                if (!taskParamValues.ContainsKey("OpenMP"))
                {
                    taskParamValues["OpenMP"] = value;
                    return;
                }
                ActiveToolSwitches.Remove("OpenMP");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "OpenMP Support";
                property.Description =
                    "Enable OpenMP language extensions.     (/Qipenmp, /Qopenmp-stubs)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] {"None", ""},
                        new string[] {"GenerateParallelCode", "/Qiopenmp"},
                        new string[] {"GenerateSequentialCode", "/Qopenmp-stubs"},
                    };
                property.SwitchValue = ReadSwitchMap("OpenMP", map, value);
                property.Name = "OpenMP";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("OpenMP", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Picks one /Qopenmp-targets value. GenerateSPIR64Fat gives spir64, GenerateSPIR64CPU
        /// gives spir64_x86_64, GenerateSPIR64GPU gives spir64_gen, and None emits nothing.
        /// </summary>
        public virtual string OpenMPOffloading
        {
            get
            {
                if (IsPropertySet("OpenMPOffloading") == true)
                {
                    return ActiveToolSwitches["OpenMPOffloading"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("OpenMPOffloading");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Enable OpenMP offloading";
                property.Description =
                    "Enable OpenMP offloading support for Intel(R) GPUs.     (/Qopenmp-targets:spir64)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] {"None", ""},
                        new string[] {"GenerateSPIR64Fat", "/Qopenmp-targets:spir64"},
                        new string[] {"GenerateSPIR64CPU", "/Qopenmp-targets:spir64_x86_64"},
                        new string[] {"GenerateSPIR64GPU", "/Qopenmp-targets:spir64_gen"}
                    };
                property.SwitchValue = ReadSwitchMap("OpenMPOffloading", map, value);
                property.Name = "OpenMPOffloading";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("OpenMPOffloading", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Deferred so that Compiler is known when the switch prefix is chosen. The value is free
        /// text with no map, and GenerateCommandsAccordingToType formats this switch itself instead
        /// of using the base formatting: values starting with spir64 are joined with '=', others
        /// follow after a space.
        /// </summary>
        public virtual string SpecifyFrontendTargetOptionsForOpenMP
        {
            get
            {
                if (IsPropertySet("SpecifyFrontendTargetOptionsForOpenMP") == true)
                {
                    return ActiveToolSwitches["SpecifyFrontendTargetOptionsForOpenMP"].Value;
                }
                return null;
            }
            set
            {
                if (!taskParamValues.ContainsKey("SpecifyFrontendTargetOptionsForOpenMP"))
                {
                    taskParamValues["SpecifyFrontendTargetOptionsForOpenMP"] = value;
                    return;
                }
                ActiveToolSwitches.Remove("SpecifyFrontendTargetOptionsForOpenMP");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.ArgumentRelationList = new ArrayList();
                // COMPPRO2022 and COMPPRO2023 take the dash-prefixed -Xopenmp-target-frontend;
                // every other Compiler value, null included, takes the slash form.
                if (string.Equals(this.Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase) || string.Equals(this.Compiler, "COMPPRO2023", StringComparison.OrdinalIgnoreCase))
                    property.SwitchValue = @"-Xopenmp-target-frontend";
                else
                    property.SwitchValue = @"/Xopenmp-target-frontend";
                property.Name = "SpecifyFrontendTargetOptionsForOpenMP";
                property.Value = value;
                ActiveToolSwitches.Add("SpecifyFrontendTargetOptionsForOpenMP", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Default emits nothing and 4GB emits /Qopenmp-target-buffers:4GB. The map does not vary
        /// with Compiler, so the setter stores the switch immediately.
        /// </summary>
        public virtual string SpecifyBuffersSizeForOpenMP
        {
            get
            {
                if (IsPropertySet("SpecifyBuffersSizeForOpenMP") == true)
                {
                    return ActiveToolSwitches["SpecifyBuffersSizeForOpenMP"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("SpecifyBuffersSizeForOpenMP");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = ReadSwitchMap("SpecifyBuffersSizeForOpenMP", new string[][]
                {
                    new string[] { "Default", "" },
                    new string[] { "4GB", @"/Qopenmp-target-buffers:4GB" },
                }, value);
                property.Name = "SpecifyBuffersSizeForOpenMP";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("SpecifyBuffersSizeForOpenMP", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Deferred because the map depends on Compiler. The four argument relations attach
        /// IclProfileDirectory to each enabled phase, whose switch texts all end in '='. Disabled
        /// emits nothing and gets no directory.
        /// </summary>
        public virtual string ProfileGuidedOptimization
        {
            get
            {
                if (IsPropertySet("ProfileGuidedOptimization") == true)
                {
                    return ActiveToolSwitches["ProfileGuidedOptimization"].Value;
                }
                return null;
            }
            set
            {
                if (!taskParamValues.ContainsKey("ProfileGuidedOptimization"))
                {
                    taskParamValues["ProfileGuidedOptimization"] = value;
                    return;
                }
                ActiveToolSwitches.Remove("ProfileGuidedOptimization");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Profile-Guided Build Options";
                property.Description = "Selects the Profile-Guided Optimization build phase.     (/fprofile-[instr-]generate, /fprofile-[instr-]use)";
                property.ArgumentRelationList = new ArrayList();
                property.ArgumentRelationList.Add(new ArgumentRelation("IclProfileDirectory", "PGOInstrument", false, ""));
                property.ArgumentRelationList.Add(new ArgumentRelation("IclProfileDirectory", "PGOOptimize", false, ""));
                property.ArgumentRelationList.Add(new ArgumentRelation("IclProfileDirectory", "PGOInstrumentLLVM", false, ""));
                property.ArgumentRelationList.Add(new ArgumentRelation("IclProfileDirectory", "PGOOptimizeLLVM", false, ""));

                string[][] map;
                // The two maps differ only in PGOOptimizeLLVM. COMPPRO2022 and COMPPRO2023 get
                // -fprofile-use=, and later versions get /fprofile-use=. PGOInstrument,
                // PGOOptimize and PGOInstrumentLLVM map the same way for every Compiler.
                if (string.Equals(this.Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase) || string.Equals(this.Compiler, "COMPPRO2023", StringComparison.OrdinalIgnoreCase))
                {
                    map = new string[][]
                {
                    new string[] { "Disabled", "" },
                    new string[] { "PGOInstrument", "/fprofile-instr-generate=" },
                    new string[] { "PGOOptimize", "/fprofile-instr-use=" },
                    new string[] { "PGOInstrumentLLVM", "/fprofile-generate=" },
                    new string[] { "PGOOptimizeLLVM", "-fprofile-use=" },
                };
                }
                else
                {
                    map = new string[][]
                {
                    new string[] { "Disabled", "" },
                    new string[] { "PGOInstrument", "/fprofile-instr-generate=" },
                    new string[] { "PGOOptimize", "/fprofile-instr-use=" },
                    new string[] { "PGOInstrumentLLVM", "/fprofile-generate=" },
                    new string[] { "PGOOptimizeLLVM", "/fprofile-use=" },
                };
                }

                property.SwitchValue = ReadSwitchMap("ProfileGuidedOptimization", map, value);
                property.Name = "ProfileGuidedOptimization";
                property.Value = value;
                property.MultipleValues = true;

                ActiveToolSwitches.Add("ProfileGuidedOptimization", property);
            }
        }
        /// <summary>
        /// Every map entry emits some form of /fprofile-sample-generate, including Default, which
        /// has no suffix. The other keys only change the text after '=', so MedFidelity gives
        /// /fprofile-sample-generate=med-fidelity. The map has no empty entry, so none of the
        /// mapped values leaves this switch out.
        /// </summary>
        public virtual string HWPGOProfile
        {
            get
            {
                if (IsPropertySet("HWPGOProfile") == true)
                {
                    return ActiveToolSwitches["HWPGOProfile"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("HWPGOProfile");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                string[][] map =
                    {
                        new string[] { "Default", "/fprofile-sample-generate" },
                        new string[] {"KeepAllOpt", "/fprofile-sample-generate=keep-all-opt" },
                        new string[] { "MedFidelity", "/fprofile-sample-generate=med-fidelity"},
                        new string[] { "MaxFidelity", "/fprofile-sample-generate=max-fidelity" }
                    };
                property.SwitchValue = ReadSwitchMap("HWPGOProfile", map, value);
                property.Name = "HWPGOProfile";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("HWPGOProfile", property);
            }
        }
        /// <summary>
        /// No map. The assigned string itself becomes the switch text, so whatever the project
        /// passes is emitted verbatim as the option, and an empty string gives empty switch text.
        /// </summary>
        public virtual string HWPGOOptimize
        {
            get
            {
                if (IsPropertySet("HWPGOOptimize") == true)
                {
                    return ActiveToolSwitches["HWPGOOptimize"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("HWPGOOptimize");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.Name = "HWPGOOptimize";
                property.SwitchValue = value;
                property.MultipleValues = true;
                property.Value = value;
                ActiveToolSwitches.Add("HWPGOOptimize", property);
            }
        }

        /// <summary>
        /// True emits /fprofile-ml-use. The deprecation note is appended to the description text
        /// only and does not change what the switch emits.
        /// </summary>
        public virtual bool PGOUsePreTrainedModel
        {
            get { return IsPropertySet("PGOUsePreTrainedModel") && ActiveToolSwitches["PGOUsePreTrainedModel"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("PGOUsePreTrainedModel");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "PGOUsePreTrainedModel";
                property.Description =
                    "Enables use of a pre-trained machine learning model to predict branch execution probabilities driving profile guided optimizations.     (/fprofile-ml-use)" 
                    + @"  Note: This option has been deprecated, and will be removed in a future release. Please refer to release notes for details.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/fprofile-ml-use";
                property.Name = "PGOUsePreTrainedModel";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("PGOUsePreTrainedModel", property);
                AddActiveSwitchToolValue(property);
            }
        }

        /// <summary>
        /// Every map entry yields a /Qstd= switch, for example Cpp20Support gives /Qstd=c++2a and
        /// C18Support gives /Qstd=c18. The map has no empty entry, so there is no mapped value for
        /// which this switch is left out.
        /// </summary>
        public virtual string CCppSupport
        {
            get
            {
                if (IsPropertySet("CCppSupport") == true)
                {
                    return ActiveToolSwitches["CCppSupport"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("CCppSupport");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "C/C++ Language Support";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =null;
                property.Description = "Enables C/C++ language support with possibly additional Intel features not yet implemented in the Microsoft reference compiler "
                + "(/Qstd=c++11, /Qstd=c++14, /Qstd=c++17, /Qstd=c++2a, /Qstd=c99, /Qstd=c11, /Qstd=c18)";
                map = new string[][]
                    {
                        new string[] { "Cpp11Support", "/Qstd=c++11" },
                        new string[] { "Cpp14Support", "/Qstd=c++14" },
                        new string[] { "Cpp17Support", "/Qstd=c++17" },
                        new string[] { "Cpp20Support", "/Qstd=c++2a" },
                        new string[] { "C99Support", "/Qstd=c99" },
                        new string[] { "C11Support", "/Qstd=c11" },
                        new string[] { "C18Support", "/Qstd=c18" },
                    };


                property.SwitchValue = ReadSwitchMap
                    (
                        "CCppSupport",
                        map,
                        value
                    );
                property.Name = "CCppSupport";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("CCppSupport", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Two naming schemes share the same switches. Minimum and Level1 both give /Qopt-report:1,
        /// Medium and Level2 give /Qopt-report:2, and Maximum and Level3 give /Qopt-report:3.
        /// Disable gives nothing. The Description is set to an empty string.
        /// </summary>
        public virtual string OptimizationDiagnosticLevel
        {
            get
            {
                if (IsPropertySet("OptimizationDiagnosticLevel") == true)
                {
                    return ActiveToolSwitches["OptimizationDiagnosticLevel"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("OptimizationDiagnosticLevel");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Optimization Diagnostic Level";
                property.Description = "";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Disable", "" },
                        new string[] { "Minimum", "/Qopt-report:1"},
                        new string[] { "Medium", "/Qopt-report:2" },
                        new string[] { "Maximum", "/Qopt-report:3"},
                        new string[] { "Level1", "/Qopt-report:1"},
                        new string[] { "Level2", "/Qopt-report:2" },
                        new string[] { "Level3", "/Qopt-report:3"},
                    };
                property.SwitchValue = ReadSwitchMap("OptimizationDiagnosticLevel", map, value);
                property.Name = "OptimizationDiagnosticLevel";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("OptimizationDiagnosticLevel", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /Qopt-report-file, and the argument relation for "true" attaches
        /// OptimizationDiagnosticsFile. That file switch names this property as its parent and uses
        /// ':' as separator, matching the /Qopt-report-file:&lt;name&gt; form quoted in its
        /// description.
        /// </summary>
        public virtual bool EmitOptimizationDiagnosticsToFile
        {
            get { return IsPropertySet("EmitOptimizationDiagnosticsToFile") && ActiveToolSwitches["EmitOptimizationDiagnosticsToFile"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("EmitOptimizationDiagnosticsToFile");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Emit Optimization Diagnostics to File";
                property.Description =
                    "Tells the compiler to send optimization diagnostics to the file specified in the Optimization Diagnostics File property.     (/Qopt-report-file)";
                property.ArgumentRelationList = new ArrayList();
                property.ArgumentRelationList.Add(new ArgumentRelation("OptimizationDiagnosticsFile", "true", false, ""));
                property.SwitchValue = @"/Qopt-report-file";
                property.Name = "EmitOptimizationDiagnosticsToFile";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("EmitOptimizationDiagnosticsToFile", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// File switch with no switch text of its own. It depends on
        /// EmitOptimizationDiagnosticsToFile, named as its parent, to provide the /Qopt-report-file
        /// text that its ':' separator and file name follow.
        /// </summary>
        public virtual string OptimizationDiagnosticsFile
        {
            get
            {
                if (IsPropertySet("OptimizationDiagnosticsFile") == true)
                {
                    return ActiveToolSwitches["OptimizationDiagnosticsFile"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("OptimizationDiagnosticsFile");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.File);
                property.Separator = ":";
                property.DisplayName = "Diagnostics File";
                property.Description = "Specifies the name of the optimization report file.     (/Qopt-report-file:<name>)";
                property.Parents.AddLast("EmitOptimizationDiagnosticsToFile");
                property.ArgumentRelationList = new ArrayList();
                property.Name = "OptimizationDiagnosticsFile";
                property.Value = value;
                ActiveToolSwitches.Add("OptimizationDiagnosticsFile", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Deferred boolean. On the first call the bool is boxed into taskParamValues, and
        /// ReEvaluateParams later passes it back through reflection, where SetValue unboxes it.
        /// Only then is the switch built. True emits /Wcheck-unicode-security.
        /// </summary>
        public virtual bool CheckUnicodeSecurity
        {
            get { return IsPropertySet("CheckUnicodeSecurity") && ActiveToolSwitches["CheckUnicodeSecurity"].BooleanValue; }
            set
            {
                if (!taskParamValues.ContainsKey("CheckUnicodeSecurity"))
                {
                    taskParamValues["CheckUnicodeSecurity"] = value;
                    return;
                }
                ActiveToolSwitches.Remove("CheckUnicodeSecurity");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Check Unicode Security";
                property.Description =
                    "Enable detection and warn about Unicode constructs that can be exploited by using bi-directional formatting codes, zero-width characters in strings and use of zero-width characters and homoglyphs in identifiers.     (/Wcheck-unicode-security)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Wcheck-unicode-security";
                property.Name = "CheckUnicodeSecurity";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("CheckUnicodeSecurity", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Takes a list of options joined by the &lt;?&gt; marker. Each piece equal to /W0,
        /// ignoring case, replaces any WarningLevel switch with one valued TurnOffAllWarnings whose
        /// switch text is the piece as written. For example, "/Qx&lt;?&gt;/w0" yields the pieces
        /// /Qx and /w0 and a WarningLevel switch emitting /w0. Other pieces create no switch here.
        /// </summary>
        public virtual string IclGAPFileOptions
        {
            get
            {
                if (IsPropertySet("IclGAPFileOptions") == true)
                {
                    return ActiveToolSwitches["IclGAPFileOptions"].Value;
                }
                return null;
            }
            set
            {
                String[] delimiter = new String[1] { @"<?>" };

                // RemoveEmptyEntries drops the blanks left by adjacent, leading or trailing
                // markers, so "<?>a<?><?>b<?>" splits into just a and b.
                String[] pieces = value.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                string gapFilePath = string.Empty;
                bool foundGapFlag = false;

                // The scan runs on both the first, deferred call and the replay from
                // ReEvaluateParams. A WarningLevel assigned between the two is therefore
                // overridden again when a /W0 piece is present.
                foreach (string s in pieces)
                {
                    if (s.Equals("/W0", StringComparison.OrdinalIgnoreCase))
                    {
                        ActiveToolSwitches.Remove("WarningLevel");
                        ToolSwitch gapFilePropertyWarning = new ToolSwitch(ToolSwitchType.String);

                        gapFilePropertyWarning.ArgumentRelationList = new ArrayList();

                        gapFilePropertyWarning.SwitchValue = s;
                        gapFilePropertyWarning.Name = "WarningLevel";
                        gapFilePropertyWarning.Value = "TurnOffAllWarnings";
                        gapFilePropertyWarning.MultipleValues = true;

                        ActiveToolSwitches.Add("WarningLevel", gapFilePropertyWarning);
                        AddActiveSwitchToolValue(gapFilePropertyWarning);
                    }
                }
                if (!taskParamValues.ContainsKey("IclGAPFileOptions"))
                {
                    taskParamValues["IclGAPFileOptions"] = value;
                    return;
                }
                if ( (PrecompiledHeader != "Create" && !string.IsNullOrWhiteSpace(gapFilePath)) ||
                     (PrecompiledHeader == "Create" && !foundGapFlag && !string.IsNullOrWhiteSpace(gapFilePath)) )
                {
                    ITaskItem[] gapFilePropertyNewSource = new ITaskItem[1];
                    ITaskItem gapFilePropertySource = null;

                    foreach (ITaskItem it in Sources)
                    {
                        if (String.Compare(Path.GetFullPath(it.ToString()), Path.GetFullPath(gapFilePath), StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            gapFilePropertySource = it;
                            break;
                        }
                    }

                    if (gapFilePropertySource != null)
                    {
                        gapFilePropertyNewSource.SetValue(new TaskItem(gapFilePropertySource), 0);
                    }

                    Sources = gapFilePropertyNewSource;
                }
            }
        }
        /// <summary>
        /// True emits /fsanitize=address. Like the other plain booleans, false emits nothing
        /// because no reverse switch is set.
        /// </summary>
        public virtual bool EnableAddressSanitizer
        {
            get { return IsPropertySet("EnableAddressSanitizer") && ActiveToolSwitches["EnableAddressSanitizer"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("EnableAddressSanitizer");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Address Sanitizer";
                property.Description =
                    "AddressSanitizer (ASan) is a runtime memory error detector for C/C++ programs. (/fsanitize=address)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/fsanitize=address";
                property.Name = "EnableAddressSanitizer";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("EnableAddressSanitizer", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits the switch with a dash prefix, -fsanitize=undefined. There is no reverse
        /// switch, so false adds nothing.
        /// </summary>
        public virtual bool EnableUndefinedBehaviorSanitizer
        {
            get { return IsPropertySet("EnableUndefinedBehaviorSanitizer") && ActiveToolSwitches["EnableUndefinedBehaviorSanitizer"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("EnableUndefinedBehaviorSanitizer");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Undefined Behavior Sanitizer";
                property.Description =
                    "Undefined Behavior Sanitizer (UBSan) is a runtime checker that detects various kinds of undefined behavior in C/C++ programs. (/fsanitize=undefined)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"-fsanitize=undefined";
                property.Name = "EnableUndefinedBehaviorSanitizer";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("EnableUndefinedBehaviorSanitizer", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// StringArray switch. The /I prefix is applied to each entry, one directory per entry of
        /// the array. The getter returns the stored array, or null when the property was never
        /// assigned.
        /// </summary>
        public virtual string[] AdditionalIncludeDirectories
        {
            get
            {
                if (IsPropertySet("AdditionalIncludeDirectories") == true)
                {
                    return ActiveToolSwitches["AdditionalIncludeDirectories"].StringList;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("AdditionalIncludeDirectories");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.StringArray);
                property.DisplayName = "Additional Include Directories";
                property.Description =
                    "Specifies one or more directories to add to the include path; separate with semi-colons if more than one.     (/I[path])";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/I";
                property.Name = "AdditionalIncludeDirectories";
                property.StringList = value;
                ActiveToolSwitches.Add("AdditionalIncludeDirectories", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// File switch: /Fa followed by the path, which may name a file or a directory. The
        /// Overrides entry is added to the same ToolSwitch object after it has been registered.
        /// </summary>
        public virtual string AssemblerListingLocation
        {
            get
            {
                if (IsPropertySet("AssemblerListingLocation") == true)
                {
                    return ActiveToolSwitches["AssemblerListingLocation"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("AssemblerListingLocation");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.File);
                property.DisplayName = "ASM List Location";
                property.Description =
                    "Specifies relative path and/or name for ASM listing file; can be file or directory name.     (/Fa[name])";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Fa";
                property.Name = "AssemblerListingLocation";
                property.Value = value;
                ActiveToolSwitches.Add("AssemblerListingLocation", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("Fa", "bA"));
            }
        }
        /// <summary>
        /// NoListing emits nothing. The other keys pick /FA, /FAc, /FAs or /FAcs; for example All
        /// gives /FAcs and AssemblyAndSourceCode gives /FAs.
        /// </summary>
        public virtual string AssemblerOutput
        {
            get
            {
                if (IsPropertySet("AssemblerOutput") == true)
                {
                    return ActiveToolSwitches["AssemblerOutput"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("AssemblerOutput");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Assembler Output";
                property.Description =
                    "Specifies the contents of assembly language output file.     (/FA, /FAc, /FAs, /FAcs)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "NoListing", "" },
                        new string[] { "AssemblyCode", "/FA" },
                        new string[] { "AssemblyAndMachineCode", "/FAc" },
                        new string[] { "AssemblyAndSourceCode", "/FAs" },
                        new string[] { "All", "/FAcs" }
                    };
                property.SwitchValue = ReadSwitchMap("AssemblerOutput", map, value);
                property.Name = "AssemblerOutput";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("AssemblerOutput", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Both map entries emit a switch: the string "false" gives /GS- and "true" gives /GS.
        /// Assigning either value therefore always adds one of the two forms to the command line.
        /// </summary>
        public virtual string BufferSecurityCheck
        {
            get
            {
                if (IsPropertySet("BufferSecurityCheck") == true)
                {
                    return ActiveToolSwitches["BufferSecurityCheck"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("BufferSecurityCheck");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Buffer Security Check";
                property.Description =
                    "The Security Check helps detect stack-buffer over-runs, a common attempted attack upon a program's security.    (/GS-, /GS)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "false", "/GS-" },
                        new string[] { "true", "/GS" }
                    };
                property.SwitchValue = ReadSwitchMap("BufferSecurityCheck", map, value);
                property.Name = "BufferSecurityCheck";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("BufferSecurityCheck", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Boolean switch with no switch text. It records the flag in ActiveToolSwitches at the
        /// last position of the switch order, without an option string of its own.
        /// </summary>
        public virtual bool BuildingInIde
        {
            get { return IsPropertySet("BuildingInIde") && ActiveToolSwitches["BuildingInIde"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("BuildingInIde");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.ArgumentRelationList = new ArrayList();
                property.Name = "BuildingInIde";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("BuildingInIde", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Every key emits a switch, with no empty entry: Cdecl gives /Gd, FastCall /Gr, StdCall
        /// /Gz and VectorCall /Gv.
        /// </summary>
        public virtual string CallingConvention
        {
            get
            {
                if (IsPropertySet("CallingConvention") == true)
                {
                    return ActiveToolSwitches["CallingConvention"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("CallingConvention");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Calling Convention";
                property.Description =
                    "Select the default calling convention for your application (can be overridden by function).     (/Gd, /Gr, /Gz, /Gv)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Cdecl", "/Gd" },
                        new string[] { "FastCall", "/Gr" },
                        new string[] { "StdCall", "/Gz" },
                        new string[] { "VectorCall", "/Gv" }
                    };
                property.SwitchValue = ReadSwitchMap("CallingConvention", map, value);
                property.Name = "CallingConvention";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("CallingConvention", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Guard gives /guard:cf; the string "false" gives an empty switch, so only Guard changes
        /// the command line.
        /// </summary>
        public virtual string ControlFlowGuard
        {
            get
            {
                if (IsPropertySet("ControlFlowGuard") == true)
                {
                    return ActiveToolSwitches["ControlFlowGuard"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("ControlFlowGuard");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Control Flow Guard";
                property.Description =
                    "Guard security check helps detect attempts to dispatch to illegal block of code. (/guard:cf)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Guard", "/guard:cf" },
                        new string[] { "false", "" }
                    };
                property.SwitchValue = ReadSwitchMap("ControlFlowGuard", map, value);
                property.Name = "ControlFlowGuard";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("ControlFlowGuard", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Both a switch and a reverse switch are set. False is therefore expressed as
        /// /guard:ehcont- instead of being left out, and true as /guard:ehcont.
        /// </summary>
        public virtual bool GuardEHContMetadata
        {
            get { return IsPropertySet("GuardEHContMetadata") && ActiveToolSwitches["GuardEHContMetadata"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("GuardEHContMetadata");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable EH Continuation Metadata";
                property.Description =
                    "Generates a sorted list of all the valid exception handling continuation targets for a binary, used during runtime for RIP validation. Currently available for x64 builds."
                    + "  (/guard:ehcont)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/guard:ehcont";
                property.ReverseSwitchValue = @"/guard:ehcont-";
                property.Name = "GuardEHContMetadata";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("GuardEHContMetadata", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Besides /TC or /TP, PostProcessSwitchList uses this value to drop the other language's
        /// standard switch. CompileAsC removes LanguageStandard, CompileAsCpp removes
        /// LanguageStandard_C, and Default or null keeps both.
        /// </summary>
        public virtual string CompileAs
        {
            get
            {
                if (IsPropertySet("CompileAs") == true)
                {
                    return ActiveToolSwitches["CompileAs"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("CompileAs");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Compile As";
                property.Description =
                    "Select compile language option for .c and .cpp files.     (/TC, /TP)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Default", "" },
                        new string[] { "CompileAsC", "/TC" },
                        new string[] { "CompileAsCpp", "/TP" }
                    };
                property.SwitchValue = ReadSwitchMap("CompileAs", map, value);
                property.Name = "CompileAs";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("CompileAs", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// ProgramDatabase gives /Zi and EditAndContinue /ZI. PdbIsRequired treats exactly those
        /// two as needing a program database; None emits nothing.
        /// </summary>
        public virtual string DebugInformationFormat
        {
            get
            {
                if (IsPropertySet("DebugInformationFormat") == true)
                {
                    return ActiveToolSwitches["DebugInformationFormat"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("DebugInformationFormat");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Debug Information Format";
                property.Description =
                    "Specifies the type of debugging information generated by the compiler.  You must also change linker settings appropriately to match.    (/Z7, Zd, /Zi, /ZI)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "None", "" },
                        new string[] { "OldStyle", "/Z7" },
                        new string[] { "ProgramDatabase", "/Zi" },
                        new string[] { "EditAndContinue", "/ZI" }
                    };
                property.MultipleValues = true;
                property.SwitchValue = ReadSwitchMap("DebugInformationFormat", map, value);
                property.Name = "DebugInformationFormat";
                property.Value = value;
                ActiveToolSwitches.Add("DebugInformationFormat", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Deferred so that Platform is known when the map is chosen. The replay in
        /// ReEvaluateParams reads Platform at PostProcessSwitchList time, so the MSBuild assignment
        /// order between the two parameters does not matter.
        /// </summary>
        public virtual string EnableEnhancedInstructionSet
        {
            get
            {
                if (IsPropertySet("EnableEnhancedInstructionSet") == true)
                {
                    return ActiveToolSwitches["EnableEnhancedInstructionSet"].Value;
                }
                return null;
            }
            set
            {
                if (!taskParamValues.ContainsKey("EnableEnhancedInstructionSet"))
                {
                    taskParamValues["EnableEnhancedInstructionSet"] = value;
                    return;
                }
                ActiveToolSwitches.Remove("EnableEnhancedInstructionSet");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Enable Enhanced Instruction Set";
                property.ArgumentRelationList = new ArrayList();
                property.Description =
                    "Enable or disable use of enhanced instruction sets, e.g., the SSE2 and SSE3 enhancements to the IA-32 architecture.   (/arch:SSE, /arch:SSE2, /arch:SSE3 [Intel C++], /arch:AVX, /arch:CORE-AVX2, /arch:AVX512, /arch:IA32)";
                property.MultipleValues = true;

                string[][] map;
                // The x64 and non-x64 maps are identical except for NoExtensions, which is empty
                // on x64 and /arch:IA32 elsewhere. With Platform "Win32", NoExtensions emits
                // /arch:IA32 and AdvancedVectorExtensions2 emits /arch:CORE-AVX2, the latter the
                // same as on x64. AVX and AdvancedVectorExtensions both give /arch:AVX; NotSet
                // gives nothing.
                if (String.Equals(this.Platform, "x64", StringComparison.OrdinalIgnoreCase))
                {
                    map =
                        new string[][]
                        {
                            new string[] { "DIAMONDRAPIDS", "/arch:DIAMONDRAPIDS" },
                            new string[] { "SIERRAFOREST", "/arch:SIERRAFOREST" },
                            new string[] { "GRANDRIDGE", "/arch:GRANDRIDGE" },
                            new string[] { "GRANITERAPIDS", "/arch:GRANITERAPIDS" },
                            new string[] { "EMERALDRAPIDS", "/arch:EMERALDRAPIDS" },
                            new string[] { "GRANITERAPIDS-D", "/arch:GRANITERAPIDS-D" },
                            new string[] { "ARROWLAKE", "/arch:ARROWLAKE" },
                            new string[] { "ARROWLAKE-S", "/arch:ARROWLAKE-S" },
                            new string[] { "LUNARLAKE", "/arch:LUNARLAKE" },
                            new string[] { "PANTHERLAKE", "/arch:PANTHERLAKE" },
                            new string[] { "CLEARWATERFOREST", "/arch:CLEARWATERFOREST" },

                            new string[] { "StreamingSIMDExtensions", "/arch:SSE" },
                            new string[] { "StreamingSIMDExtensions2", "/arch:SSE2" },
                            new string[] { "StreamingSIMDExtensions3", "/arch:SSE3" },
                            new string[] { "AdvancedVectorExtensions", "/arch:AVX" },
                            new string[] { "AdvancedVectorExtensions2", "/arch:CORE-AVX2" },
                            new string[] { "AdvancedVectorExtensions512", "/arch:AVX512" },
                            new string[] { "AVX", "/arch:AVX" },
                            new string[] { "NoExtensions", "" },
                            new string[] { "NotSet", "" }
                        };
                }
                else
                {
                    map =
                        new string[][]
                        {
                            new string[] { "DIAMONDRAPIDS", "/arch:DIAMONDRAPIDS" },
                            new string[] { "SIERRAFOREST", "/arch:SIERRAFOREST" },
                            new string[] { "GRANDRIDGE", "/arch:GRANDRIDGE" },
                            new string[] { "GRANITERAPIDS", "/arch:GRANITERAPIDS" },
                            new string[] { "EMERALDRAPIDS", "/arch:EMERALDRAPIDS" },
                            new string[] { "GRANITERAPIDS-D", "/arch:GRANITERAPIDS-D" },
                            new string[] { "ARROWLAKE", "/arch:ARROWLAKE" },
                            new string[] { "ARROWLAKE-S", "/arch:ARROWLAKE-S" },
                            new string[] { "LUNARLAKE", "/arch:LUNARLAKE" },
                            new string[] { "PANTHERLAKE", "/arch:PANTHERLAKE" },
                            new string[] { "CLEARWATERFOREST", "/arch:CLEARWATERFOREST" },

                            new string[] { "StreamingSIMDExtensions", "/arch:SSE" },
                            new string[] { "StreamingSIMDExtensions2", "/arch:SSE2" },
                            new string[] { "StreamingSIMDExtensions3", "/arch:SSE3" },
                            new string[] { "AdvancedVectorExtensions", "/arch:AVX" },
                            new string[] { "AdvancedVectorExtensions2", "/arch:CORE-AVX2" },
                            new string[] { "AdvancedVectorExtensions512", "/arch:AVX512" },
                            new string[] { "AVX", "/arch:AVX" },
                            new string[] { "NoExtensions", "/arch:IA32" },
                            new string[] { "NotSet", "" }
                        };
                }

                property.SwitchValue = ReadSwitchMap
                    (
                        "EnableEnhancedInstructionSet",
                        map,
                        value
                    );
                property.Name = "EnableEnhancedInstructionSet";
                property.Value = value;
                ActiveToolSwitches.Add("EnableEnhancedInstructionSet", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Async gives /EHa, Sync gives /EHsc, SyncCThrow gives /EHs, and the string "false" gives
        /// an empty switch.
        /// </summary>
        public virtual string ExceptionHandling
        {
            get
            {
                if (IsPropertySet("ExceptionHandling") == true)
                {
                    return ActiveToolSwitches["ExceptionHandling"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("ExceptionHandling");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Enable C++ Exceptions";
                property.Description =
                    "Specifies the model of exception handling to be used by the compiler.";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Async", "/EHa" },
                        new string[] { "Sync", "/EHsc" },
                        new string[] { "SyncCThrow", "/EHs" },
                        new string[] { "false", "" }
                    };
                property.SwitchValue = ReadSwitchMap("ExceptionHandling", map, value);
                property.Name = "ExceptionHandling";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("ExceptionHandling", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Size gives /Os, Speed gives /Ot, and Neither gives an empty switch.
        /// </summary>
        public virtual string FavorSizeOrSpeed
        {
            get
            {
                if (IsPropertySet("FavorSizeOrSpeed") == true)
                {
                    return ActiveToolSwitches["FavorSizeOrSpeed"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("FavorSizeOrSpeed");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Favor Size Or Speed";
                property.Description =
                    "Whether to favor code size or code speed; 'Global Optimization' must be turned on.     (/Ot, /Os)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Size", "/Os" },
                        new string[] { "Speed", "/Ot" },
                        new string[] { "Neither", "" }
                    };
                property.SwitchValue = ReadSwitchMap("FavorSizeOrSpeed", map, value);
                property.Name = "FavorSizeOrSpeed";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("FavorSizeOrSpeed", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /fp:except; false emits nothing, since no reverse switch is set.
        /// </summary>
        public virtual bool FloatingPointExceptions
        {
            get { return IsPropertySet("FloatingPointExceptions") && ActiveToolSwitches["FloatingPointExceptions"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("FloatingPointExceptions");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Floating Point Exceptions";
                property.Description =
                    "Reliable floating-point exception model. Exceptions will be raised immediately after they are triggered.     (/fp:except)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/fp:except";
                property.Name = "FloatingPointExceptions";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("FloatingPointExceptions", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// No empty entry: Precise, Strict and Fast each emit their /fp: switch, so assigning any
        /// of them adds one floating-point model option.
        /// </summary>
        public virtual string FloatingPointModel
        {
            get
            {
                if (IsPropertySet("FloatingPointModel") == true)
                {
                    return ActiveToolSwitches["FloatingPointModel"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("FloatingPointModel");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Floating Point Model";
                property.Description = "Sets the floating point model. Intel® C++ Compiler default is /fp:fast.     (/fp:precise, /fp:strict, /fp:fast)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Precise", "/fp:precise" },
                        new string[] { "Strict", "/fp:strict" },
                        new string[] { "Fast", "/fp:fast" }
                    };
                property.SwitchValue = ReadSwitchMap("FloatingPointModel", map, value);
                property.Name = "FloatingPointModel";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("FloatingPointModel", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Switch and reverse switch are both set, so true gives /Zc:forScope and false gives
        /// /Zc:forScope-. The two override pairs name each form against the other.
        /// </summary>
        public virtual bool ForceConformanceInForLoopScope
        {
            get { return IsPropertySet("ForceConformanceInForLoopScope") && ActiveToolSwitches["ForceConformanceInForLoopScope"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("ForceConformanceInForLoopScope");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Force Conformance in For Loop Scope";
                property.Description =
                    "Used to implement standard C++ behavior for the for statement loops with Microsoft extensions (/Za, /Ze (Disable Language Extensions)). /Zc:forScope is on by default.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Zc:forScope";
                property.ReverseSwitchValue = @"/Zc:forScope-";
                property.Name = "ForceConformanceInForLoopScope";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("ForceConformanceInForLoopScope", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("Zc:forScope", "Zc:forScope-"));
                property.Overrides.AddLast(new KeyValuePair<string, string>("Zc:forScope-", "Zc:forScope"));
            }
        }
        /// <summary>
        /// StringArray switch: each entry is a header written with the /FI prefix; the getter
        /// returns null when unset.
        /// </summary>
        public virtual string[] ForcedIncludeFiles
        {
            get
            {
                if (IsPropertySet("ForcedIncludeFiles") == true)
                {
                    return ActiveToolSwitches["ForcedIncludeFiles"].StringList;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("ForcedIncludeFiles");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.StringArray);
                property.DisplayName = "Forced Include File";
                property.Description = "one or more forced include files.     (/FI[name])";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/FI";
                property.Name = "ForcedIncludeFiles";
                property.StringList = value;
                ActiveToolSwitches.Add("ForcedIncludeFiles", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /Gy; false adds nothing, as no reverse switch is set.
        /// </summary>
        public virtual bool FunctionLevelLinking
        {
            get { return IsPropertySet("FunctionLevelLinking") && ActiveToolSwitches["FunctionLevelLinking"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("FunctionLevelLinking");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Function-Level Linking";
                property.Description =
                    "Allows the compiler to package individual functions in the form of packaged functions (COMDATs). Required for edit and continue to work.     (/Gy)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Gy";
                property.Name = "FunctionLevelLinking";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("FunctionLevelLinking", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /X; false adds nothing.
        /// </summary>
        public virtual bool IgnoreStandardIncludePath
        {
            get
            {
                return IsPropertySet("IgnoreStandardIncludePath") && ActiveToolSwitches["IgnoreStandardIncludePath"].BooleanValue;
            }
            set
            {
                ActiveToolSwitches.Remove("IgnoreStandardIncludePath");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Ignore Standard Include Paths";
                property.Description = "Prevents the compiler from searching for include files in directories specified in the INCLUDE environment variables.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/X";
                property.Name = "IgnoreStandardIncludePath";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("IgnoreStandardIncludePath", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Default emits nothing, Disabled gives /Ob0, OnlyExplicitInline /Ob1 and AnySuitable
        /// /Ob2.
        /// </summary>
        public virtual string InlineFunctionExpansion
        {
            get
            {
                if (IsPropertySet("InlineFunctionExpansion") == true)
                {
                    return ActiveToolSwitches["InlineFunctionExpansion"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("InlineFunctionExpansion");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Inline Function Expansion";
                property.Description =
                    "Select the level of inline function expansion for the build.     (/Ob1, /Ob2)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Default", "" },
                        new string[] { "Disabled", "/Ob0" },
                        new string[] { "OnlyExplicitInline", "/Ob1" },
                        new string[] { "AnySuitable", "/Ob2" }
                    };
                property.SwitchValue = ReadSwitchMap("InlineFunctionExpansion", map, value);
                property.Name = "InlineFunctionExpansion";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("InlineFunctionExpansion", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /Oi. Only the forward switch text is set; the Overrides pair names Oi against
        /// Oi-.
        /// </summary>
        public virtual bool IntrinsicFunctions
        {
            get { return IsPropertySet("IntrinsicFunctions") && ActiveToolSwitches["IntrinsicFunctions"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("IntrinsicFunctions");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Intrinsic Functions";
                property.Description =
                    "Enables intrinsic functions.  Using intrinsic functions generates faster, but possibly larger, code.     (/Oi)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Oi";
                property.Name = "IntrinsicFunctions";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("IntrinsicFunctions", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("Oi", "Oi-"));
            }
        }
        /// <summary>
        /// File switch /Fo. The same value is passed as the output pattern to
        /// Helpers.GetOutputFileName by ComputeObjectFiles, ComputePreprocessedOutputFiles and
        /// MovePreprocessedOutput. It therefore decides the /Fo text as well as the ObjectFile and
        /// .i paths the tracking code records, so those paths move with it.
        /// </summary>
        public virtual string ObjectFileName
        {
            get
            {
                if (IsPropertySet("ObjectFileName") == true)
                {
                    return ActiveToolSwitches["ObjectFileName"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("ObjectFileName");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.File);
                property.DisplayName = "Object File Name";
                property.Description =
                    "Specifies a name to override the default object file name; can be file or directory name.     (/Fo[name])";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Fo";
                property.Name = "ObjectFileName";
                property.Value = value;
                ActiveToolSwitches.Add("ObjectFileName", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("Fo", "bo"));
            }
        }
        /// <summary>
        /// True emits /Zl; false adds nothing.
        /// </summary>
        public virtual bool OmitDefaultLibName
        {
            get { return IsPropertySet("OmitDefaultLibName") && ActiveToolSwitches["OmitDefaultLibName"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("OmitDefaultLibName");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Omit Default Library Name";
                property.Description =
                    "Do not include default library names in .obj files.     (/Zl)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Zl";
                property.Name = "OmitDefaultLibName";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("OmitDefaultLibName", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// No empty entry: Disabled gives /Od, MinSpace /O1, MaxSpeed /O2, Full /Ox and
        /// MaxSpeedHighLevel /O3.
        /// </summary>
        public virtual string Optimization
        {
            get
            {
                if (IsPropertySet("Optimization") == true)
                {
                    return ActiveToolSwitches["Optimization"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("Optimization");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Optimization";
                property.Description =
                    "Select option for code optimization; choose Custom to use specific optimization options.     (/Od, /O1, /O2, /Ox, /O3 [Intel C++])";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Disabled", "/Od" },
                        new string[] { "MinSpace", "/O1" },
                        new string[] { "MaxSpeed", "/O2" },
                        new string[] { "Full", "/Ox" },
                        new string[] { "MaxSpeedHighLevel", "/O3" }
                    };
                property.SwitchValue = ReadSwitchMap("Optimization", map, value);
                property.Name = "Optimization";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("Optimization", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Create gives /Yc and Use gives /Yu; for those two values the argument relations attach
        /// PrecompiledHeaderFile. NotUsing emits nothing. ComputeOutOfDateSources tracks a
        /// precompiled header output only when this value is exactly "Create" and
        /// PrecompiledHeaderOutputFile is set.
        /// </summary>
        public virtual string PrecompiledHeader
        {
            get
            {
                if (IsPropertySet("PrecompiledHeader") == true)
                {
                    return ActiveToolSwitches["PrecompiledHeader"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("PrecompiledHeader");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Precompiled Header";
                property.Description =
                    "Create/Use Precompiled Header : Enables creation or use of a precompiled header during the build.     (/Yc, /Yu)";
                property.ArgumentRelationList = new ArrayList();
                property.ArgumentRelationList.Add(new ArgumentRelation("PrecompiledHeaderFile", "Create", false, ""));
                property.ArgumentRelationList.Add(new ArgumentRelation("PrecompiledHeaderFile", "Use", false, ""));
                string[][] map =
                    {
                        new string[] { "Create", "/Yc" },
                        new string[] { "Use", "/Yu" },
                        new string[] { "NotUsing", "" }
                    };
                property.SwitchValue = ReadSwitchMap("PrecompiledHeader", map, value);
                property.Name = "PrecompiledHeader";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("PrecompiledHeader", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// File switch with no switch text, listed under PrecompiledHeader as its parent. Its file
        /// name is tied to the /Yc or /Yu of that parent through the Create and Use relations
        /// there.
        /// </summary>
        public virtual string PrecompiledHeaderFile
        {
            get
            {
                if (IsPropertySet("PrecompiledHeaderFile") == true)
                {
                    return ActiveToolSwitches["PrecompiledHeaderFile"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("PrecompiledHeaderFile");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.File);
                property.DisplayName = "Precompiled Header File";
                property.Description =
                    "Specifies header file name to use when creating or using a precompiled header file. (/Yc[name], /Yu[name])";
                property.Parents.AddLast("PrecompiledHeader");
                property.ArgumentRelationList = new ArrayList();
                property.Name = "PrecompiledHeaderFile";
                property.Value = value;
                ActiveToolSwitches.Add("PrecompiledHeaderFile", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// File switch /Fp followed by the output path. ComputeOutOfDateSources treats the source's
        /// PrecompiledHeaderOutputFile metadata as a tracked output when PrecompiledHeader is
        /// Create.
        /// </summary>
        public virtual string PrecompiledHeaderOutputFile
        {
            get
            {
                if (IsPropertySet("PrecompiledHeaderOutputFile") == true)
                {
                    return ActiveToolSwitches["PrecompiledHeaderOutputFile"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("PrecompiledHeaderOutputFile");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.File);
                property.DisplayName = "Precompiled Header Output File";
                property.Description =
                    "Specifies the path and/or name of the generated precompiled header file. (/Fp[name])";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Fp";
                property.Name = "PrecompiledHeaderOutputFile";
                property.Value = value;
                ActiveToolSwitches.Add("PrecompiledHeaderOutputFile", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("Fp", "Fp-"));
            }
        }
        /// <summary>
        /// True emits /C; false adds nothing.
        /// </summary>
        public virtual bool PreprocessKeepComments
        {
            get { return IsPropertySet("PreprocessKeepComments") && ActiveToolSwitches["PreprocessKeepComments"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("PreprocessKeepComments");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Keep Comments";
                property.Description =
                    "Suppresses comment strip from source code; requires that one of the 'Preprocessing' options be set.     (/C)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/C";
                property.Name = "PreprocessKeepComments";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("PreprocessKeepComments", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// The switch text carries a trailing space, so a definition such as NDEBUG is joined as
        /// "/D NDEBUG", one per entry of the array.
        /// </summary>
        public virtual string[] PreprocessorDefinitions
        {
            get
            {
                if (IsPropertySet("PreprocessorDefinitions") == true)
                {
                    return ActiveToolSwitches["PreprocessorDefinitions"].StringList;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("PreprocessorDefinitions");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.StringArray);
                property.DisplayName = "Preprocessor Definitions";
                property.Description = "Defines a preprocessing symbols for your source file.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/D ";
                property.Name = "PreprocessorDefinitions";
                property.StringList = value;
                ActiveToolSwitches.Add("PreprocessorDefinitions", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /EP; false adds nothing.
        /// </summary>
        public virtual bool PreprocessSuppressLineNumbers
        {
            get { return IsPropertySet("PreprocessSuppressLineNumbers") && ActiveToolSwitches["PreprocessSuppressLineNumbers"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("PreprocessSuppressLineNumbers");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Preprocess Suppress Line Numbers";
                property.Description = "Preprocess without #line directives.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/EP";
                property.Name = "PreprocessSuppressLineNumbers";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("PreprocessSuppressLineNumbers", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /P, and the tracking code changes course. ComputeOutOfDateSources computes .i
        /// paths into preprocessOutput and tracks PreprocessOutputFile instead of ObjectFile.
        /// PostExecuteTool moves each .i file to its computed location and records it in the write
        /// log.
        /// </summary>
        public virtual bool PreprocessToFile
        {
            get { return IsPropertySet("PreprocessToFile") && ActiveToolSwitches["PreprocessToFile"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("PreprocessToFile");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Preprocess to a File";
                property.Description =
                    "Preprocesses C and C++ source files and writes the preprocessed output to a file. This option suppresses compilation, thus it does not produce an .obj file.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/P";
                property.Name = "PreprocessToFile";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("PreprocessToFile", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Every key emits a switch: MultiThreaded /MT, MultiThreadedDebug /MTd, MultiThreadedDLL
        /// /MD, MultiThreadedDebugDLL /MDd.
        /// </summary>
        public virtual string RuntimeLibrary
        {
            get
            {
                if (IsPropertySet("RuntimeLibrary") == true)
                {
                    return ActiveToolSwitches["RuntimeLibrary"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("RuntimeLibrary");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Runtime Library";
                property.Description =
                    "Specify runtime library for linking.     (/MT, /MTd, /MD, /MDd)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "MultiThreaded", "/MT" },
                        new string[] { "MultiThreadedDebug", "/MTd" },
                        new string[] { "MultiThreadedDLL", "/MD" },
                        new string[] { "MultiThreadedDebugDLL", "/MDd" }
                    };
                property.SwitchValue = ReadSwitchMap("RuntimeLibrary", map, value);
                property.Name = "RuntimeLibrary";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("RuntimeLibrary", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Switch and reverse switch are both set, so true gives /GR and false gives /GR-. Three
        /// override pairs are attached to the same ToolSwitch after registration.
        /// </summary>
        public virtual bool RuntimeTypeInfo
        {
            get { return IsPropertySet("RuntimeTypeInfo") && ActiveToolSwitches["RuntimeTypeInfo"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("RuntimeTypeInfo");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable Run-Time Type Information";
                property.Description =
                    "Adds code for checking C++ object types at run time (runtime type information).     (/GR, /GR-)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/GR";
                property.ReverseSwitchValue = @"/GR-";
                property.Name = "RuntimeTypeInfo";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("RuntimeTypeInfo", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("GR", "GR-"));
                property.Overrides.AddLast(new KeyValuePair<string, string>("GR-", "GR"));
                property.Overrides.AddLast(new KeyValuePair<string, string>("GR-", "D"));
            }
        }
        /// <summary>
        /// Default emits nothing; for example stdcpp20 gives /std:c++20 and stdcpplatest gives
        /// /std:c++latest. PostProcessSwitchList removes this switch when CompileAs is CompileAsC.
        /// </summary>
        public virtual string LanguageStandard
        {
            get
            {
                if (IsPropertySet("LanguageStandard") == true)
                {
                    return ActiveToolSwitches["LanguageStandard"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("LanguageStandard");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "C++ Language Standard";
                property.Description =
                    "Determines the C++ language standard.     (/std:c++14, /std:c++17, /std:c++20, /std:c++latest)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Default", "" },
                        new string[] { "stdcpp14", "/std:c++14" },
                        new string[] { "stdcpp17", "/std:c++17" },
                        new string[] { "stdcpp20", "/std:c++20" },
                        new string[] { "stdcpplatest", "/std:c++latest" }
                    };
                property.SwitchValue = ReadSwitchMap("LanguageStandard", map, value);
                property.Name = "LanguageStandard";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("LanguageStandard", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Default emits nothing; stdc11 gives /std:c11 and stdc17 gives /std:c17.
        /// PostProcessSwitchList removes this switch when CompileAs is CompileAsCpp.
        /// </summary>
        public virtual string LanguageStandard_C
        {
            get
            {
                if (IsPropertySet("LanguageStandard_C") == true)
                {
                    return ActiveToolSwitches["LanguageStandard_C"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("LanguageStandard_C");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "C Language Standard";
                property.Description =
                    "Determines the C language standard.     (/std:c11, /std:c17)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "Default", "" },
                        new string[] { "stdc11", "/std:c11" },
                        new string[] { "stdc17", "/std:c17" }
                    };
                property.SwitchValue = ReadSwitchMap("LanguageStandard_C", map, value);
                property.Name = "LanguageStandard_C";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("LanguageStandard_C", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Switch and reverse switch are both set, so true gives /Zc:wchar_t and false gives
        /// /Zc:wchar_t-.
        /// </summary>
        public virtual bool TreatWChar_tAsBuiltInType
        {
            get { return IsPropertySet("TreatWChar_tAsBuiltInType") && ActiveToolSwitches["TreatWChar_tAsBuiltInType"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("TreatWChar_tAsBuiltInType");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Treat WChar_t As Built in Type";
                property.Description =
                    "When specified, the type wchar_t becomes a native type that maps to __wchar_t in the same way that short maps to __int16. /Zc:wchar_t is on by default.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/Zc:wchar_t";
                property.ReverseSwitchValue = @"/Zc:wchar_t-";
                property.Name = "TreatWChar_tAsBuiltInType";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("TreatWChar_tAsBuiltInType", property);
                AddActiveSwitchToolValue(property);
                property.Overrides.AddLast(new KeyValuePair<string, string>("Zc:wchar_t", "Zc:wchar_t-"));
                property.Overrides.AddLast(new KeyValuePair<string, string>("Zc:wchar_t-", "Zc:wchar_t"));
            }
        }
        /// <summary>
        /// True emits /showIncludes; false adds nothing.
        /// </summary>
        public virtual bool ShowIncludes
        {
            get { return IsPropertySet("ShowIncludes") && ActiveToolSwitches["ShowIncludes"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("ShowIncludes");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Show Includes";
                property.Description =
                    "Generates a list of include files with compiler output.     (/showIncludes)";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/showIncludes";
                property.Name = "ShowIncludes";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("ShowIncludes", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /GF; false adds nothing.
        /// </summary>
        public virtual bool StringPooling
        {
            get { return IsPropertySet("StringPooling") && ActiveToolSwitches["StringPooling"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("StringPooling");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Enable String Pooling";
                property.Description =
                    "Enables the compiler to create a single read-only copy of identical strings in the program image and in memory during execution, resulting in smaller programs, an optimization called string pooling. /O1, /O2, and /ZI  automatically set /GF option. ";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/GF";
                property.Name = "StringPooling";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("StringPooling", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// 1Byte gives /Zp1, 2Bytes /Zp2, 4Bytes /Zp4, 8Bytes /Zp8 and 16Bytes /Zp16. Default gives
        /// an empty switch.
        /// </summary>
        public virtual string StructMemberAlignment
        {
            get
            {
                if (IsPropertySet("StructMemberAlignment") == true)
                {
                    return ActiveToolSwitches["StructMemberAlignment"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("StructMemberAlignment");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Struct Member Alignment";
                property.Description =
                    "Specifies 1, 2, 4, or 8-byte boundaries for struct member alignment.     (/Zp[num])";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "1Byte", "/Zp1" },
                        new string[] { "2Bytes", "/Zp2" },
                        new string[] { "4Bytes", "/Zp4" },
                        new string[] { "8Bytes", "/Zp8" },
                        new string[] { "16Bytes", "/Zp16" },
                        new string[] { "Default", "" }
                    };
                property.SwitchValue = ReadSwitchMap("StructMemberAlignment", map, value);
                property.Name = "StructMemberAlignment";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("StructMemberAlignment", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /nologo; false adds nothing.
        /// </summary>
        public virtual bool SuppressStartupBanner
        {
            get { return IsPropertySet("SuppressStartupBanner") && ActiveToolSwitches["SuppressStartupBanner"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("SuppressStartupBanner");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Suppress Startup Banner";
                property.Description =
                    "Suppresses the display of the sign-on banner when the compiler starts up and display of informational messages during compiling.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/nologo";
                property.Name = "SuppressStartupBanner";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("SuppressStartupBanner", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// True emits /WX; false adds nothing.
        /// </summary>
        public virtual bool TreatWarningAsError
        {
            get { return IsPropertySet("TreatWarningAsError") && ActiveToolSwitches["TreatWarningAsError"].BooleanValue; }
            set
            {
                ActiveToolSwitches.Remove("TreatWarningAsError");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
                property.DisplayName = "Treat Warnings As Errors";
                property.Description =
                    "Treats all compiler warnings as errors. For a new project, it may be best to use /WX in all compilations; resolving all warnings will ensure the fewest possible hard-to-find code defects.";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/WX";
                property.Name = "TreatWarningAsError";
                property.BooleanValue = value;
                ActiveToolSwitches.Add("TreatWarningAsError", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// StringArray switch: each macro is written with the /U prefix; the getter returns null
        /// when unset.
        /// </summary>
        public virtual string[] UndefinePreprocessorDefinitions
        {
            get
            {
                if (IsPropertySet("UndefinePreprocessorDefinitions") == true)
                {
                    return ActiveToolSwitches["UndefinePreprocessorDefinitions"].StringList;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("UndefinePreprocessorDefinitions");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.StringArray);
                property.DisplayName = "Undefine Preprocessor Definitions";
                property.Description =
                    "Specifies one or more preprocessor undefines.     (/U[macro])";
                property.ArgumentRelationList = new ArrayList();
                property.SwitchValue = @"/U";
                property.Name = "UndefinePreprocessorDefinitions";
                property.StringList = value;
                ActiveToolSwitches.Add("UndefinePreprocessorDefinitions", property);
                AddActiveSwitchToolValue(property);
            }
        }
        /// <summary>
        /// Reports false to the base task for its Unicode-output setting; the value does not depend
        /// on any property.
        /// </summary>
        protected override bool UseUnicodeOutput
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// TurnOffAllWarnings gives /W0, Level1 to Level5 give /W1 to /W5, and EnableAllWarnings
        /// gives /Wall. IclGAPFileOptions can replace this switch with its own /W0 form on both its
        /// calls.
        /// </summary>
        public virtual string WarningLevel
        {
            get
            {
                if (IsPropertySet("WarningLevel") == true)
                {
                    return ActiveToolSwitches["WarningLevel"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("WarningLevel");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.String);
                property.DisplayName = "Warning Level";
                property.Description =
                    "Select how strict you want the compiler to be about code errors.     (/W0 - /W5)";
                property.ArgumentRelationList = new ArrayList();
                string[][] map =
                    {
                        new string[] { "TurnOffAllWarnings", "/W0" },
                        new string[] { "Level1", "/W1" },
                        new string[] { "Level2", "/W2" },
                        new string[] { "Level3", "/W3" },
                        new string[] { "Level4", "/W4" },
                        new string[] { "Level5", "/W5" },
                        new string[] { "EnableAllWarnings", "/Wall" }
                    };
                property.SwitchValue = ReadSwitchMap("WarningLevel", map, value);
                property.Name = "WarningLevel";
                property.Value = value;
                property.MultipleValues = true;
                ActiveToolSwitches.Add("WarningLevel", property);
                AddActiveSwitchToolValue(property);
            }
        }

        #endregion

        #region Execute

        /// <summary>
        /// Counts blank output lines still to be dropped. LogEventsFromTextOutput skips an empty,
        /// unparsed line and decrements the count while it is above zero.
        /// </summary>
        private int trackerError = 0;

        /// <summary>
        /// A null line throws ArgumentNullException. Every other line is given to Parser.Parse with
        /// the task resources. A null result means ordinary text, which is logged at the importance
        /// passed in, unless it is a blank line still owed to trackerError. A parsed result goes to
        /// Parser.LogEvents together with ProjectFilePath and SolutionPath, so diagnostics can be
        /// reported against the project and solution.
        /// </summary>
        protected override void LogEventsFromTextOutput(string singleLine, MessageImportance messageImportance)
        {
            if (singleLine == null)
            {
                throw new ArgumentNullException("singleLine", "cannot be null");
            }

            // Try parsing the line to see if the line contains a warning or error.  If not warning or error, then
            // just log the line.  The warning or error itself ends up getting logged by the compiler.
            Parser.Parts errorOrWarning = Parser.Parse(this.TaskResources, singleLine);
            if (errorOrWarning == null)
            {
                if ((trackerError > 0) && (singleLine.Length == 0))
                {
                    //Ignore the first blank line after a Tracker error.
                    trackerError--;
                }
                else
                {
                    Log.LogMessage(messageImportance, singleLine);
                }
            }
            else
            {
                Parser.LogEvents(errorOrWarning, Log, ProjectFilePath, SolutionPath);
            }
        }

        /// <summary>
        /// Replays each parked value by calling the public property setter of the same name on the
        /// runtime type through reflection. The key is still in taskParamValues, so the setter now
        /// builds its switch instead of deferring again. It also skips its own dictionary write, so
        /// the loop does not modify the collection it enumerates. Boxed bool values are unboxed by
        /// SetValue.
        /// </summary>
        private void ReEvaluateParams()
        {
            foreach (KeyValuePair<string, object> param in this.taskParamValues)
            {
                string paramName = param.Key;
                object paramValue = param.Value;

                this.GetType().GetProperty(paramName).SetValue(this, paramValue);
            }
        }

        /// <summary>
        /// Runs the compiler under file tracking and post-processes the tracking logs.
        /// </summary>
        /// <param name="pathToTool">Full path to the compiler executable.</param>
        /// <param name="responseFileCommands">Command line switches collected in a response file.</param>
        /// <param name="commandLineCommands">Commands passed directly on the command line.</param>
        protected override int ExecuteTool(
                string pathToTool,
                string responseFileCommands,
                string commandLineCommands
            )
        {
            // Checked before anything runs. An unsupported Compiler logs the resource error and
            // returns -1 without starting the tool or touching the tracking logs.
            if (!IsPlatformToolsetSupported)
            {
                Log.LogErrorFromResources("UnsupportedToolset.Error");
                return -1;
            }

            int returnValue = 0;
            // If TrackerExecuteTool throws, the finally block still calls PostExecuteTool with
            // returnValue at its initial 0, and the exception then propagates to the caller.
            try
            {
                // The exit code from the tracked launch becomes returnValue; PostExecuteTool may
                // change it when MultiProcessorCompilation is false.
                returnValue = TrackerExecuteTool(pathToTool, responseFileCommands, commandLineCommands);
            }
            finally
            {
                // The following post-processing step is only executed when a single tool is invoked for
                // all the input source files.  If MultiProcessorCompilation is set, the post-processing
                // for the joint compilation is skipped.
                if (!MultiProcessorCompilation)
                {
                    // PostExecuteTool returns its input unchanged except on the untracked
                    // preprocessing path, where a failed .i move turns it into -1.
                    returnValue = PostExecuteTool(returnValue);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// With tracking or minimal rebuild on, builds canonical views of the write and read logs,
        /// loads the ignore lists the dependency filters consult, and prunes entries whose expected
        /// outputs are missing. It then takes one of three paths. A non-zero exit code drops
        /// tracking for unfinished sources, successful preprocessing moves .i files before saving,
        /// and plain success saves both logs and rewrites the command log. Without tracking it only
        /// moves .i files.
        /// </summary>
        protected override int PostExecuteTool(int exitCode)
        {
            if (MinimalRebuildFromTracking || TrackFileAccess)
            {
                // Postprocess tracked filenames to leave only valid build outputs and inputs.
                // Pass a filter delegate that decides what to prune.
                CanonicalTrackedOutputFiles writes = new CanonicalTrackedOutputFiles(TLogWriteFiles);

                // Built over the write view and the current Sources. When a minimal rebuild
                // happened, AssignOutOfDateSources has already narrowed Sources to the sources
                // sent to the tool.
                CanonicalTrackedInputFiles reads = new CanonicalTrackedInputFiles(
                    TLogReadFiles,
                    Sources,
                    ExcludedInputPaths,
                    writes,
                    true,
                    MaintainCompositeRootingMarkers);

                DependencyFilter outputFilter = new DependencyFilter(OutputDependencyFilter);
                DependencyFilter inputFilter = new DependencyFilter(InputDependencyFilter);

                // Created here, before any SaveTlog call, because InputDependencyFilter and
                // OutputDependencyFilter read these dictionaries without a null check. Keys are
                // the items' FullPath metadata compared without case, so two ignore items whose
                // paths differ only in case make Add throw.
                trackedInputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
                if (TrackedInputFilesToIgnore != null)
                {
                    foreach (ITaskItem trackedInputFileToIgnore in TrackedInputFilesToIgnore)
                    {
                        trackedInputFilesToRemove.Add(trackedInputFileToIgnore.GetMetadata("FullPath"), trackedInputFileToIgnore);
                    }
                }
                trackedOutputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
                if (TrackedOutputFilesToIgnore != null)
                {
                    foreach (ITaskItem trackedOutputFileToIgnore in TrackedOutputFilesToIgnore)
                    {
                        trackedOutputFilesToRemove.Add(trackedOutputFileToIgnore.GetMetadata("FullPath"), trackedOutputFileToIgnore);
                    }
                }

                // If the preprocessed files were required, remove the files we expected, but whose associations weren't
                // captured.  This is so they can be forcibly rebuilt by subsequent builds.
                if (PreprocessToFile)
                {
                    // With preprocessing, the .i items in preprocessOutput are passed as well, so
                    // the pruning also checks those expected outputs and not just the default
                    // ones.
                    writes.RemoveDependenciesFromEntryIfMissing(SourcesCompiled, preprocessOutput);
                    reads.RemoveDependenciesFromEntryIfMissing(SourcesCompiled, preprocessOutput);
                }
                else
                {
                    writes.RemoveDependenciesFromEntryIfMissing(SourcesCompiled);
                    reads.RemoveDependenciesFromEntryIfMissing(SourcesCompiled);
                }

                // A non-zero exit code means some compilations may not have finished. The code
                // below drops tracking entries for affected sources so the next build recompiles
                // them. It records command lines only for sources it can treat as done, then saves
                // both logs and the command log.
                if (exitCode != 0)
                {
                    // Both arrays are filled by either branch below. The first holds the sources
                    // whose tracking entries are removed. The second holds the sources whose
                    // command lines ConstructCommandTLog then records as current.
                    ITaskItem[] sourcesToBeRemovedFromTracking;
                    ITaskItem[] sourcesToBeCompiled;

                    // We know things have failed--but which sources failed?  If we know the list of sources that we tried
                    // to compile and we know that a given tracking file controls their compilation, we can focus our
                    // forced rebuilds to only these sources...
                    if (!PreprocessToFile && SourcesCompiled.Length > 1)
                    {
                        // Control which settings to clear from tracking for each file.
                        var outputLocations = new KeyValuePair<string, bool>[]
                            {
                            new KeyValuePair<string, bool>("ObjectFile", true)
                            };

                        // Take a default guess at what the groupings should be, outputs-by-sources.
                        foreach (ITaskItem source in Sources)
                        {
                            // Registers each source's ObjectFile metadata as its computed output
                            // under the source's rooting marker, skipping sources whose metadata
                            // is empty or whitespace. The registration happens before
                            // ComputeSourcesNeedingCompilation is asked which sources still need
                            // building.
                            string normalizedSource = FileTracker.FormatRootingMarker(source);
                            foreach (KeyValuePair<string, bool> outputLocation in outputLocations)
                            {
                                string metadataName = outputLocation.Key;

                                if (outputLocation.Value)
                                {
                                    // Skip things that were not requested.
                                    string outputPath = source.GetMetadata(metadataName);
                                    if (!string.IsNullOrWhiteSpace(outputPath))
                                    {
                                        writes.AddComputedOutputForSourceRoot(normalizedSource, outputPath);
                                    }
                                }
                            }
                        }

                        // Second, discover which compilations really should be occurring.
                        sourcesToBeRemovedFromTracking = reads.ComputeSourcesNeedingCompilation();

                        // Third, remove legitimately necessary sources from compilation.
                        List<ITaskItem> sourcesToCompile = new List<ITaskItem>();

                        // Algorithms in this section are n^2, but deal with sets that will be MAX_PATH at the most.  Deemed acceptable
                        // since an LCS would be overkill.
                        int inputCursor = 0;
                        // One pass over SourcesCompiled against sourcesToBeRemovedFromTracking,
                        // assuming both list shared sources in the same relative order. A match
                        // advances the cursor and is left out; anything else is kept.
                        // SourcesCompiled a,b,c with only b needing compilation keeps a and c. If
                        // the other list were c,a instead, a would miss at the cursor and a,b
                        // would be kept.
                        foreach (ITaskItem sourceCandidate in SourcesCompiled)
                        {
                            if (inputCursor >= sourcesToBeRemovedFromTracking.Length)
                            {
                                sourcesToCompile.Add(sourceCandidate);
                            }
                            else if (sourcesToBeRemovedFromTracking[inputCursor].Equals(sourceCandidate) == false)
                            {
                                sourcesToCompile.Add(sourceCandidate);
                            }
                            else
                            {
                                inputCursor++;
                            }
                        }

                        // The sources kept by the walk are stored in sourcesToBeCompiled, which
                        // ConstructCommandTLog later records as up to date.
                        sourcesToBeCompiled = sourcesToCompile.ToArray();

                        // Finally, remove all of the outputs for sources that we are not going to compile.
                        foreach (ITaskItem source in Sources)
                        {
                            // Removes the ObjectFile output from the root of every source in
                            // Sources, not only from the sources that were kept, using the same
                            // metadata name as the registration loop above.
                            string normalizedSource = FileTracker.FormatRootingMarker(source);
                            foreach (KeyValuePair<string, bool> outputLocation in outputLocations)
                            {
                                string fileName = outputLocation.Key;

                                if (outputLocation.Value)
                                {
                                    writes.RemoveOutputForSourceRoot(normalizedSource, source.GetMetadata(fileName));
                                }
                            }
                        }
                    }
                    else
                    {
                        // With preprocessing, or with at most one compiled source, there is no
                        // per-source split. Every compiled source loses its tracking entries and
                        // none is recorded in the command log.
                        sourcesToBeRemovedFromTracking = SourcesCompiled;
                        sourcesToBeCompiled = new ITaskItem[0];
                    }

                    // Entries are removed before each save, and the filters decide which remaining
                    // paths are written. The write log also drops the preprocessOutput items for
                    // the removed sources.
                    writes.RemoveEntriesForSource(sourcesToBeRemovedFromTracking, preprocessOutput);
                    writes.SaveTlog(outputFilter);
                    reads.RemoveEntriesForSource(sourcesToBeRemovedFromTracking);
                    reads.SaveTlog(inputFilter);

                    // Regenerate the command.tlog file.  This will ensure that people who edit include folder paths will
                    // cause the compile to actually occur.
                    ConstructCommandTLog(sourcesToBeCompiled, inputFilter);
                }
                else if (PreprocessToFile == true)
                {
                    // && short-circuits, so after the first failed move the remaining sources are
                    // not moved at all. If any move failed, nothing is saved on this path and the
                    // exit code stays 0, with the failure reported through the Move.Error log
                    // entry.
                    bool result = true;
                    foreach (ITaskItem source in SourcesCompiled)
                    {
                        result = result && MovePreprocessedOutput(source, reads, writes);
                    }

                    if (result == true)
                    {
                        // Add temp directory to task list output exclusion
                        if (directoriesToFilterOut == null)
                        {
                            directoriesToFilterOut = new List<string>();
                        }

                        // The TEMP directory is added so OutputDependencyFilter drops writes under
                        // it. The list lives on the instance, so each call on this path appends
                        // TEMP again rather than replacing it.
                        string tempDirectoryPath = Environment.GetEnvironmentVariable("TEMP");
                        if (string.IsNullOrEmpty(tempDirectoryPath) == false)
                        {
                            directoriesToFilterOut.Add(tempDirectoryPath);
                        }

                        // And save everything.
                        writes.SaveTlog(outputFilter);
                        reads.SaveTlog(inputFilter);
                        ConstructCommandTLog(SourcesCompiled, inputFilter);
                    }
                }
                else
                {
                    // Add temp directory to task list output exclusion
                    if (directoriesToFilterOut == null)
                    {
                        directoriesToFilterOut = new List<string>();
                    }

                    // Same TEMP exclusion as the preprocessing path; an unset or empty TEMP adds
                    // nothing and only the other filter rules apply.
                    string tempDirectoryPath = Environment.GetEnvironmentVariable("TEMP");
                    if (string.IsNullOrEmpty(tempDirectoryPath) == false)
                    {
                        directoriesToFilterOut.Add(tempDirectoryPath);
                    }

                    // Everything compiled correctly.  Save out the tracking data.
                    writes.SaveTlog(outputFilter);
                    reads.SaveTlog(inputFilter);
                    ConstructCommandTLog(SourcesCompiled, inputFilter);
                }
            }
            else if (PreprocessToFile == true)
            {
                // Without tracking, the .i files are still moved into place, with no log objects
                // to update. The same short-circuit stops at the first failure, which here turns
                // the exit code into -1.
                bool result = true;
                foreach (ITaskItem source in SourcesCompiled)
                {
                    result = result && MovePreprocessedOutput(source, null, null);
                }

                if (result == false)
                {
                    exitCode = -1;
                }
            }

            return exitCode;
        }

        /// <summary>
        /// Replaces the array held by the Sources switch, so both the command line and the Sources
        /// getter see only the sources passed in from then on. The same array is returned. Requires
        /// the Sources switch to exist, which ComputeOutOfDateSources ensures by returning early
        /// when Sources is null.
        /// </summary>
        protected override ITaskItem[] AssignOutOfDateSources(ITaskItem[] sources)
        {
            ActiveToolSwitches["Sources"].TaskItemArray = sources;
            return sources;
        }

        /// <summary>
        /// Returns true, through SkippedExecution, when the tool should not run. The order of steps
        /// matters. TLog paths are assigned before any tracking object reads them, .i paths are
        /// computed before they serve as outputs, and ObjectFile metadata exists before outputs are
        /// registered. Sources is narrowed only at the end of the minimal-rebuild branch.
        /// </summary>
        protected override bool ComputeOutOfDateSources()
        {
            // A missing or empty list, or a null first item as IclGAPFileOptions can leave, skips
            // execution.
            if (Sources == null || Sources.Length == 0 || Sources[0] == null)
            {
                // Guard against an empty first source and exit before
                // things can blow up.
                this.SkippedExecution = true;
                // Returning true here happens before AssignDefaultTLogPaths or any tracking work,
                // so the logs are left untouched when there is nothing to compile.
                return this.SkippedExecution;
            }
            
            if (MinimalRebuildFromTracking || TrackFileAccess)
            {
                // Must run before the CanonicalTracked objects below, which read TLogWriteFiles
                // and TLogReadFiles.
                AssignDefaultTLogPaths();
            }

            if (PreprocessToFile)
            {
                // for preprocess mode compute the outputs
                ComputePreprocessedOutputFiles();
            }
            else
            {
                // not in preprocess mode: clear any preprocess output file that may have been set in a previous run.
                foreach (ITaskItem sourceItem in Sources)
                {
                    sourceItem.RemoveMetadata("PreprocessOutputFile");
                }
            }

            // ForcedRebuildRequired is the base decision. When it asks for a rebuild, or when
            // MinimalRebuildFromTracking is off, the else branch compiles every source.
            if (MinimalRebuildFromTracking && !ForcedRebuildRequired())
            {
                // Postprocess tracked filenames to leave only valid build outputs and inputs.
                // Pass a filter delegate that decides what to prune.
                CanonicalTrackedOutputFiles writes = new CanonicalTrackedOutputFiles(this, TLogWriteFiles, false);

                // ObjectFile metadata must exist before the loop below reads it. The second output
                // location is enabled only when PrecompiledHeader is "Create" and
                // PrecompiledHeaderOutputFile is set, so a build that uses a precompiled header
                // tracks object files alone.
                ComputeObjectFiles();

                // Control which settings to clear from tracking for each file.
                var outputLocations = new[]
                {
                    new KeyValuePair<string, bool>("ObjectFile", true),
                    new KeyValuePair<string, bool>("PrecompiledHeaderOutputFile", IsPropertySet("PrecompiledHeader") && PrecompiledHeader == "Create" && IsPropertySet("PrecompiledHeaderOutputFile"))
                };

                // If the preprocessing of the sources has been requested then we need to ensure that the
                // affects of that are reflected in the dependency map so that the missing preprocessed
                // outputs will be built.
                if (PreprocessToFile)
                {
                    // In preprocessing mode all .i items are registered under a single root made
                    // from Sources plus preprocessOutput, and the first location switches from
                    // ObjectFile to PreprocessOutputFile.
                    RootSource = FileTracker.FormatRootingMarker(Sources, preprocessOutput);
                    writes.AddComputedOutputsForSourceRoot(RootSource, preprocessOutput);
                    outputLocations[0] = new KeyValuePair<string, bool>("PreprocessOutputFile", true);
                }

                // Track the output files on a per-source basis.
                foreach (ITaskItem source in Sources)
                {
                    string normalizedSource = FileTracker.FormatRootingMarker(source);
                    foreach (KeyValuePair<string, bool> outputLocation in outputLocations)
                    {
                        string fileName = outputLocation.Key;
                        if (outputLocation.Value)
                        {
                            // For the ObjectFile location the delete test checks the same file
                            // twice, so it cannot fire. It applies to PreprocessOutputFile or the
                            // precompiled header output: when that file is missing, an existing
                            // object file is deleted to force a rebuild. A source without that
                            // metadata yields an empty path, which File.Exists reports as absent,
                            // so its object file is deleted too.
                            writes.AddComputedOutputForSourceRoot(normalizedSource, source.GetMetadata(fileName));
                            // If the object file is there, but the preprocessed output is not, we need to force a rebuild.
                            if (File.Exists(source.GetMetadata("ObjectFile")) && !File.Exists(source.GetMetadata(fileName)))
                                File.Delete(source.GetMetadata("ObjectFile"));
                        }
                    }
                }

                // Kept on the task as SourceDependencies. Its result is merged with the sources
                // whose recorded command line no longer matches, and an empty merge skips
                // execution.
                SourceDependencies = new CanonicalTrackedInputFiles(this, TLogReadFiles, Sources, ExcludedInputPaths, writes, true, MaintainCompositeRootingMarkers);
                ITaskItem[] sourcesOKToCompile = SourceDependencies.ComputeSourcesNeedingCompilation();

                // we need to distinguish between sources that need to be compiled and those which
                // are simply out of date/timestamp: the former should fail the build if not compiled,
                // the latter should still set "AllOutputsAreUpToDate"
                List<ITaskItem> outOfDateSources = GenerateSourcesOutOfDateDueToCommandLine();

                SourcesCompiled = MergeOutOfDateSourceLists(sourcesOKToCompile, outOfDateSources);

                if (SourcesCompiled.Length == 0)
                {
                    // We don't have any sources to rebuild, so skip this task.
                    SkippedExecution = true;
                    return SkippedExecution;
                }
                // When preprocessing, the sources about to be rebuilt are removed from the read,
                // write and command logs now, before the tool runs. The saved logs then no longer
                // list them as up to date even if the run fails.
                if (PreprocessToFile)
                {
                    // Strip out inputs from the dependency graph which are going to be rebuilt.
                    SourceDependencies.RemoveEntriesForSource(SourcesCompiled);
                    SourceDependencies.SaveTlog();

                    // Strip out outputs from successful compilations which are going to be rebuilt.
                    writes = new CanonicalTrackedOutputFiles(this, TLogWriteFiles);
                    writes.RemoveEntriesForSource(SourcesCompiled, preprocessOutput);
                    writes.SaveTlog();

                    // Strip out sources from the source commands command-line list which are going to be rebuilt.
                    // Get the set of files to actually gather command-line data on first..
                    IDictionary<string, string> sourcesToCommands = MapSourcesToCommandLines();

                    // Strip out the files that are going to be compiled.
                    foreach (ITaskItem sourceItem in SourcesCompiled)
                    {
                        sourcesToCommands.Remove(FileTracker.FormatRootingMarker(sourceItem));
                    }

                    // Save the table back to the file.
                    WriteSourcesToCommandLinesTable(sourcesToCommands);
                }

                // From here on Sources returns only SourcesCompiled, which the command line,
                // TrackedInputFiles and PostExecuteTool all see.
                AssignOutOfDateSources(SourcesCompiled);
            }
            else
            {
                // No minimal rebuild is possible, so build them all.
                SourcesCompiled = Sources;
            }

            // RootSource names the tracking root for this run. With preprocessing it joins Sources
            // with preprocessOutput; the minimal-rebuild branch has already set it, so only the
            // full-rebuild case sets it here. Otherwise, with tracking on, it is the marker of
            // SourcesCompiled.
            if (PreprocessToFile)
            {
                // if we are only preprocessing the files the RootSource is the Preprocess Output.
                if (!MinimalRebuildFromTracking)
                {
                    RootSource = FileTracker.FormatRootingMarker(Sources, preprocessOutput);
                }
            }
            else if (TrackFileAccess)
            {
                RootSource = FileTracker.FormatRootingMarker(SourcesCompiled);
            }

            this.SkippedExecution = false;
            return SkippedExecution;
        }

        /// <summary>
        /// True only when the debug format is ProgramDatabase or EditAndContinue and
        /// interprocedural optimization is not MultiFile. ProgramDatabase with no IPO value gives
        /// true, ProgramDatabase with MultiFile gives false, and a null format gives false.
        /// </summary>
        private bool PdbIsRequired()
        {
            return ("ProgramDatabase".Equals(DebugInformationFormat, StringComparison.OrdinalIgnoreCase) ||
                    "EditAndContinue".Equals(DebugInformationFormat, StringComparison.OrdinalIgnoreCase)) &&
                   !"MultiFile".Equals(InterproceduralOptimization, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Moves one source's .i file from where the compiler wrote it to the location derived from
        /// ObjectFileName and updates the tracking views when they are given. It returns false
        /// after logging Move.Error if any step throws. PostExecuteTool passes null views on the
        /// untracked path, so those updates are then skipped.
        /// </summary>
        private bool MovePreprocessedOutput(ITaskItem source, CanonicalTrackedInputFiles replaceInputs, CanonicalTrackedOutputFiles replaceOutputs)
        {
            string preprocessedOutputFile = Microsoft.Build.CPPTasks.Helpers.GetOutputFileName(source.ItemSpec, ObjectFileName, "i");
            string outputSpec = source.ItemSpec;

            bool result = true;

            try
            {
                // outputSpec is the source's file name with .i, resolved against the current
                // directory, so src\a.cpp gives <current dir>\a.i. preprocessedOutputFile is the
                // full form of the path computed from ObjectFileName. When the two resolve to the
                // same path, nothing is moved.
                outputSpec = Path.GetFullPath(Path.ChangeExtension(Path.GetFileName(source.ItemSpec), ".i"));
                preprocessedOutputFile = Path.GetFullPath(preprocessedOutputFile);
                if (string.Compare(outputSpec, preprocessedOutputFile, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // An existing file at the destination is deleted first because File.Move does
                    // not overwrite. A missing source .i is skipped without an error, leaving
                    // result true.
                    if (File.Exists(preprocessedOutputFile))
                        File.Delete(preprocessedOutputFile);
                    // move the file and update the File Tracker name.
                    if (File.Exists(outputSpec))
                    {
                        Log.LogMessageFromResources(MessageImportance.Low, "Move.FileComment", outputSpec, preprocessedOutputFile);
                        File.Move(outputSpec, preprocessedOutputFile);
                    }
                }

                // Add information about teh preprocessed file to the tracking log.
                if (replaceOutputs != null)
                {
                    // The root is the same Sources plus preprocessOutput marker that
                    // ComputeOutOfDateSources registered, so the path the compiler wrote is
                    // swapped for the moved path under that root.
                    string normalized = FileTracker.FormatRootingMarker(Sources, preprocessOutput);
                    replaceOutputs.RemoveOutputForSourceRoot(normalized, outputSpec);
                    replaceOutputs.AddComputedOutputForSourceRoot(normalized, preprocessedOutputFile);
                }

                if (replaceInputs != null)
                {
                    // The compiler's own .i path is dropped as a dependency of the source, so the
                    // read log does not list the pre-move location.
                    replaceInputs.RemoveDependencyFromEntry(source, new TaskItem(outputSpec));
                }
            }
            catch (Exception e)
            {
                // outputSpec starts as ItemSpec, so the message still names a path when
                // GetFullPath throws before outputSpec is reassigned.
                Log.LogErrorWithCodeFromResources("Move.Error", outputSpec, preprocessedOutputFile, e.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds ObjectFiles from Sources, index for index, and copies each path into the
        /// source's ObjectFile metadata, which both ComputeOutOfDateSources and PostExecuteTool
        /// read. With Sources null, ObjectFiles keeps its previous value. Both
        /// PostProcessSwitchList and ComputeOutOfDateSources call this.
        /// </summary>
        private void ComputeObjectFiles()
        {
            if (Sources == null) return;

            ObjectFiles = new String[Sources.Length];

            int i = 0;
            foreach (ITaskItem source in Sources)
            {
                ObjectFiles[i] = Microsoft.Build.CPPTasks.Helpers.GetOutputFileName(source.ItemSpec, ObjectFileName, "obj");
                source.SetMetadata("ObjectFile", ObjectFiles[i]);
                i++;
            }
        }

        private void ComputePreprocessedOutputFiles()
        {
            List<ITaskItem> preprocessOutputItems = new List<ITaskItem>();

            foreach (ITaskItem source in Sources)
            {
                // We will be using the GetOutputFileName again below passing what we think is the .i filename
                // as the ObjectFileName.  This lets GetOutputFileName still evaluate %(filename) as the name of
                // the real source it is processing not the .i file.  This way the .i file is created in the same
                // directory as the object file (ie it respects any custom set ObjectFileName values.)
                string intermediateFile = Microsoft.Build.CPPTasks.Helpers.GetOutputFileName(source.ItemSpec, ObjectFileName, "i");
                // The first call's result serves as the pattern for the second, so the .i lands
                // beside the object file while still being named after the real source.
                string outputFile;
                if(!string.IsNullOrEmpty(intermediateFile))
                {
                    outputFile = Microsoft.Build.CPPTasks.Helpers.GetOutputFileName(source.ItemSpec, intermediateFile, "i");
                }
                else
                {
                    outputFile = Microsoft.Build.CPPTasks.Helpers.GetOutputFileName(source.ItemSpec, ObjectFileName, "i");
                }
                // The metadata gets the full path, which ComputeOutOfDateSources checks with
                // File.Exists. The item added to preprocessOutput keeps the path as returned,
                // together with a copy of the source's metadata.
                string finalPath = Path.GetFullPath(outputFile);
                source.SetMetadata("PreprocessOutputFile", finalPath);
                // Then pass along some placeholder to be filtered out later.
                ITaskItem preProcessingOutput = new TaskItem(outputFile);
                source.CopyMetadataTo(preProcessingOutput);
                preprocessOutputItems.Add(preProcessingOutput);
            }

            // Replaced rather than appended, so preprocessOutput matches the current Sources
            // one-to-one after each call.
            preprocessOutput = preprocessOutputItems.ToArray();
        }

        /// <summary>
        /// Records, for each up-to-date source, the command line without the Sources part, followed
        /// by the source's upper-cased full path. A baseline of "/c /O2" and C:\src\a.cpp give "/c
        /// /O2 C:\SRC\A.CPP" under that source's rooting marker. Sources that fail the input filter
        /// lose their entry. Sources not in the list keep whatever entry the table already had.
        /// </summary>
        private void ConstructCommandTLog(ITaskItem[] upToDateSources, DependencyFilter inputFilter)
        {
            IDictionary<string, string> sourcesToCommands = MapSourcesToCommandLines();
            string baseline = GenerateCommandLineExceptSwitches(new String[] { "Sources" },
                CommandLineFormat.ForTracking, EscapeFormat.Default);

            // A null list leaves the table as read, and it is written back unchanged.
            if (upToDateSources != null)
            {
                // A list of the inputs which are clean.  This list will be generated even if the
                // sources are dirty.  We assume that because other switches are essentially barred in the
                // UI, there are no possible switches that will change without already having performed a
                // rebuild.  However, we strip out the rebuilt inputs here.
                foreach (ITaskItem item in upToDateSources)
                {
                    String fullPath = item.GetMetadata("FullPath");
                    // Filter out any inputs we don't want from command tracking.
                    if (inputFilter == null || inputFilter(fullPath) == true)
                    {
                        sourcesToCommands[FileTracker.FormatRootingMarker(item)] = baseline + " " + fullPath.ToUpperInvariant();
                    }
                    else
                    {
                        sourcesToCommands.Remove(FileTracker.FormatRootingMarker(item));
                    }
                }
            }

            WriteSourcesToCommandLinesTable(sourcesToCommands);
        }

        /// <summary>
        /// Directory prefixes whose written files are kept out of the write log. It stays null
        /// until a successful PostExecuteTool run adds the TEMP directory.
        /// </summary>
        private List<string> directoriesToFilterOut = null;

        /// <summary>
        /// Returns false to keep a written path out of the log. That covers paths starting with a
        /// directoriesToFilterOut entry (a plain case-insensitive string prefix), the listed
        /// extensions, files directly in the FLEXnet folder, and paths in
        /// trackedOutputFilesToRemove. Relies on PostExecuteTool having created that dictionary
        /// before SaveTlog calls it.
        /// </summary>
        private bool OutputDependencyFilter(string fullOutputPath)
        {
            // Filter out .tlh and .tli files and dlls.  These files (in general) won't exist the next
            // time we try to build (because the IDE deletes the entire directory tree dedicated for
            // intermediate results), and so tracking them will lead to a permanently dirty build.  However,
            // there are situations where an incremental compilation step directly touches those output
            // files.
            //
            // As a compromise, just filter them out from tracking.  All the other outputs will still be
            // tracked, but those ones will be discovered again as needed.
            if (directoriesToFilterOut != null &&
                directoriesToFilterOut.Any(elem => fullOutputPath.StartsWith(elem, StringComparison.OrdinalIgnoreCase)))
                return false;
            if (fullOutputPath.EndsWith(".TLH", StringComparison.OrdinalIgnoreCase) ||
                fullOutputPath.EndsWith(".TLI", StringComparison.OrdinalIgnoreCase) ||
                fullOutputPath.EndsWith(".DLL", StringComparison.OrdinalIgnoreCase) ||
                fullOutputPath.EndsWith(".DPI", StringComparison.OrdinalIgnoreCase) ||
                fullOutputPath.EndsWith(".SPI", StringComparison.OrdinalIgnoreCase) || isFlexNetFile(fullOutputPath))
            {
                return false;
            }

            return !trackedOutputFilesToRemove.ContainsKey(fullOutputPath);
        }

        // FlexNet files are installed in %PROGRAMDATA%\FlexNet
        // this function checks whether the output file being compared
        // is in the %PROGRAMDATA% folder
        private static bool isFlexNetFile(string fullOutputPath)
        {
            // Only the file's parent directory is compared, ignoring case, with the FLEXnet folder
            // under CommonApplicationData, so a file in a subfolder of it does not match. A path
            // with no parent directory yields null and no match.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FLEXnet");
            String flexNETDirectory = Path.GetDirectoryName(fullOutputPath);

            bool bIsFlexNetFile = String.Compare(flexNETDirectory, path, StringComparison.OrdinalIgnoreCase) == 0;
            return bIsFlexNetFile;
        }

        // Filters out input files that are part of the exclusion list we want
        // to keep out of dependency graph so that they don't end up in file
        // tracking logs
        Dictionary<string, ITaskItem> trackedInputFilesToRemove = null;
        Dictionary<string, ITaskItem> trackedOutputFilesToRemove = null;
        /// <summary>
        /// Keeps an input unless its full path appears in trackedInputFilesToRemove. That
        /// dictionary is null until PostExecuteTool fills it, so this filter can be used only after
        /// that point.
        /// </summary>
        private bool InputDependencyFilter(string fullInputPath)
        {
            return !trackedInputFilesToRemove.ContainsKey(fullInputPath);
        }


        /// <summary>
        /// Adds nothing to the base decision. ComputeOutOfDateSources calls it to choose between
        /// minimal and full rebuild.
        /// </summary>
        protected override bool ForcedRebuildRequired()
        {
            return base.ForcedRebuildRequired();
        }
        #endregion

        #region helper methods and properties

        /// <summary>
        /// Filled once by the constructor and returned as-is by SwitchOrderList; the base task
        /// reads it to order the command line.
        /// </summary>
        ArrayList switchOrderList;
        /// <summary>
        /// Directory switch with no switch text, so it adds no option of its own.
        /// EnsureTrailingSlash is applied on set, so a value like Debug\tlogs is stored as
        /// Debug\tlogs\ and TrackerIntermediateDirectory hands on the slashed form.
        /// </summary>
        public virtual string TrackerLogDirectory
        {
            get
            {
                if (IsPropertySet("TrackerLogDirectory") == true)
                {
                    return ActiveToolSwitches["TrackerLogDirectory"].Value;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("TrackerLogDirectory");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.Directory);
                property.DisplayName = "Tracker Log Directory";
                property.Description =
                    "Tracker Log Directory.";
                property.ArgumentRelationList = new ArrayList();
                property.Value = VCToolTask.EnsureTrailingSlash(value);
                ActiveToolSwitches.Add("TrackerLogDirectory", property);
                AddActiveSwitchToolValue(property);
            }
        }

        /// <summary>
        /// Patterns for the read logs. With the default tool name they are
        /// Intel.Build.ICXTasks.ICX.read.*.tlog (the runtime type's full name, so a subclass
        /// changes it), icx-cl.read.*.tlog, icx-cl.*.read.*.tlog and icx-cl-*.read.*.tlog. A
        /// different ToolExe changes the last three.
        /// </summary>
        protected override string[] ReadTLogNames
        {
            get
            {
                return new string[] {
                    GetType().FullName + ".read.*.tlog",
                    ToolNameWithoutExtension + ".read.*.tlog",
                    ToolNameWithoutExtension + ".*.read.*.tlog",
                    ToolNameWithoutExtension + "-*.read.*.tlog"};
            }
        }

        /// <summary>
        /// Same four shapes as ReadTLogNames with "write"; the base task reads these into
        /// TLogWriteFiles for the CanonicalTrackedOutputFiles views.
        /// </summary>
        protected override string[] WriteTLogNames
        {
            get
            {
                return new string[] {
                    GetType().FullName + ".write.*.tlog",
                    ToolNameWithoutExtension + ".write.*.tlog",
                    ToolNameWithoutExtension + ".*.write.*.tlog",
                    ToolNameWithoutExtension + "-*.write.*.tlog"};
            }
        }

        /// <summary>
        /// Same four shapes with "delete", built from the type name and ToolNameWithoutExtension.
        /// </summary>
        protected override string[] DeleteTLogNames
        {
            get
            {
                return new string[] {
                    GetType().FullName + ".delete.*.tlog",
                    ToolNameWithoutExtension + ".delete.*.tlog",
                    ToolNameWithoutExtension + ".*.delete.*.tlog",
                    ToolNameWithoutExtension + "-*.delete.*.tlog"};
            }
        }

        /// <summary>
        /// A single fixed command log, icx-cl.command.1.tlog by default, which ConstructCommandTLog
        /// and the preprocessing branch rewrite.
        /// </summary>
        protected override string CommandTLogName
        {
            get
            {
                return ToolNameWithoutExtension + ".command.1.tlog";
            }
        }

        /// <summary>
        /// Required item-array switch whose items are joined with spaces. AssignOutOfDateSources
        /// later swaps its TaskItemArray, so after ComputeOutOfDateSources has narrowed it the
        /// getter no longer returns the full project list.
        /// </summary>
        [Required]
        public virtual ITaskItem[] Sources
        {
            get
            {
                if (IsPropertySet("Sources") == true)
                {
                    return ActiveToolSwitches["Sources"].TaskItemArray;
                }
                return null;
            }
            set
            {
                ActiveToolSwitches.Remove("Sources");
                ToolSwitch property = new ToolSwitch(ToolSwitchType.ITaskItemArray);
                property.Separator = " ";
                property.Required = true;
                property.ArgumentRelationList = new ArrayList();
                property.TaskItemArray = value;
                ActiveToolSwitches.Add("Sources", property);
                AddActiveSwitchToolValue(property);
            }
        }

        private string[] objectFiles;
        /// <summary>
        /// Output parameter that ComputeObjectFiles fills with one object path per source, in
        /// Sources order.
        /// </summary>
        [Output]
        public string[] ObjectFiles
        {
            get { return objectFiles; }
            set { objectFiles = value; }
        }

        /// <summary>
        /// The executable started by the tracked launch unless ToolExe overrides it.
        /// </summary>
        protected override string ToolName
        {
            get { return "icx-cl.exe"; }
        }

        /// <summary>
        /// Strips the extension from ToolExe when one is given, otherwise from ToolName, so ToolExe
        /// my-cc.exe gives my-cc and the default gives icx-cl. All TLog names derive from this.
        /// </summary>
        string ToolNameWithoutExtension
        {
            get
            {
                if (!String.IsNullOrEmpty(ToolExe))
                {
                    // Allow others to specify their own exe name
                    return Path.GetFileNameWithoutExtension(ToolExe);
                }
                return Path.GetFileNameWithoutExtension(ToolName);
            }
        }

        /// <summary>
        /// Returns the slashed TrackerLogDirectory, or an empty string when that property was never
        /// assigned.
        /// </summary>
        protected override string TrackerIntermediateDirectory
        {
            get
            {
                if (TrackerLogDirectory != null)
                {
                    return TrackerLogDirectory;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Follows the current Sources switch, so it reflects any narrowing done by
        /// AssignOutOfDateSources.
        /// </summary>
        protected override ITaskItem[] TrackedInputFiles
        {
            get { return this.Sources; }
        }

        /// <summary>
        /// Starts every command line with "/c " and then adds each non-blank extra option string
        /// followed by a space. ICXOptions -Qfoo and ICVSOptions /bar give "/c -Qfoo /bar ", and
        /// with both blank it is just "/c ".
        /// </summary>
        protected override string AlwaysAppend
        {
            get
            {
                string append = @"/c ";
                if (!string.IsNullOrWhiteSpace(ICXOptions))
                    append = append + ICXOptions + @" ";
                if (!string.IsNullOrWhiteSpace(ICVSOptions))
                    append = append + ICVSOptions + @" ";

                return append;
            }
        }

        /// <summary>
        /// Exposes the constructor-built list to the base task, which emits switches in this order.
        /// </summary>
        protected override ArrayList SwitchOrderList { get { return this.switchOrderList; } }

        // Contains all commands that are not supported by current version of compiler
        //
        private static readonly string[] unsupportedAdditionalOptions = new string[] {
            "/clr:nostdlib",
            "/d1clr:nostdlib"
        };

        /// <summary>
        /// Runs before the command line is generated, in a fixed order. First the other language's
        /// standard switch is pruned and unsupported text is removed from AdditionalOptions. Object
        /// file names are then computed from the current Sources and ObjectFileName, and the
        /// deferred setters are replayed. The base post-processing runs last.
        /// </summary>
        protected override void PostProcessSwitchList()
        {
            if (this.CompileAs != null && this.CompileAs.Equals("CompileAsC"))
            {
                this.ActiveToolSwitches.Remove("LanguageStandard");
            }
            else if (this.CompileAs != null && this.CompileAs.Equals("CompileAsCpp"))
            {
                this.ActiveToolSwitches.Remove("LanguageStandard_C");
            }

            // Removing unsuppported options from additional options field
            foreach (var additionalOption in unsupportedAdditionalOptions)
            {
                // Plain substring removal, so "/clr:nostdlib /O2" becomes " /O2". The
                // null-conditional keeps a null AdditionalOptions null. Neither entry contains the
                // other, so the loop order does not change the result.
                AdditionalOptions = AdditionalOptions?.Replace(additionalOption, "");
            }

            ComputeObjectFiles();

            try
            {
                // Replays deferred setters after the CompileAs pruning above. The finally clears
                // taskParamValues even when a setter throws, so the stored values are not replayed
                // on a later call.
                ReEvaluateParams();
            }
            finally
            {
                this.taskParamValues.Clear();
            }

            base.PostProcessSwitchList();
        }

        /// <summary>
        /// Removes the first /MP token, with any digits and one following space, before the command
        /// lines are compared, so a change in the parallel-build count alone does not make the
        /// recorded command line differ. "/c /MP4 /O2" becomes "/c /O2", and a trailing "/c /MP"
        /// becomes "/c ". Only the first occurrence is removed.
        /// </summary>
        public override string ApplyPrecompareCommandFilter(string commandLine)
        {
            string modifiedCommandLine = commandLine;
            // Eliminate instances of '/MP' and '/MP<number>' from the command line
            int mpIncrementalIndex = modifiedCommandLine.IndexOf("/MP", StringComparison.Ordinal);
            if (mpIncrementalIndex >= 0)
            {
                int mpSwitchEnd = modifiedCommandLine.IndexOf(' ', mpIncrementalIndex);
                if (mpSwitchEnd == -1)
                    mpSwitchEnd = modifiedCommandLine.Length;
                else mpSwitchEnd++;
                modifiedCommandLine = modifiedCommandLine.Remove(mpIncrementalIndex, mpSwitchEnd - mpIncrementalIndex);
            }
            return base.ApplyPrecompareCommandFilter(modifiedCommandLine);
        }
        #endregion

        #region SYCL Properties
        /// <summary>
        /// The SYCL properties all defer on their first assignment like the other
        /// compiler-dependent setters. On replay they take their switch text or map from
        /// SYCLProperties for the current Compiler through the helper methods below.
        /// </summary>
        public virtual bool EnableSyclOffload
        {
            get => GetBoolProperty("EnableSyclOffload");
            set
            {
                if (!taskParamValues.ContainsKey("EnableSyclOffload"))
                {
                    taskParamValues["EnableSyclOffload"] = value;
                    return;
                }

                SetBoolProperty("EnableSyclOffload", value, new ArrayList());
            }
        }
        /// <summary>
        /// Deferred boolean; on replay its switch text comes from SYCLProperties.GetSwitch for the
        /// current Compiler.
        /// </summary>
        public virtual bool EnableFPGACompilationAhead
        {
            get => GetBoolProperty("EnableFPGACompilationAhead");
            set
            {
                if (!taskParamValues.ContainsKey("EnableFPGACompilationAhead"))
                {
                    taskParamValues["EnableFPGACompilationAhead"] = value;
                    return;
                }

                SetBoolProperty("EnableFPGACompilationAhead", value, new ArrayList());
            }
        }
        /// <summary>
        /// Deferred map switch whose map comes from SYCLProperties. GenerateCommandsAccordingToType
        /// trims a -unknown-unknown-sycldevice suffix from the switch text it resolves to.
        /// </summary>
        public virtual string SpecifySyclTargets
        {
            get => GetEnumProperty("SpecifySyclTargets");
            set
            {
                if (!taskParamValues.ContainsKey("SpecifySyclTargets"))
                {
                    taskParamValues["SpecifySyclTargets"] = value;
                    return;
                }

                SetEnumProperty("SpecifySyclTargets", value, new ArrayList());
            }
        }
        /// <summary>
        /// Deferred. With Compiler COMPPRO2022 the replay builds no switch at all, so the getter
        /// returns null and nothing is emitted for this property.
        /// </summary>
        public virtual string SpecifySyclForceTarget
        {
            get => GetEnumProperty("SpecifySyclForceTarget");
            set
            {
                if (!taskParamValues.ContainsKey("SpecifySyclForceTarget"))
                {
                    taskParamValues["SpecifySyclForceTarget"] = value;
                    return;
                }

                if (!string.Equals(this.Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase))
                {
                    SetEnumProperty("SpecifySyclForceTarget", value, new ArrayList());
                }
            }
        }
        /// <summary>
        /// Free-text switch with no map. GenerateCommandsAccordingToType formats it the same way as
        /// SpecifyFrontendTargetOptionsForOpenMP.
        /// </summary>
        public virtual string SpecifySyclFrontendTargetOptions
        {
            get => GetStringProperty("SpecifySyclFrontendTargetOptions");
            set
            {
                if (!taskParamValues.ContainsKey("SpecifySyclFrontendTargetOptions"))
                {
                    taskParamValues["SpecifySyclFrontendTargetOptions"] = value;
                    return;
                }

                SetStringProperty("SpecifySyclFrontendTargetOptions", value, ToolSwitchType.String, null, new ArrayList());
            }
        }

        /// <summary>
        /// Deferred boolean; its switch text comes from SYCLProperties on replay.
        /// </summary>
        public virtual bool SYCLShowVerboseInformation
        {
            get => GetBoolProperty("SYCLShowVerboseInformation");
            set
            {
                if (!taskParamValues.ContainsKey("SYCLShowVerboseInformation"))
                {
                    taskParamValues["SYCLShowVerboseInformation"] = value;
                    return;
                }

                SetBoolProperty("SYCLShowVerboseInformation", value, new ArrayList());
            }
        }
        /// <summary>
        /// Deferred map switch; the map for the current Compiler comes from
        /// SYCLProperties.GetSwitchMap on replay.
        /// </summary>
        public virtual string FSYCLUnnamedLambda
        {
            get => GetEnumProperty("FSYCLUnnamedLambda");
            set
            {
                if (!taskParamValues.ContainsKey("FSYCLUnnamedLambda"))
                {
                    taskParamValues["FSYCLUnnamedLambda"] = value;
                    return;
                }

                SetEnumProperty("FSYCLUnnamedLambda", value, new ArrayList());
            }
        }
        /// <summary>
        /// Deferred map switch built through SetEnumProperty on replay.
        /// </summary>
        public virtual string FSYCLEarlyOptimizations
        {
            get => GetEnumProperty("FSYCLEarlyOptimizations");
            set
            {
                if (!taskParamValues.ContainsKey("FSYCLEarlyOptimizations"))
                {
                    taskParamValues["FSYCLEarlyOptimizations"] = value;
                    return;
                }

                SetEnumProperty("FSYCLEarlyOptimizations", value, new ArrayList());
            }
        }

        /// <summary>
        /// Deferred map switch built through SetEnumProperty on replay.
        /// </summary>
        public virtual string FSYCLDeadArgsOptimization
        {
            get => GetEnumProperty("FSYCLDeadArgsOptimization");
            set
            {
                if (!taskParamValues.ContainsKey("FSYCLDeadArgsOptimization"))
                {
                    taskParamValues["FSYCLDeadArgsOptimization"] = value;
                    return;
                }

                SetEnumProperty("FSYCLDeadArgsOptimization", value, new ArrayList());
            }
        }

        /// <summary>
        /// Special formatting for three switches; every other switch goes to the base formatter
        /// unchanged.
        /// </summary>
        protected override void GenerateCommandsAccordingToType(CommandLineBuilder builder, ToolSwitch toolSwitch, bool recursive, CommandLineFormat format, EscapeFormat escapeFormat)
        {
            if (toolSwitch.Name == "SpecifySyclTargets" && toolSwitch.SwitchValue.EndsWith("-unknown-unknown-sycldevice"))
            {
                // Cuts the switch text at the last occurrence of the suffix, which the EndsWith
                // check makes the trailing one, so X-unknown-unknown-sycldevice becomes X. The
                // change is written back into the switch itself, so a later call finds no suffix.
                toolSwitch.SwitchValue = toolSwitch.SwitchValue.Substring(0, toolSwitch.SwitchValue.LastIndexOf("-unknown-unknown-sycldevice"));
            }

            if (toolSwitch.Name == "SpecifySyclFrontendTargetOptions" || toolSwitch.Name == "SpecifyFrontendTargetOptionsForOpenMP")
            {
                // Values starting with spir64 are joined to the switch with '=' and no quoting, so
                // spir64_gen gives /Xopenmp-target-frontend=spir64_gen. Any other value loses all
                // leading and trailing double quotes and follows the switch after a space through
                // AppendSwitchIfNotNull, which quotes it again if needed. For example "\"-O3\""
                // gives /Xopenmp-target-frontend -O3.
                if (toolSwitch.Value.StartsWith("spir64"))
                {
                    builder.AppendSwitchUnquotedIfNotNull(toolSwitch.SwitchValue + "=", toolSwitch.Value);
                }
                else
                {
                    if (toolSwitch.Value.StartsWith("\""))
                    {
                        toolSwitch.Value = toolSwitch.Value.TrimStart('"');
                    }
                    if (toolSwitch.Value.EndsWith("\""))
                    {
                        toolSwitch.Value = toolSwitch.Value.TrimEnd('"');
                    }
                    builder.AppendSwitchIfNotNull(toolSwitch.SwitchValue + " ", toolSwitch.Value);
                }

            }
            else
            {
                base.GenerateCommandsAccordingToType(builder, toolSwitch, recursive, format, escapeFormat);
            }
        }

        /// <summary>
        /// False both when the switch was never assigned and when it holds false.
        /// </summary>
        private bool GetBoolProperty(string propertyName)
            => (IsPropertySet(propertyName) && ActiveToolSwitches[propertyName].BooleanValue);

        /// <summary>
        /// Builds a boolean switch whose text comes from SYCLProperties for this Compiler; a blank
        /// lookup leaves SwitchValue unset. A non-null reverseSwitchValue gives false its own text.
        /// The switch replaces any earlier one of the same name and is returned to the caller.
        /// </summary>
        private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList, string reverseSwitchValue)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch property = new ToolSwitch(ToolSwitchType.Boolean);
            property.ArgumentRelationList = argumentRelationList;
            if (!SYCLProperties.GetSwitch(propertyName, Compiler).IsNullOrWhiteSpace())
            {
                property.SwitchValue = SYCLProperties.GetSwitch(propertyName, Compiler);
            }

            if (reverseSwitchValue != null)
            {
                property.ReverseSwitchValue = reverseSwitchValue;
            }

            property.Name = propertyName;
            property.BooleanValue = value;
            ActiveToolSwitches.Add(propertyName, property);
            AddActiveSwitchToolValue(property);

            return property;
        }

        /// <summary>
        /// Same as the four-argument form with no reverse switch, so false emits nothing.
        /// </summary>
        private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList)
            => SetBoolProperty(propertyName, value, argumentRelationList, null);

        /// <summary>
        /// Returns the stored value word, or null when unset.
        /// </summary>
        private string GetEnumProperty(string propertyName)
        {
            if (IsPropertySet(propertyName) == true)
            {
                return ActiveToolSwitches[propertyName].Value;
            }

            return null;
        }

        /// <summary>
        /// Works like the hand-written map setters, but the map comes from
        /// SYCLProperties.GetSwitchMap for the current Compiler, so the same value can yield
        /// different switch text per version. Value keeps the original word for the getter.
        /// </summary>
        private void SetEnumProperty(string propertyName, string value, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
            toolSwitch.ArgumentRelationList = argumentRelationList;
            toolSwitch.SwitchValue = ReadSwitchMap(propertyName, SYCLProperties.GetSwitchMap(propertyName, Compiler), value);
            toolSwitch.Name = propertyName;
            toolSwitch.Value = value;
            toolSwitch.MultipleValues = true;
            ActiveToolSwitches.Add(propertyName, toolSwitch);
            AddActiveSwitchToolValue(toolSwitch);
        }

        /// <summary>
        /// Returns the stored array, or null when unset.
        /// </summary>
        private string[] GetStringArrayProperty(string propertyName)
        {
            if (IsPropertySet(propertyName) == true)
            {
                return ActiveToolSwitches[propertyName].StringList;
            }

            return null;
        }

        /// <summary>
        /// The separator is appended to the switch text itself, so a switch -x with ':' becomes
        /// -x:. SetStringProperty instead stores its separator in the Separator property. A blank
        /// SYCLProperties lookup leaves SwitchValue unset and ignores the separator.
        /// </summary>
        private void SetStringArrayProperty(string propertyName, string[] value, string seperator, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch property = new ToolSwitch(ToolSwitchType.StringArray);
            property.ArgumentRelationList = argumentRelationList;
            if (!SYCLProperties.GetSwitch(propertyName, Compiler).IsNullOrWhiteSpace())
            {
                string temp = null;
                temp = SYCLProperties.GetSwitch(propertyName, Compiler);
                if (seperator != null)
                {
                    temp += seperator;
                }
                property.SwitchValue = temp;
            }
            property.Name = propertyName;
            property.StringList = value;
            ActiveToolSwitches.Add(propertyName, property);
            AddActiveSwitchToolValue(property);
        }

        /// <summary>
        /// Same as the four-argument form with no separator appended to the switch text.
        /// </summary>
        private void SetStringArrayProperty(string propertyName, string[] value, ArrayList argumentRelationList) => SetStringArrayProperty(propertyName, value, null, argumentRelationList);

        /// <summary>
        /// Returns the stored string, or null when unset.
        /// </summary>
        private string GetStringProperty(string propertyName)
        {
            if (IsPropertySet(propertyName) == true)
            {
                return ActiveToolSwitches[propertyName].Value;
            }

            return null;
        }

        /// <summary>
        /// The switch type is chosen by the caller, for example String or File. The switch text
        /// comes from SYCLProperties when that lookup is non-blank, and a non-null separator is
        /// stored in Separator.
        /// </summary>
        private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, string seperator, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch property = new ToolSwitch(switchType);
            property.ArgumentRelationList = argumentRelationList;
            if (!SYCLProperties.GetSwitch(propertyName, Compiler).IsNullOrWhiteSpace())
            {
                property.SwitchValue = SYCLProperties.GetSwitch(propertyName, Compiler);
            }

            if (seperator != null)
            {
                property.Separator = seperator;
            }
            property.Name = propertyName;
            property.Value = value;
            ActiveToolSwitches.Add(propertyName, property);
            AddActiveSwitchToolValue(property);
        }

        /// <summary>
        /// Same as the five-argument form with the Separator left at its default.
        /// </summary>
        private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, ArrayList argumentRelationList) => SetStringProperty(propertyName, value, switchType, null, argumentRelationList);

        /// <summary>
        /// Returns the stored item array, or null when unset.
        /// </summary>
        private ITaskItem[] GetTaskItemArrayProperty(string propertyName)
        {
            if (IsPropertySet(propertyName) == true)
            {
                return ActiveToolSwitches[propertyName].TaskItemArray;
            }

            return null;
        }

        /// <summary>
        /// Consults no SYCLProperties lookup: the switch holds only the items, the optional
        /// separator, the Required flag and the relations, under the given property name in
        /// ActiveToolSwitches.
        /// </summary>
        private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, string seperator,
                                              bool required, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch property = new ToolSwitch(switchType);
            if (seperator != null)
            {
                property.Separator = seperator;
            }
            property.Required = required;
            property.ArgumentRelationList = argumentRelationList;
            property.TaskItemArray = value;
            ActiveToolSwitches.Add(propertyName, property);
            AddActiveSwitchToolValue(property);
        }

        /// <summary>
        /// Same as the six-argument form with the Separator left at its default.
        /// </summary>
        private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType,
                                              bool required, ArrayList argumentRelationList) => SetTaskItemArrayProperty(propertyName, value, switchType, null, required, argumentRelationList);
        #endregion
    }
}
