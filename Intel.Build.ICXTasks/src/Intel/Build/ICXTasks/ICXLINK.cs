/*
 * Configures a build tool task that runs a compiler driver as the linker. Each property setter
 * turns a build property into a ToolSwitch in ActiveToolSwitches. The SwitchOrderList override
 * returns an order built in the constructor: driver-side switches (sources, IPO, OpenMP,
 * profiling, SYCL options) first, then the inherited linker switch names.
 * GenerateCommandsAccordingToType inserts a single /link marker before the first linker switch it
 * emits. Many SYCL and offload setters only record their first assignment in taskParamValues and
 * build a switch on a later one. PostProcessSwitchList strips /link from AdditionalOptions, and
 * the tlog overrides supply the file-name patterns used for file tracking.
 */
using System;
using Microsoft.Build.Utilities;
using Microsoft.Build.Framework;
using Microsoft.Build.CPPTasks;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Text.RegularExpressions;


namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// Extends the inherited linker task and reuses its switch order as the tail of this task's own
    /// order, so every inherited linker switch still appears, after the driver-side switches.
    /// </summary>
    public class ICXLINK : XILINK
    {
        /// <summary>
        /// switchOrderList is the full order handed out through SwitchOrderList.
        /// linkerSwitchOrderList holds the inherited names minus the excluded ones, and decides
        /// which switches trigger the /link marker. dpcppPropsList names the SYCL properties
        /// spliced into the middle of the order.
        /// </summary>
        private ArrayList
            switchOrderList,
            linkerSwitchOrderList,
            dpcppPropsList;

        /// <summary>
        /// Order matters in this constructor. dpcppPropsList must be filled before the AddRange at
        /// the end copies it. The excluded names must be removed from linkerSwitchOrderList before
        /// it is appended; otherwise they would appear twice in the order and would also count as
        /// linker switches when the command line is generated.
        /// </summary>
        public ICXLINK()
        {
            switchOrderList = new ArrayList();
            dpcppPropsList = new ArrayList();

            // These SYCL property names are used only to be spliced into switchOrderList after the
            // OpenMP and profiling switches, and before the linker section.
            dpcppPropsList.Add("SYCLShowVerboseInformation");
            dpcppPropsList.Add("SpecifySyclLink");
            dpcppPropsList.Add("SpecifySyclBackendTargetOptions");
            dpcppPropsList.Add("SpecifySyclLinkerTargetOption");
            dpcppPropsList.Add("SpecifyDevCmplAdditionalOptions");
            dpcppPropsList.Add("EnableSyclOffload");
            dpcppPropsList.Add("SpecifySyclTargets");
            dpcppPropsList.Add("SpecifySyclForceTarget");
            dpcppPropsList.Add("EnableFPGACompilationAhead");
            dpcppPropsList.Add("EnableLinkDeviceLibraries");
            dpcppPropsList.Add("DisableLinkDeviceLibraries");
            dpcppPropsList.Add("ExposeExportedSymbols");
            dpcppPropsList.Add("SpecifyCPUTargetForAOT");
            dpcppPropsList.Add("SpecifyGPUTargetForAOT");

            // Takes the inherited order as the linker section. The five names below are pulled out
            // of it. AlwaysAppend, Sources and LinkingLineGeneratedByMKLLinkTool are re-added at
            // the front, so they never trigger /link. LlvmTransitionalOption and
            // LinkTimeOptimization are not re-added, so they appear nowhere in switchOrderList.
            linkerSwitchOrderList = base.SwitchOrderList;
            string[] excludedSwitches = {"AlwaysAppend", "Sources", "LlvmTransitionalOption", "LinkingLineGeneratedByMKLLinkTool", "LinkTimeOptimization"};
            foreach (var excludedSwitch in excludedSwitches)
            {
                // The Contains check makes each removal conditional. ArrayList.Remove drops only
                // the first match, so a name that occurred twice in the inherited list would keep
                // one copy in the linker section.
                if (linkerSwitchOrderList.Contains(excludedSwitch))
                {
                    linkerSwitchOrderList.Remove(excludedSwitch);
                }
            }

            // Driver-side section. None of these names is in linkerSwitchOrderList, so they are
            // emitted without the /link marker, and they come before every linker switch in the
            // final order.
            switchOrderList.Add("AlwaysAppend");
            switchOrderList.Add("Sources");
            switchOrderList.Add("InterproceduralOptimizationICX");
            switchOrderList.Add("OpenMP");
            switchOrderList.Add("OpenMPOffloading");
            switchOrderList.Add("SpecifyBackendTargetOptionsForOpenMP");
            switchOrderList.Add("SpecifyLinkerTargetOptionForOpenMP");
            switchOrderList.Add("HWPGOProfile");
            switchOrderList.Add("HWPGOOptimize");
            switchOrderList.Add("LinkingLineGeneratedByMKLLinkTool");
            switchOrderList.Add("EnableLinkDeviceLibForOpenMP");
            switchOrderList.Add("DisableLinkDeviceLibForOpenMP");
            switchOrderList.Add("SpecifyBuffersSizeForOpenMP");
            // The SYCL names follow the driver-side switches, and the remaining inherited linker
            // names close the list. For example, the order starts AlwaysAppend, Sources,
            // InterproceduralOptimizationICX, OpenMP and ends with the last inherited name that
            // survived the exclusions.
            switchOrderList.AddRange(dpcppPropsList);
            switchOrderList.AddRange(linkerSwitchOrderList);
        }

        //WPF-->Linker-->Intel_DPCPP_Settings---Start

        /// <summary>
        /// Values: [EnableLinkDeviceLib]
        /// Method to enable the linking of the fallback device libraries for Intel&#174; Data Parallel C++.  
        /// This option allows the linker to link in additional libraries that may be required for functionality or performance in Intel&#174; Data Parallel C++. 
        /// </summary>
        public virtual string EnableLinkDeviceLibForOpenMP
        {
            // Returns null when no switch of this name is active, so an unset property can be told
            // apart from one set to an empty string.
            get
            {
                if (IsPropertySet("EnableLinkDeviceLibForOpenMP"))
                {
                    return ActiveToolSwitches["EnableLinkDeviceLibForOpenMP"].Value;
                }

                return null;
            }

            // Each assignment replaces any earlier switch of this name: the old entry is removed
            // before the new one is added, so repeated assignment leaves a single entry. The File
            // switch keeps the fixed flag text in SwitchValue, the assigned value in Value, and
            // sets Separator to =.
            set
            {
                ActiveToolSwitches.Remove("EnableLinkDeviceLibForOpenMP");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = "=";
                toolSwitch.DisplayName = "Enable linking of the device libraries for OpenMP offload";
                toolSwitch.Description = "";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "-fopenmp-device-lib";
                toolSwitch.Name = "EnableLinkDeviceLibForOpenMP";
                toolSwitch.Value = value;
                ActiveToolSwitches.Add("EnableLinkDeviceLibForOpenMP", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }

        /// <summary>
        /// Values: [DisableLinkDeviceLib]
        /// Method to disable the linking of the fallback device libraries for Intel&#174; Data Parallel C++.  
        /// This option allows the linker to link in additional libraries that may be required for functionality or performance in Intel&#174; Data Parallel C++. 
        /// </summary>
        public virtual string DisableLinkDeviceLibForOpenMP
        {
            get
            {
                if (IsPropertySet("DisableLinkDeviceLibForOpenMP"))
                {
                    return ActiveToolSwitches["DisableLinkDeviceLibForOpenMP"].Value;
                }

                return null;
            }

            set
            {
                // Mirrors EnableLinkDeviceLibForOpenMP with the negated flag. Neither setter
                // removes the other's switch, so both names can be active at the same time, and
                // both sit next to each other in the driver-side order.
                ActiveToolSwitches.Remove("DisableLinkDeviceLibForOpenMP");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.File);
                toolSwitch.Separator = "=";
                toolSwitch.DisplayName = "Disable linking of the device libraries for OpenMP offload";
                toolSwitch.Description = "";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "-fno-openmp-device-lib";
                toolSwitch.Name = "DisableLinkDeviceLibForOpenMP";
                toolSwitch.Value = value;
                ActiveToolSwitches.Add("DisableLinkDeviceLibForOpenMP", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }

        /// <summary>
        /// Values: [BuffersSizeOpenMP]
        /// Method to select the buffer size for OpenMP offloading. 
        /// </summary>
        public virtual string SpecifyBuffersSizeForOpenMP
        {
            get
            {
                if (IsPropertySet("SpecifyBuffersSizeForOpenMP"))
                {
                    return ActiveToolSwitches["SpecifyBuffersSizeForOpenMP"].Value;
                }

                return null;
            }

            set
            {
                // ReadSwitchMap receives the property name, the two-row table and the incoming
                // value, and its result becomes SwitchValue. Value keeps the raw choice name. The
                // Default row pairs with an empty string, and 4GB pairs with the buffer-size flag.
                ActiveToolSwitches.Remove("SpecifyBuffersSizeForOpenMP");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = ReadSwitchMap("SpecifyBuffersSizeForOpenMP", new string[][]
                {
                    new string[]
                    {
                        "Default",
                        ""
                    },
                    new string[]
                    {
                        "4GB",
                        "/Qopenmp-target-buffers:4GB"
                    },
                }, value);

                toolSwitch.Name = "SpecifyBuffersSizeForOpenMP";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                ActiveToolSwitches.Add("SpecifyBuffersSizeForOpenMP", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }

        /// <summary>
        /// Method to specify the interprocedural optimization setting for linker.
        /// </summary>
        public bool InterproceduralOptimizationICX
        {
            get
            {
                // Yields false both when the switch is unset and when it is set to false. The &&
                // short-circuit keeps the ActiveToolSwitches lookup from running when the property
                // was never set.
                return IsPropertySet("InterproceduralOptimizationICX") && ActiveToolSwitches["InterproceduralOptimizationICX"].BooleanValue;
            }

            set
            {
                // Builds a Boolean switch carrying /Qipo as SwitchValue, with BooleanValue holding
                // the assigned flag. No ReverseSwitchValue is given, so there is no separate text
                // for the false case.
                ActiveToolSwitches.Remove("InterproceduralOptimizationICX");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Interprocedural Optimization";
                toolSwitch.Description = "Enables interprocedural optimization between files.     (" + "/Qipo" + ")";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.SwitchValue = "/Qipo";
                toolSwitch.Name = "InterproceduralOptimizationICX";
                toolSwitch.BooleanValue = value;
                ActiveToolSwitches.Add("InterproceduralOptimizationICX", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }


        #region OpenMP


        /// <summary>
        /// Values is [E]
        /// [/Qiopenmp]
        /// Method to specify the -Qiopenmp option.   
        /// </summary>
        public virtual string OpenMP
        {
            get
            {
                if (IsPropertySet("OpenMP"))
                {
                    return ActiveToolSwitches["OpenMP"].Value;
                }

                return null;
            }

            set
            {
                // Replaces any earlier OpenMP switch. The choice name passes through ReadSwitchMap
                // with the two-row table below: None pairs with an empty string and
                // GenerateParallelCode with /Qiopenmp. Value keeps the raw choice name, so the
                // getter returns what was assigned rather than the flag.
                ActiveToolSwitches.Remove("OpenMP");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "OpenMP Support";
                toolSwitch.Description = "Enable OpenMP language extensions.     (" + "/Qiopenmp" + ")";
                toolSwitch.ArgumentRelationList = new ArrayList();
                string[][] openMPMap = new string[][]{
                                    new string[] {
                                            "None",
                                            ""},
                                    new string[]
                                    {
                                        "GenerateParallelCode",
                                        "/Qiopenmp",
                                    }};
                toolSwitch.SwitchValue = ReadSwitchMap("OpenMP", openMPMap, value);

                toolSwitch.Name = "OpenMP";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                ActiveToolSwitches.Add("OpenMP", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }

        /// <summary>
        /// Values is [H]
        /// [/Qopenmp-targets]
        /// Method to specify the /Qopenmp-targets: option.     
        /// </summary>
        public virtual string OpenMPOffloading
        {
            get
            {
                if (IsPropertySet("OpenMPOffloading"))
                {
                    return ActiveToolSwitches["OpenMPOffloading"].Value;
                }

                return null;
            }

            set
            {
                ActiveToolSwitches.Remove("OpenMPOffloading");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.DisplayName = "Enables OpenMP offloading";
                toolSwitch.Description = "Enables OpenMP offloading support for Intel(R) GPUs.     (" + "/Qopenmp-targets:spir64" + ")";
                toolSwitch.ArgumentRelationList = new ArrayList();
                // Each offloading choice pairs with one /Qopenmp-targets form. For example,
                // GenerateSPIR64GPU pairs with the spir64_gen target, GenerateSPIR64CPU with
                // spir64_x86_64, and None with an empty string.
                string[][] offloadingMap = new string[][]{
                                    new string[] {
                                            "None",
                                            ""},
                                    new string[] {
                                            "GenerateSPIR64Fat",
                                            "/Qopenmp-targets:spir64"},
                                    new string[] {
                                            "GenerateSPIR64CPU",
                                            "/Qopenmp-targets:spir64_x86_64"},
                                    new string[] {
                                            "GenerateSPIR64GPU",
                                            "/Qopenmp-targets:spir64_gen"},

                };

                toolSwitch.SwitchValue = ReadSwitchMap("OpenMPOffloading", offloadingMap, value);

                toolSwitch.Name = "OpenMPOffloading";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                ActiveToolSwitches.Add("OpenMPOffloading", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }
        #endregion


        /// <summary>
        /// Method to specify the whole program setting for linker.
        /// </summary>
        public bool InterproceduralOptimization
        {
            get
            {
                // Same rule as InterproceduralOptimizationICX: false when unset, and the lookup is
                // guarded by IsPropertySet.
                return IsPropertySet("InterproceduralOptimization") && ActiveToolSwitches["InterproceduralOptimization"].BooleanValue;
            }

            set
            {
                // Unlike InterproceduralOptimizationICX, only ReverseSwitchValue (/qnoipo) is
                // assigned here, and SwitchValue stays at the ToolSwitch default. The constructor
                // adds only the ICX name explicitly, so this name is in switchOrderList only if
                // the inherited list contains it.
                ActiveToolSwitches.Remove("InterproceduralOptimization");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
                toolSwitch.DisplayName = "Interprocedural Optimization";
                toolSwitch.Description = "Enables interprocedural optimization between files.     (" + "/q[no]ipo" + ")";
                toolSwitch.ArgumentRelationList = new ArrayList();
                toolSwitch.ReverseSwitchValue = "/qnoipo";
                toolSwitch.Name = "InterproceduralOptimization";
                toolSwitch.BooleanValue = value;
                ActiveToolSwitches.Add("InterproceduralOptimization", toolSwitch);
                AddActiveSwitchToolValue(toolSwitch);
            }
        }

        #region SYCLProperties
        /// <summary>
        /// Values is [SYCLShowVerboseInformation]
        /// [-Qsycl-verbose]
        /// Method to specify the -Qsycl-verbose option.  When specified, will display verbose output during DPCPP device code offloading.
        /// </summary>
        public virtual bool SYCLShowVerboseInformation
        {
            get
            {
                // GetBoolProperty yields false until an active switch exists for this name.
                return GetBoolProperty("SYCLShowVerboseInformation");
            }

            set
            {
                // Two-step pattern shared by most SYCL setters. When taskParamValues lacks the
                // key, the value is only recorded there and no switch is built. Once the key is
                // present, a later assignment goes through SetBoolProperty, which builds and
                // activates the switch.
                if (!taskParamValues.ContainsKey("SYCLShowVerboseInformation"))
                {
                    taskParamValues["SYCLShowVerboseInformation"] = value;
                }
                else
                {
                    SetBoolProperty("SYCLShowVerboseInformation", value, new ArrayList());
                }
            }
        }

        /// <summary>
        /// Values is [SpecifySyclLink]
        /// [-Xsycl-target-linker]
        /// Method to specify the option to perform link step in sycl
        /// </summary>
        public virtual bool SpecifySyclLink
        {
            get
            {
                return GetBoolProperty("SpecifySyclLink");
            }

            set
            {
                // Same two-step pattern: the first assignment goes into taskParamValues, and later
                // ones build the Boolean switch through SetBoolProperty.
                if (!taskParamValues.ContainsKey("SpecifySyclLink"))
                {
                    taskParamValues["SpecifySyclLink"] = value;
                }
                else
                {
                    SetBoolProperty("SpecifySyclLink", value, new ArrayList());
                }
            }
        }

        /// <summary>
        /// Values is [DeviceCompilerBackendOptions]
        /// [-Xsycl-target-backend]
        /// Method to specify option for device-side SYCL compilation.
        /// </summary>
        public virtual string SpecifySyclBackendTargetOptions
        {
            get
            {
                return GetStringProperty("SpecifySyclBackendTargetOptions");
            }

            set
            {
                // After the first recorded assignment, SetStringProperty builds a String switch
                // whose text comes from SYCLProperties.GetSwitch for the current Compiler. The
                // null separator leaves Separator at its default. GenerateCommandsAccordingToType
                // later trims quotes from this value and chooses between a space join and an =
                // join.
                if (!taskParamValues.ContainsKey("SpecifySyclBackendTargetOptions"))
                {
                    taskParamValues["SpecifySyclBackendTargetOptions"] = value;
                }
                else
                {
                    SetStringProperty("SpecifySyclBackendTargetOptions", value, ToolSwitchType.String, null, new ArrayList());
                }
            }
        }

        /// <summary>
        /// Values is [DeviceCompilerLinkerOptions]
        /// [-Xsycl-target-linker]
        /// Method to specify option to link device code to SYCL.
        /// </summary>
        public virtual string SpecifySyclLinkerTargetOption
        {
            get
            {
                return GetStringProperty("SpecifySyclLinkerTargetOption");
            }

            set
            {
                // Same two-step pattern as SpecifySyclBackendTargetOptions. This value is also
                // handled by the special quoting path in GenerateCommandsAccordingToType.
                if (!taskParamValues.ContainsKey("SpecifySyclLinkerTargetOption"))
                {
                    taskParamValues["SpecifySyclLinkerTargetOption"] = value;
                }
                else
                {
                    SetStringProperty("SpecifySyclLinkerTargetOption", value, ToolSwitchType.String, null, new ArrayList());
                }
            }
        }

        /// <summary>
        /// Values: [BackendTargetOptionsOpenMP]
        /// [-Xopenmp-target-backend]
        /// Method to set a target specific option for the OpenMP offload. 
        /// </summary>
        public virtual string SpecifyBackendTargetOptionsForOpenMP
        {
            get
            {
                if (IsPropertySet("SpecifyBackendTargetOptionsForOpenMP"))
                {
                    return ActiveToolSwitches["SpecifyBackendTargetOptionsForOpenMP"].Value;
                }
                return null;
            }
            set
            {
                //if property exists in taskParamValues,setproperty, otherwise adding in taskParamValues
                if (!taskParamValues.ContainsKey("SpecifyBackendTargetOptionsForOpenMP"))
                {
                    taskParamValues["SpecifyBackendTargetOptionsForOpenMP"] = value;
                }
                else
                {
                    // The flag prefix depends on Compiler: the two listed values get the dash
                    // form, and any other value, including null, gets the slash form.
                    // string.Equals with OrdinalIgnoreCase matches regardless of letter case and
                    // returns false rather than throwing when Compiler is null.
                    ActiveToolSwitches.Remove("SpecifyBackendTargetOptionsForOpenMP");
                    ToolSwitch sw = new ToolSwitch(ToolSwitchType.String);
                    sw.ArgumentRelationList = new ArrayList();
                    if (string.Equals(Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase) || string.Equals(Compiler, "COMPPRO2023", StringComparison.OrdinalIgnoreCase))
                        sw.SwitchValue = "-Xopenmp-target-backend"; //WIN switch
                    else
                        sw.SwitchValue = "/Xopenmp-target-backend";
                    sw.Name = "SpecifyBackendTargetOptionsForOpenMP";
                    sw.Value = value;
                    ActiveToolSwitches.Add("SpecifyBackendTargetOptionsForOpenMP", sw);
                    AddActiveSwitchToolValue(sw);
                }
            }
        }

        /// <summary>
        /// Values: [LinkerTargetOptionOpenMP]
        /// [-Xopenmp-target-linker]
        /// Method to set a target specific option for the linker step of OpenMP offload. 
        /// </summary>
        public virtual string SpecifyLinkerTargetOptionForOpenMP
        {
            get
            {
                if (IsPropertySet("SpecifyLinkerTargetOptionForOpenMP"))
                {
                    return ActiveToolSwitches["SpecifyLinkerTargetOptionForOpenMP"].Value;
                }
                return null;
            }
            set
            {
                if (!taskParamValues.ContainsKey("SpecifyLinkerTargetOptionForOpenMP"))
                {
                    taskParamValues["SpecifyLinkerTargetOptionForOpenMP"] = value;
                }
                else
                {
                    // Same construction as the backend option above, with the linker form of the
                    // target flag and the same Compiler-dependent choice of dash or slash prefix.
                    ActiveToolSwitches.Remove("SpecifyLinkerTargetOptionForOpenMP");
                    ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                    toolSwitch.ArgumentRelationList = new ArrayList();
                    if (string.Equals(Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase) ||  string.Equals(Compiler, "COMPPRO2023", StringComparison.OrdinalIgnoreCase))
                        toolSwitch.SwitchValue = "-Xopenmp-target-linker"; //WIN switch
                    else
                        toolSwitch.SwitchValue = "/Xopenmp-target-linker";
                    toolSwitch.Name = "SpecifyLinkerTargetOptionForOpenMP";
                    toolSwitch.Value = value;
                    ActiveToolSwitches.Add("SpecifyLinkerTargetOptionForOpenMP", toolSwitch);
                    AddActiveSwitchToolValue(toolSwitch);
                }
            }
        }

        /// <summary> 
        /// Values is [AdditionalOptions]
        /// [String]
        /// Method to specify additional linker options.
        /// </summary>
        public virtual string[] SpecifyDevCmplAdditionalOptions
        {
            get
            {
                return GetStringArrayProperty("SpecifyDevCmplAdditionalOptions");
            }

            set
            {
                // Sets the switch directly on every assignment, without the taskParamValues step.
                // The empty separator is appended to the looked-up switch text, so it leaves that
                // text unchanged. The array is stored as given in StringList.
                SetStringArrayProperty("SpecifyDevCmplAdditionalOptions", value, "", new ArrayList());
            }
        }
        
        /// <summary>
        /// Maps the profiling choice to a /fprofile-sample-generate form through ReadSwitchMap. For
        /// example, Default yields the bare flag and MedFidelity yields the med-fidelity variant.
        /// The raw choice stays in Value.
        /// </summary>
        public virtual string HWPGOProfile
        {
            get
            {
                if (IsPropertySet("HWPGOProfile"))
                {
                    return ActiveToolSwitches["HWPGOProfile"].Value;
                }

                return null;
            }

            set
            {
                ActiveToolSwitches.Remove("HWPGOProfile");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                string[][] profileMap = new string[][]{
                                    new string[] {
                                            "Default",
                                            "/fprofile-sample-generate"},
                                    new string[] {
                                            "KeepAllOpt",
                                            "/fprofile-sample-generate=keep-all-opt"},
                                    new string[] {
                                            "MedFidelity",
                                            "/fprofile-sample-generate=med-fidelity"},
                                    new string[] {
                                            "MaxFidelity",
                                            "/fprofile-sample-generate=max-fidelity"},
                                };

                toolSwitch.SwitchValue = ReadSwitchMap("HWPGOProfile", profileMap, value);
                toolSwitch.Name = "HWPGOProfile";
                toolSwitch.Value = value;
                toolSwitch.MultipleValues = true;
                ActiveToolSwitches.Add("HWPGOProfile", toolSwitch);
            }
        }

        /// <summary>
        /// There is no mapping table here: the assigned string becomes both the switch text and
        /// Value, so a caller passing a complete option has that exact text as SwitchValue.
        /// </summary>
        public virtual string HWPGOOptimize
        {
            get
            {
                if (IsPropertySet("HWPGOOptimize"))
                {
                    return ActiveToolSwitches["HWPGOOptimize"].Value;
                }

                return null;
            }

            set
            {
                ActiveToolSwitches.Remove("HWPGOOptimize");
                ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
                toolSwitch.Name = "HWPGOOptimize";
                toolSwitch.SwitchValue = value;
                toolSwitch.MultipleValues = true;
                toolSwitch.Value = value;
                ActiveToolSwitches.Add("HWPGOOptimize", toolSwitch);
            }
        }

        /// <summary>
        /// Values: [OffloadToDevice]
        /// Method to enable device offload for Intel&#174; Data Parallel C++.
        /// </summary>
        public virtual bool EnableSyclOffload
        {
            get
            {
                return GetBoolProperty("EnableSyclOffload");
            }

            set
            {
                // Same two-step pattern: the value is recorded in taskParamValues first, and a
                // Boolean switch is built on a later assignment.
                if (!taskParamValues.ContainsKey("EnableSyclOffload"))
                {
                    taskParamValues["EnableSyclOffload"] = value;
                }
                else
                {
                    SetBoolProperty("EnableSyclOffload", value, new ArrayList());
                }
            }
        }

        /// <summary> 
        /// Values is [DeviceCompilerTargets]
        /// [enumeration] 
        /// Method to specify the -Xsycl-target-backend option.   
        /// </summary>
        public virtual string SpecifySyclTargets
        {
            get
            {
                // GetEnumProperty returns the stored choice name, not the flag text that the
                // mapping produced.
                return GetEnumProperty("SpecifySyclTargets");
            }

            set
            {
                // Same two-step pattern. On later assignments SetEnumProperty maps the choice
                // through the table for the current Compiler. GenerateCommandsAccordingToType
                // later removes the -unknown-unknown-sycldevice suffix from the mapped text.
                if (!taskParamValues.ContainsKey("SpecifySyclTargets"))
                {
                    taskParamValues["SpecifySyclTargets"] = value;
                }
                else
                {
                    SetEnumProperty("SpecifySyclTargets", value, new ArrayList());
                }
            }
        }

        /// <summary> 
        /// Values is [ForceTarget]
        /// [enumeration] 
        /// Method to specify compilation target when multiple sycl targets are specified 
        /// </summary>
        public virtual string SpecifySyclForceTarget
        {
            get
            {
                return GetEnumProperty("SpecifySyclForceTarget");
            }

            set
            {
                // The first assignment records the value in taskParamValues. Later assignments
                // build the switch only when Compiler is not one specific value, compared
                // case-insensitively. For that value, an assignment after the first leaves any
                // earlier switch of this name unchanged.
                if (!taskParamValues.ContainsKey("SpecifySyclForceTarget"))
                {
                    taskParamValues["SpecifySyclForceTarget"] = value;
                }
                else if (!string.Equals(Compiler, "COMPPRO2022", StringComparison.OrdinalIgnoreCase))
                {
                    SetEnumProperty("SpecifySyclForceTarget", value, new ArrayList());
                }
            }
        }

        /// <summary>
        /// Values is [GenerateFPGAIntermediateFileOnly]
        /// [-fsycl-link=early]
        /// Method to specify the option to generate an intermediate file only for FPGA AoT.
        /// </summary>
        public virtual bool EnableFPGACompilationAhead
        {
            get
            {
                return GetBoolProperty("EnableFPGACompilationAhead");
            }
            set
            {
                // Sets the switch directly, without the taskParamValues step, so every assignment
                // produces an active switch immediately.
                SetBoolProperty("EnableFPGACompilationAhead", value, new ArrayList());
            }
        }

        /// <summary>
        /// Values: [EnableLinkDeviceLib]
        /// Method to enable the linking of the fallback device libraries for Intel&#174; Data Parallel C++.  
        /// This option allows the linker to link in additional libraries that may be required for functionality or performance in Intel&#174; Data Parallel C++. 
        /// </summary>
        public virtual string EnableLinkDeviceLibraries
        {
            get
            {
                return GetStringProperty("EnableLinkDeviceLibraries");
            }

            set
            {
                // Builds a String switch with Separator set to =. Its text comes from
                // SYCLProperties.GetSwitch unless that lookup returns the dash sentinel. There is
                // no taskParamValues step.
                SetStringProperty("EnableLinkDeviceLibraries", value, ToolSwitchType.String, "=", new ArrayList());
            }
        }

        /// <summary>
        /// Values: [DisableLinkDeviceLib]
        /// Method to disable linking of the fallback device libraries for Intel&#174; Data Parallel C++.  
        /// This option allows the linker to link in additional libraries that may be required for functionality or performance in Intel&#174; Data Parallel C++. 
        /// </summary>
        public virtual string DisableLinkDeviceLibraries
        {
            get
            {
                return GetStringProperty("DisableLinkDeviceLibraries");
            }

            set
            {
                // Same construction as EnableLinkDeviceLibraries for the disabling property. The
                // two properties are independent, so both can be active together.
                SetStringProperty("DisableLinkDeviceLibraries", value, ToolSwitchType.String, "=",new ArrayList());
            }
        }

        /// <summary> 
        /// Values is [AotCpuTarget]
        /// [enumeration] 
        /// Method to specify the target cpu for AOT compilation.   
        /// </summary>
        public virtual string SpecifyCPUTargetForAOT
        {
            get
            {
                return GetEnumProperty("SpecifyCPUTargetForAOT");
            }

            set
            {
                // Same two-step pattern; later assignments map the CPU choice through the
                // Compiler-specific table in SetEnumProperty.
                if (!taskParamValues.ContainsKey("SpecifyCPUTargetForAOT"))
                {
                    taskParamValues["SpecifyCPUTargetForAOT"] = value;
                }
                else
                {
                    SetEnumProperty("SpecifyCPUTargetForAOT", value, new ArrayList());
                }
            }
        }
        
        /// <summary> 
        /// Values is [AotGpuTarget]
        /// [enumeration] 
        /// Method to specify the target gpu for AOT compilation.   
        /// </summary>
        public virtual string SpecifyGPUTargetForAOT
        {
            get
            {
                return GetEnumProperty("SpecifyGPUTargetForAOT");
            }

            set
            {
                // Same two-step pattern, using the GPU table from SYCLProperties.GetSwitchMap.
                if (!taskParamValues.ContainsKey("SpecifyGPUTargetForAOT"))
                {
                    taskParamValues["SpecifyGPUTargetForAOT"] = value;
                }
                else
                {
                    SetEnumProperty("SpecifyGPUTargetForAOT", value, new ArrayList());
                }
            }
        }

        /// <summary>
        /// Values is [EnableUseOfExposedSymbols]
        /// [-Xfsycl-unnamed-lambda]
        /// Method to specify the option to enable use of unnamed lambda.
        /// </summary>
        public virtual bool ExposeExportedSymbols
        {
            get
            {
                return GetBoolProperty("ExposeExportedSymbols");
            }
            set
            {
                // Same two-step pattern as the other Boolean SYCL properties.
                if (!taskParamValues.ContainsKey("ExposeExportedSymbols"))
                {
                    taskParamValues["ExposeExportedSymbols"] = value;
                }
                else
                {
                    SetBoolProperty("ExposeExportedSymbols", value, new ArrayList());
                }
            }
        }
        #endregion

        #region TLogs

        /// <summary>
        /// Read-log patterns cover four spellings: the full type name, and the tool's base name
        /// bare, with a dot infix, and with a hyphen infix. For a base name of X, the tool patterns
        /// are X.read.*.tlog, X.*.read.*.tlog and X-*.read.*.tlog.
        /// </summary>
        protected override string[] ReadTLogNames
        {
            get
            {
                // Worst case scenario, the .tlog is named for one of the projects in 'Sources' (our best guess).
                return new string[]{
                    this.GetType().FullName + ".read.*.tlog",
                    ToolNameWithoutExtension + ".read.*.tlog",
                    ToolNameWithoutExtension + ".*.read.*.tlog",
                    ToolNameWithoutExtension + "-*.read.*.tlog"};
            }
	}

	/// <summary>
	/// Uses the same four spellings for write logs, plus cmd.write.*.tlog, so write logs recorded
	/// under the cmd name are also included.
	/// </summary>
	protected override string[] WriteTLogNames
        {
            get
            {
                // Worst case scenario, the .tlog is named for one of the projects in 'Sources' (our best guess).
                return new string[] { this.GetType().FullName + ".write.*.tlog", ToolNameWithoutExtension + ".write.*.tlog", ToolNameWithoutExtension + ".*.write.*.tlog", ToolNameWithoutExtension + "-*.write.*.tlog", "cmd.write.*.tlog" };
            }
        }

        /// <summary>
        /// Uses the same four spellings for delete logs. Unlike the write list, there is no cmd
        /// pattern.
        /// </summary>
        protected override string[] DeleteTLogNames
        {
            get
            {
                // Worst case scenario, the .tlog is named for one of the projects in 'Sources' (our best guess).
                return new string[] { this.GetType().FullName + ".delete.*.tlog", ToolNameWithoutExtension + ".delete.*.tlog", ToolNameWithoutExtension + ".*.delete.*.tlog", ToolNameWithoutExtension + "-*.delete.*.tlog" };
            }
        }

        /// <summary>
        /// The command log is one fixed name built from ToolNameWithoutExtension, so setting
        /// ToolExe renames it. For a base name X it is X.command.1.tlog.
        /// </summary>
        protected override string CommandTLogName
        {
            get
            {
                return ToolNameWithoutExtension + ".command.1.tlog";
            }
        }

        #endregion

        /// <summary>
        /// Fixed to false for this task; no property or setting changes it.
        /// </summary>
        protected override bool UseUnicodeOutput
        {
            get
            {
                return false;
            }
        }

	/// <summary>
	/// Runs the inherited post-processing first. It then rewrites AdditionalOptions so it holds no
	/// /link followed by whitespace, and is either empty or starts with a space.
	/// </summary>
	protected override void PostProcessSwitchList()
        {
            base.PostProcessSwitchList();

            string command = AdditionalOptions ?? "";
            // Each /link followed by whitespace, together with any whitespace before it, collapses
            // to one space. For example, "/link /DEBUG" becomes " /DEBUG" and "a /link b" becomes
            // "a b". A bare "/link" with nothing after it does not match, which is why that exact
            // string is checked below.
            Regex ro = new Regex(@"\s*/link\s+");
            command = ro.Replace(command, " ");
            // Empty, whitespace-only or bare /link text becomes the empty string. A null
            // AdditionalOptions was already turned into "" by the ?? above, so it also ends up
            // here.
            if (string.IsNullOrWhiteSpace(command) || "/link".Equals(command))
            {
                AdditionalOptions = "";
            }
            else if (!string.IsNullOrWhiteSpace(command) && command.StartsWith(" "))
            {
                AdditionalOptions = command;
            }
            else
                AdditionalOptions = " " + command;
        }

        /// <summary>
        /// This is the executable name used when ToolExe is empty; ToolNameWithoutExtension, and
        /// through it the tlog names, derive from it.
        /// </summary>
        protected override string ToolName => "icx-cl.exe";

        /// <summary>
        /// Prefers ToolExe when it is non-empty. Path.GetFileNameWithoutExtension drops any
        /// directory and the last extension, so a ToolExe of "bin\tool.exe" gives "tool".
        /// </summary>
        private string ToolNameWithoutExtension
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ToolExe))
                {
                    return Path.GetFileNameWithoutExtension(this.ToolExe);
                }
               else
                    return Path.GetFileNameWithoutExtension(this.ToolName);
            }
        }

	/// <summary>
	/// Replaces the inherited order with the list built in the constructor.
	/// </summary>
	protected override ArrayList SwitchOrderList => switchOrderList;

        /// <summary>
        /// Takes the builder and one switch to emit. It may rewrite the switch's SwitchValue or
        /// Value in place before appending, and because the same ToolSwitch object stays in
        /// ActiveToolSwitches, those edits persist after this call.
        /// </summary>
        protected override void GenerateCommandsAccordingToType
            (
            CommandLineBuilder builder,
            ToolSwitch toolSwitch,
            bool recursive,
            CommandLineFormat format,
            EscapeFormat escapeFormat
            )
        {

            // Strips the -unknown-unknown-sycldevice suffix from the mapped target text, so
            // "spir64_gen-unknown-unknown-sycldevice" becomes "spir64_gen". LastIndexOf cuts at
            // the final occurrence, which is the suffix itself because EndsWith was just checked.
            if (toolSwitch.Name == "SpecifySyclTargets")
            {
                if (toolSwitch.SwitchValue.EndsWith("-unknown-unknown-sycldevice"))
                {
                    toolSwitch.SwitchValue = toolSwitch.SwitchValue.Substring(0, toolSwitch.SwitchValue.LastIndexOf("-unknown-unknown-sycldevice"));
                }
            }
            // These four target-option switches bypass the inherited formatter and return early,
            // so they never pass through the /link check below. A value starting with spir64 is
            // appended unquoted as switch=value. Any other value loses its surrounding quotes and
            // is appended after the switch text plus a space.
            if (toolSwitch.Name == "SpecifySyclBackendTargetOptions" ||
                toolSwitch.Name == "SpecifySyclLinkerTargetOption" ||
                toolSwitch.Name == "SpecifyBackendTargetOptionsForOpenMP" ||
                toolSwitch.Name == "SpecifyLinkerTargetOptionForOpenMP")
            {
                if (!toolSwitch.Value.StartsWith("spir64")) {
                    if(toolSwitch.Value.StartsWith("\""))
                    {
                        // TrimStart and TrimEnd remove every leading or trailing double quote, not
                        // just one pair. For example, "\"-device abc\"" becomes -device abc.
                        toolSwitch.Value = toolSwitch.Value.TrimStart('"');
                    }
                    if(toolSwitch.Value.EndsWith("\""))
                    {
                        toolSwitch.Value = toolSwitch.Value.TrimEnd('"');
                    }
                    // AppendSwitchIfNotNull quotes the value again when it contains spaces, so
                    // -device abc is written as /Xopenmp-target-backend "-device abc". The
                    // trailing space in the switch text separates the flag from the value.
                    builder.AppendSwitchIfNotNull(toolSwitch.SwitchValue + " " , toolSwitch.Value);
                    return;
                }
                else
                {
                    // For example, a value of spir64_gen -options x is written as the switch text,
                    // then =, then the value verbatim, with no quoting applied even if it contains
                    // spaces.
                    builder.AppendSwitchUnquotedIfNotNull(toolSwitch.SwitchValue + "=", toolSwitch.Value);
                    return;
                }
            }
            else if (linkerSwitchOrderList.Contains(toolSwitch.Name ?? ""))
            {
                // handle /link switch only once
                if (!(toolSwitch.Parents != null && toolSwitch.Parents.Contains("EnableUAC")))
                {
                    // The /link test is a plain substring search over everything built so far.
                    // Because the constructor placed the linker names last, the first linker
                    // switch adds the marker and later ones find it already present. A switch
                    // whose Parents include EnableUAC skips this test, but inherited formatting
                    // still runs for it.
                    string cmd = builder.ToString();
                    string linkText = "/link";
                    if (!cmd.Contains(linkText))
                    {
                        // Appends the /link marker with an empty parameter. Every switch formatted
                        // after this point follows the marker on the command line.
                        builder.AppendSwitchIfNotNull(linkText, "");
                    }
                }
            }
            // Every switch except the four target-option switches reaches the inherited formatter
            // here, after any /link insertion.
            base.GenerateCommandsAccordingToType(builder, toolSwitch, recursive, format, escapeFormat);
        }

        #region Wrappers around the parent class functions


        /// <summary>
        /// An unset property reads as false; IsPropertySet guards the ActiveToolSwitches lookup.
        /// </summary>
        private bool GetBoolProperty(string propertyName)
        {
            return IsPropertySet(propertyName) && ActiveToolSwitches[propertyName].BooleanValue;
        }

        /// <summary>
        /// Replaces any previous switch of the name with a Boolean switch. Its text is looked up in
        /// SYCLProperties by property name and the current Compiler, so the emitted flag can depend
        /// on Compiler. When the lookup is blank, SwitchValue keeps the ToolSwitch default.
        /// </summary>
        private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList, string reverseSwitchValue)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
            toolSwitch.ArgumentRelationList = argumentRelationList;

            // sometimes the SYCL switch is empty but we need to add a bool command
            if (!Intel.Misc.Utilities.ExtensionMethods.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName, Compiler)))
            {
                toolSwitch.SwitchValue = SYCLProperties.GetSwitch(propertyName, Compiler);
            }
            // A null reverse value leaves ReverseSwitchValue at its default. Every Boolean setter
            // in this class calls the three-argument overload, which passes null.
            if (reverseSwitchValue != null)
            {
                toolSwitch.ReverseSwitchValue = reverseSwitchValue;
            }
            toolSwitch.Name = propertyName;
            toolSwitch.BooleanValue = value;
            ActiveToolSwitches.Add(propertyName, toolSwitch);
            AddActiveSwitchToolValue(toolSwitch);

            return toolSwitch;
        }
        private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList)
        {
            return SetBoolProperty(propertyName, value, argumentRelationList, null);
        }

        /// <summary>
        /// Returns the active switch's Value, or null when the property is unset.
        /// </summary>
        private string GetStringProperty(string propertyName)
        {
            if (IsPropertySet(propertyName))
            {
                return ActiveToolSwitches[propertyName].Value;
            }

            return null;
        }

        /// <summary>
        /// String-valued counterpart of SetBoolProperty. SwitchValue is taken from
        /// SYCLProperties.GetSwitch unless the lookup returns exactly "-". Unlike the Boolean and
        /// array setters, a null or blank lookup result is still assigned.
        /// </summary>
        private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, string seperator, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch toolSwitch = new ToolSwitch(switchType);
            toolSwitch.ArgumentRelationList = argumentRelationList;
            if (SYCLProperties.GetSwitch(propertyName, Compiler) != "-")
            {
                toolSwitch.SwitchValue = SYCLProperties.GetSwitch(propertyName, Compiler);
            }
            if (seperator != null)
            {
                toolSwitch.Separator = seperator;
            }
            toolSwitch.Name = propertyName;
            toolSwitch.Value = value;
            ActiveToolSwitches.Add(propertyName, toolSwitch);
            AddActiveSwitchToolValue(toolSwitch);
        }
        /// <summary>
        /// Overload that passes a null separator, leaving Separator at its default.
        /// </summary>
        private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, ArrayList argumentRelationList)
        {
            SetStringProperty(propertyName, value, switchType, null, argumentRelationList);
        }

        /// <summary>
        /// Returns the active switch's StringList, or null when the property is unset.
        /// </summary>
        private string[] GetStringArrayProperty(string propertyName)
        {
            if (IsPropertySet(propertyName))
            {
                return ActiveToolSwitches[propertyName].StringList;
            }

            return null;
        }

        /// <summary>
        /// Builds a StringArray switch. A non-null separator is appended to the looked-up switch
        /// text, so a switch text S with separator "=" becomes S=. A blank lookup leaves
        /// SwitchValue unset and skips the separator as well.
        /// </summary>
        private void SetStringArrayProperty(string propertyName, string[] value, string seperator, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
            toolSwitch.ArgumentRelationList = argumentRelationList;
            if (!Intel.Misc.Utilities.ExtensionMethods.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName, Compiler)))
            {
                string switchValue = null;
                switchValue = SYCLProperties.GetSwitch(propertyName, Compiler);
                if (seperator != null)
                {
                    switchValue += seperator;
                }

                toolSwitch.SwitchValue = switchValue;
            }
            toolSwitch.Name = propertyName;
            toolSwitch.StringList = value;
            ActiveToolSwitches.Add(propertyName, toolSwitch);
            AddActiveSwitchToolValue(toolSwitch);
        }
        private void SetStringArrayProperty(string propertyName, string[] value, ArrayList argumentRelationList)
        {
            SetStringArrayProperty(propertyName, value, null, argumentRelationList);
        }

        /// <summary>
        /// Returns the active switch's TaskItemArray, or null when the property is unset.
        /// </summary>
        private ITaskItem[] GetTaskItemArrayProperty(string propertyName)
        {
            if (IsPropertySet(propertyName))
            {
                return ActiveToolSwitches[propertyName].TaskItemArray;
            }

            return null;
        }

        /// <summary>
        /// Builds a switch of the requested type holding task items, copying Required, the argument
        /// relations and an optional separator. Unlike the other setters, it takes no switch text
        /// from SYCLProperties.
        /// </summary>
        private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, string seperator, bool required, ArrayList argumentRelationList)
        {
            ActiveToolSwitches.Remove(propertyName);
            ToolSwitch toolSwitch = new ToolSwitch(switchType);
            if (seperator != null)
            {
                toolSwitch.Separator = seperator;
            }
            toolSwitch.Required = required;
            toolSwitch.ArgumentRelationList = argumentRelationList;
            toolSwitch.TaskItemArray = value;
            ActiveToolSwitches.Add(propertyName, toolSwitch);
            AddActiveSwitchToolValue(toolSwitch);
        }
        private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, bool required, ArrayList argumentRelationList)
        {
            SetTaskItemArrayProperty(propertyName, value, switchType, null, required, argumentRelationList);
        }

        /// <summary>
        /// Same lookup as GetStringProperty: it returns the stored choice name, not the mapped
        /// switch text.
        /// </summary>
        private string GetEnumProperty(string propertyName)
        {
            if (IsPropertySet(propertyName))
            {
                return ActiveToolSwitches[propertyName].Value;
            }

            return null;
        }

        /// <summary>
        /// Maps the choice through ReadSwitchMap, using the table that SYCLProperties.GetSwitchMap
        /// returns for this property and the current Compiler. Value keeps the raw choice so the
        /// getter returns what was assigned, and MultipleValues is set to true.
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
        #endregion
    }
}
