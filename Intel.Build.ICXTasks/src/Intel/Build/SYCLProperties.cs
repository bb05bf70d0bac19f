/*
 * Turns build property names into compiler command-line switch text, and holds no state of its
 * own. GetSwitch returns one switch for a property that takes a plain flag or a free value.
 * GetSwitchMap returns a table of allowed values paired with their switches for properties that
 * take one of a fixed set of values. Several map rows build their text by calling GetSwitch, so
 * the cases in the two methods must stay consistent. Each method has its own list of property
 * names and throws a plain Exception for any name missing from that list.
 */
using System;

namespace Intel.Build
{
    internal class SYCLProperties
    {
        /// <summary>
        /// GetSwitch matches on the string value, not on the identifier, so the identifier's
        /// spelling does not matter, but changing the value changes which property produces /v.
        /// </summary>
        public const string SYCL_SHOW_VERBOSE_INDORMATION = "SYCLShowVerboseInformation";
        public const string BUILDING_IN_IDE = "BuildingInIde";
        public const string TRACKER_LOG_DIRECTORY = "TrackerLogDirectory";
        public const string SOURCES = "Sources";
        public const string SPECIFY_SYCL_TARGETS = "SpecifySyclTargets";
        public const string SPECIFY_SYCL_FORCE_TARGET = "SpecifySyclForceTarget";
        public const string ENABLE_FPGA_COMPILATION_AHEAD = "EnableFPGACompilationAhead";
        // Code Generation
        public const string DEBUG_INFORMATION_FORMAT = "DebugInformationFormat";
        /// <summary>
        /// The value is "TreatWarningAsError" in the singular, and this exact text is what
        /// GetSwitch matches on.
        /// </summary>
        public const string TREAT_WARNINGS_AS_ERRORS = "TreatWarningAsError";
        public const string EXCEPTION_HANDLING = "ExceptionHandling";

        // Advanced
        public const string SUPPRESS_STARTUP_BANNER = "SuppressStartupBanner";

        // Languages
        public const string OPENMP = "OpenMP";
        /// <summary>
        /// OPENMP_OFFLOADING is listed only in GetSwitchMap, so passing it to GetSwitch throws.
        /// </summary>
        public const string OPENMP_OFFLOADING = "OpenMPOffloading";
        /// <summary>
        /// CHECK_UNICODE_SECURITY is listed only in GetSwitch, so passing it to GetSwitchMap
        /// throws.
        /// </summary>
        public const string CHECK_UNICODE_SECURITY = "CheckUnicodeSecurity";
        /// <summary>
        /// SPECIFY_BUFFERS_SIZE_FOR_OPENMP is listed in both methods: GetSwitch gives the bare
        /// switch and GetSwitchMap appends ":4GB" to it.
        /// </summary>
        public const string SPECIFY_BUFFERS_SIZE_FOR_OPENMP = "SpecifyBuffersSizeForOpenMP";

        // General
        public const string SYCL_WARNING_LEVEL = "SYCLWarningLevel";

        // Optimization
        public const string SYCL_OPTIMIZATION = "SYCLOptimization";

        // Command Line
        // DPCPP/C++ Compiler Options
        public const string OBJECT_FILE_NAME = "ObjectFileName";
        /// <summary>
        /// OBJECT_FILE_NAME, just above, is listed in neither GetSwitch nor GetSwitchMap, so
        /// passing it to either one throws.
        /// </summary>
        public const string PREPROCESSOR_DEFINITIONS = "PreprocessorDefinitions";
        public const string UNDEFINED_PREPROCESSORD_DEFINITIONS = "UndefinePreprocessorDefinitions";
        public const string SPECIFY_SYCL_FRONTEND_TARGET_OPTIONS = "SpecifySyclFrontendTargetOptions";
        public const string SPECIFY_SYCL_FRONTEND_TARGET_OPTIONS_OPENMP = "SpecifySyclFrontendTargetOptionsForOpenMP";
        public const string FSYCL_UNNAMED_LAMBDA = "FSYCLUnnamedLambda";
        public const string LANGUAGE_STANDARD = "LanguageStandard";
        public const string FSYCL_EARLY_OPTIMIZATIONS = "FSYCLEarlyOptimizations";
        public const string FSYCL_DEAD_ARGS_OPTIMIZATION = "FSYCLDeadArgsOptimization";
        public const string PGO_USE_PRETRAINED_MODEL = "PGOUsePreTrainedModel";
        public const string PREPROCESS_TO_FILE = "PreprocessToFile";

        // Optimization diagnostics
        public const string OPTIMIZATION_DIAGNOSTIC_LEVEL = "OptimizationDiagnosticLevel";
        /// <summary>
        /// None of these three diagnostic property names is listed in either method, so each throws
        /// if passed to GetSwitch or GetSwitchMap.
        /// </summary>
        public const string EMIT_OPTIMIZATION_DIAGNOSTICS_TO_FILE = "EmitOptimizationDiagnosticsToFile";
        public const string OPTIMIZATION_DIAGNOSTICS_FILE = "OptimizationDiagnosticsFile";

        // Device Linker Options
        public const string OUTPUT_FILE = "OutputFile";
        public const string INCREMENTAL_LINK_DATABASE_FILE = "IncrementalLinkDatabaseFile";
        public const string SPECIFY_SYCL_BACKEND_TARGET_OPTIONS = "SpecifySyclBackendTargetOptions";
        /// <summary>
        /// The value "SpecifySyclLinkerTargetOption" is singular, so the property name a caller
        /// passes must match it exactly to reach the /Xsycl-target-linker case.
        /// </summary>
        public const string SPECIFY_SYCL_LINKER_TARGET_OPTIONS = "SpecifySyclLinkerTargetOption";
        public const string SPECIFY_SYCL_BACKEND_TARGET_OPTIONS_OPENMP = "SpecifySyclBackendTargetOptionsForOpenMP";
        public const string SPECIFY_SYCL_LINKER_TARGET_OPTIONS_OPENMP = "SpecifySyclLinkerTargetOptionForOpenMP";

        /// <summary>
        /// These map to bare switches in GetSwitch: /fsycl-link, /Xs, and an empty string for the
        /// additional-options property.
        /// </summary>
        public const string SPECIFY_SYCL_LINK = "SpecifySyclLink";
        public const string SPECIFY_OFFLINE_COMPILER_ARGS = "SpecifyOfflineCompilerArgs";
        public const string SPECIFY_DEVICE_COMPILER_ADDITIONAL_OPTIONS = "SpecifyDevCmplAdditionalOptions";

        public const string CREATE_DLL = "CreateDLL";
        public const string ADDITIONAL_LIB_DIRECTORIES = "AdditionalLibraryDirectories";
        public const string ADDITIONAL_DEPENDENCIES = "AdditionalDependencies";

        /// <summary>
        /// GENERATE_FPGA_HARDWARE_DEVICE_IMAGE yields "/Xshardware", which is /Xs and the word
        /// hardware joined with no space.
        /// </summary>
        public const string GENERATE_FPGA_HARDWARE_DEVICE_IMAGE = "GenerateFPGAHardwareDeviceImage";
        public const string ENABLE_LINK_DEVICE_LIBRARIES = "EnableLinkDeviceLibraries";
        public const string DISABLE_LINK_DEVICE_LIBRARIES = "DisableLinkDeviceLibraries";

        public const string ENABLE_LINK_DEVICE_LIB_FOR_OPENMP = "EnableLinkDeviceLibForOpenMP";
        public const string DISABLE_LINK_DEVICE_LIB_FOR_OPENMP = "DisableLinkDeviceLibForOpenMP";

        /// <summary>
        /// The value here is "SpecifyCPUTargetForAOT". GetSwitch turns it into "-march=" and
        /// GetSwitchMap wraps that text in a quoted -Xs argument for each CPU choice.
        /// </summary>
        public const string SPECIFY_CPU_TARGET_DEVICE = "SpecifyCPUTargetForAOT";

        public const string SPECIFY_GPU_TARGET_DEVICE = "SpecifyGPUTargetForAOT";

        // Offline compiler options
        public const string EXPOSE_EXPORTED_SYMBOLS = "ExposeExportedSymbols";

        /// <summary>
        /// Only the two-argument GetSwitch handles ENABLE_SYCL_OFFLOAD. The one-argument GetSwitch
        /// and GetSwitchMap both throw for it.
        /// </summary>
        public const string ENABLE_SYCL_OFFLOAD = "EnableSyclOffload";

        /// <summary>
        /// These two values are also used as row keys in the SPECIFY_SYCL_TARGETS and
        /// SPECIFY_SYCL_FORCE_TARGET maps, so a property value must equal this text to select the
        /// CPU or FPGA row. The GPU rows use the literal "GPUTarget" instead.
        /// </summary>
        public const string SPECIFY_SYCL_TARGETS_FPGAVALUE = "FPGATarget";
        public const string SPECIFY_SYCL_TARGETS_CPUVALUE = "CPUTarget";
        /// <summary>
        /// The trailing space separates -Xs from the quoted option that GetSwitchMap appends to it,
        /// which gives text such as -Xs "-march=avx2".
        /// </summary>
        public const string SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH = "-Xs ";
        /// <summary>
        /// Both prefixes are in use. Most switches start with "/", while the unnamed-lambda,
        /// early-optimization, OpenMP, -march and -device switches start with "-".
        /// </summary>
        public const string SWITCH_PREFIX = "-";
        public const string CL_SWITCH_PREFIX = "/";
        /// <summary>
        /// switchValue starts as null, but each case assigns a non-null string and default throws,
        /// so the method never returns null. An empty string means the name is recognized but adds
        /// no switch text of its own.
        /// </summary>
        public static string GetSwitch(string property)
        {
            string switchValue = null;
            switch (property)
            {
                // Code Generation
                // general
                case SYCL_SHOW_VERBOSE_INDORMATION:
                    switchValue = CL_SWITCH_PREFIX + "v";
                    break;

                case TREAT_WARNINGS_AS_ERRORS:
                    switchValue = CL_SWITCH_PREFIX + "WX";
                    break;

                case SUPPRESS_STARTUP_BANNER:
                    switchValue = CL_SWITCH_PREFIX + "nologo";
                    break;

                // Preprocessor
                case PREPROCESSOR_DEFINITIONS:
                    switchValue = CL_SWITCH_PREFIX + "D";
                    break;

                case UNDEFINED_PREPROCESSORD_DEFINITIONS:
                    switchValue = CL_SWITCH_PREFIX + "U";
                    break;

                case PREPROCESS_TO_FILE:
                    switchValue = CL_SWITCH_PREFIX + "P";
                    break;

                // Linker
                // General
                case OUTPUT_FILE:
                    switchValue = CL_SWITCH_PREFIX + "Fe" ;
                    break;

                // Advanced
                case INCREMENTAL_LINK_DATABASE_FILE:
                    switchValue = CL_SWITCH_PREFIX + "ILK";
                    break; 

                // BUILDING_IN_IDE, TRACKER_LOG_DIRECTORY, SOURCES, the device-compiler additional
                // options and ADDITIONAL_DEPENDENCIES all return "" rather than throwing.
                case BUILDING_IN_IDE:
                    switchValue = "";
                    break;

                case TRACKER_LOG_DIRECTORY:
                    switchValue = "";
                    break;

                case SOURCES:
                    switchValue = "";
                    break;

                // Command Line
                // Advanced
                case SPECIFY_DEVICE_COMPILER_ADDITIONAL_OPTIONS:
                    switchValue = "";
                    break;

                // General
                // Specify SYCL targets
                case SPECIFY_SYCL_TARGETS:
                    // No "=" is included here. GetSwitchMap appends "=" and a target triple, so
                    // CPUTarget gives "/fsycl-targets=spir64_x86_64-unknown-unknown-sycldevice".
                    switchValue = CL_SWITCH_PREFIX + "fsycl-targets";
                    break;
                case SPECIFY_SYCL_FORCE_TARGET:
                    // This switch is written out literally with a dash prefix and already ends in
                    // "=", so GetSwitchMap appends only the target: "GPUTarget" becomes
                    // "-fsycl-force-target=spir64_gen".
                    switchValue = "-fsycl-force-target=";
                    break;
                // The frontend, backend and linker pass-through switches each come in two forms: a
                // SYCL form and an OpenMP form, the latter chosen by the ...ForOpenMP property
                // names.
                case SPECIFY_SYCL_FRONTEND_TARGET_OPTIONS:
                    switchValue = CL_SWITCH_PREFIX + "Xsycl-target-frontend";
                    break;
                case SPECIFY_SYCL_FRONTEND_TARGET_OPTIONS_OPENMP:
                    switchValue = CL_SWITCH_PREFIX + "Xopenmp-target-frontend";
                    break;
                case SPECIFY_SYCL_BACKEND_TARGET_OPTIONS:
                    switchValue = CL_SWITCH_PREFIX + "Xsycl-target-backend";
                    break;
                case SPECIFY_SYCL_BACKEND_TARGET_OPTIONS_OPENMP:
                    switchValue = CL_SWITCH_PREFIX + "Xopenmp-target-backend";
                    break;

                case SPECIFY_SYCL_LINKER_TARGET_OPTIONS:
                    switchValue = CL_SWITCH_PREFIX + "Xsycl-target-linker";
                    break;
                case SPECIFY_SYCL_LINKER_TARGET_OPTIONS_OPENMP:
                    switchValue = CL_SWITCH_PREFIX + "Xopenmp-target-linker";
                    break;
                // Enable FPGA compilation ahead
                case ENABLE_FPGA_COMPILATION_AHEAD:
                    switchValue = CL_SWITCH_PREFIX + "fintelfpga";
                    break;

                // Specify offline compiler arguments
                case SPECIFY_OFFLINE_COMPILER_ARGS:
                    // This returns "/Xs" with no trailing space, unlike
                    // SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH ("-Xs "), which the CPU and GPU maps
                    // use.
                    switchValue = CL_SWITCH_PREFIX + "Xs";
                    break;

                case ADDITIONAL_LIB_DIRECTORIES:
                    switchValue = CL_SWITCH_PREFIX + "LIBPATH";
                    break;
                case ADDITIONAL_DEPENDENCIES:
                    switchValue = "";
                    break;

                // General
                case SPECIFY_SYCL_LINK:
                    switchValue = CL_SWITCH_PREFIX + "fsycl-link";
                    break;

                case GENERATE_FPGA_HARDWARE_DEVICE_IMAGE:
                    switchValue = CL_SWITCH_PREFIX + "Xshardware";
                    break;

                // Language
                case LANGUAGE_STANDARD:
                    // The result ends in a colon rather than stopping at the switch name like most
                    // others here.
                    switchValue = CL_SWITCH_PREFIX + "std:";
                    break;

                // Link device libraries
                case ENABLE_LINK_DEVICE_LIBRARIES:
                    switchValue = CL_SWITCH_PREFIX + "fsycl-device-lib";
                    break;

                case DISABLE_LINK_DEVICE_LIBRARIES:
                    switchValue = CL_SWITCH_PREFIX + "fno-sycl-device-lib";
                    break;
                
                case ENABLE_LINK_DEVICE_LIB_FOR_OPENMP:
                    switchValue = CL_SWITCH_PREFIX + "fopenmp-device-lib";
                    break;

                case DISABLE_LINK_DEVICE_LIB_FOR_OPENMP:
                    switchValue = CL_SWITCH_PREFIX + "fno-openmp-device-lib";
                    break;

                case SPECIFY_CPU_TARGET_DEVICE:
                    // The result ends in "=". It is only built into the CPU map rows as -Xs
                    // "-march=avx512" and similar.
                    switchValue = SWITCH_PREFIX + "march=";
                    break;

                case SPECIFY_GPU_TARGET_DEVICE:
                    // The trailing space separates "-device" from the device name inside the
                    // quotes, so GEN9 gives -Xs "-device Gen9".
                    switchValue = SWITCH_PREFIX + "device ";
                    break;
                case EXPOSE_EXPORTED_SYMBOLS:
                    switchValue = SWITCH_PREFIX + "ftarget-export-symbols";
                    break;

                // Specify buffers size for openMP
                case SPECIFY_BUFFERS_SIZE_FOR_OPENMP:
                    // The returned switch has no value. The GetSwitchMap row for this property
                    // adds ":4GB".
                    switchValue = CL_SWITCH_PREFIX + "Qopenmp-target-buffers";
                    break;

                case CHECK_UNICODE_SECURITY:
                    switchValue = CL_SWITCH_PREFIX + "Wcheck-unicode-security";
                    break;

                case PGO_USE_PRETRAINED_MODEL:
                    switchValue = CL_SWITCH_PREFIX + "fprofile-ml-use";
                    break;

                default:
                    // A null property also reaches this default, because a string switch matches
                    // no constant case for null. Callers get a base Exception, not a more specific
                    // type.
                    throw new Exception("Unsupported property!");
            }
            return switchValue;
        }

        /// <summary>
        /// The form the ICX and ICXLINK tasks call with their Compiler. The toolsets they accept take
        /// the same switches; SYCL offload, which only they set, is /fsycl.
        /// </summary>
        public static string GetSwitch(string property, string compiler)
        {
            // The compiler argument is not read. Offload is checked first, and every other
            // property goes to the one-argument form, so unknown names still throw from there.
            return property == ENABLE_SYCL_OFFLOAD ? CL_SWITCH_PREFIX + "fsycl" : GetSwitch(property);
        }

        /// <summary>
        /// The compiler argument is not used, so each compiler gets the same tables as the
        /// one-argument overload.
        /// </summary>
        public static string[][] GetSwitchMap(string property, string compiler)
        {
            return GetSwitchMap(property);
        }

        /// <summary>
        /// Each call builds new arrays. Each row is a pair: the property value first and the switch
        /// text second, where "" means the value adds no switch. Warning level, optimization and
        /// exception handling have no empty row, so each of their values emits a switch.
        /// </summary>
        public static string[][] GetSwitchMap(string property)
        {
            switch (property)
            {
                // The value list skips Level2, and "EnablesWarningsAndErrors" maps to /Wall.
                case SYCL_WARNING_LEVEL:
                    return new string[][]{ new string[] { "DisableAllWarnings", CL_SWITCH_PREFIX + "W0"  },
                                 new string[] { "Level1", CL_SWITCH_PREFIX + "W1"  },
                                 new string[] { "Level3", CL_SWITCH_PREFIX + "W3" },
                                 new string[] { "EnablesWarningsAndErrors", CL_SWITCH_PREFIX + "Wall" }};


                // Code Generation
                case SYCL_OPTIMIZATION:
                    // The value "Full" maps to /Ox and "MaxSpeedHighLevel" maps to /O3, so the
                    // names do not follow the digit order.
                    return new string[][]{ new string[] { "Disabled", CL_SWITCH_PREFIX + "Od"  },
                                 new string[] { "MinSpace", CL_SWITCH_PREFIX + "O1"  },
                                 new string[] { "MaxSpeed", CL_SWITCH_PREFIX + "O2" },
                                 new string[] { "Full", CL_SWITCH_PREFIX + "Ox" },
                                 new string[] { "MaxSpeedHighLevel", CL_SWITCH_PREFIX + "O3" }};

                // "None" emits nothing. The other three values choose between /Z7, /Zi and /ZI,
                // which differ only in letter and case.
                case DEBUG_INFORMATION_FORMAT:
                    return new string[][]{ new string[] { "None", ""},
                                 new string[] { "OldStyle", CL_SWITCH_PREFIX + "Z7" },
                                 new string[] { "ProgramDatabase", CL_SWITCH_PREFIX + "Zi" },
                                 new string[] { "EditAndContinue", CL_SWITCH_PREFIX + "ZI" }};

                // "None" gives no switch, "ReleaseDLL" gives /LD and "DebugDLL" gives /LDd.
                case CREATE_DLL:
                    return new string[][]{ new string[] { "None", ""},
                                 new string[] { "ReleaseDLL", CL_SWITCH_PREFIX + "LD" },
                                 new string[] { "DebugDLL", CL_SWITCH_PREFIX + "LDd" }};

                // The key "false" is the text of a value, not a bool, so it selects this row only
                // when the property value is that string.
                case EXCEPTION_HANDLING:
                    return new string[][]{ new string[] { "Async", CL_SWITCH_PREFIX + "EHa"  },
                                 new string[] { "Sync", CL_SWITCH_PREFIX + "EHsc"  },
                                 new string[] { "SyncCThrow", CL_SWITCH_PREFIX + "EHs" },
                                 new string[] { "false", "" /* disables the exception handling */ }};
                // SWITCH_PREFIX plus "f" plus the name yields dash forms such as
                // "-fno-sycl-unnamed-lambda". "Default" adds nothing.
                case FSYCL_UNNAMED_LAMBDA:
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { "No", SWITCH_PREFIX + "f" + "no-sycl-unnamed-lambda"  },
                                 new string[] { "Yes", SWITCH_PREFIX + "f" + "sycl-unnamed-lambda"  }};
                // Each target row calls GetSwitch for "/fsycl-targets" and then appends "=" and a
                // triple. FPGATarget gives
                // "/fsycl-targets=spir64_fpga-unknown-unknown-sycldevice".
                case SPECIFY_SYCL_TARGETS:
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { SPECIFY_SYCL_TARGETS_CPUVALUE, GetSwitch(SPECIFY_SYCL_TARGETS) + "=" + "spir64_x86_64-unknown-unknown-sycldevice"  },
                                 new string[] { "GPUTarget", GetSwitch(SPECIFY_SYCL_TARGETS) + "=" + "spir64_gen-unknown-unknown-sycldevice"  },
                                 new string[] { SPECIFY_SYCL_TARGETS_FPGAVALUE, GetSwitch(SPECIFY_SYCL_TARGETS) + "=" + "spir64_fpga-unknown-unknown-sycldevice"  }};

                // This follows the same Default/No/Yes pattern as the unnamed-lambda map: "No"
                // gives "-fno-sycl-early-optimizations".
                case FSYCL_EARLY_OPTIMIZATIONS:
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { "No", SWITCH_PREFIX + "f" + "no-sycl-early-optimizations"  },
                                 new string[] { "Yes", SWITCH_PREFIX + "f" + "sycl-early-optimizations"  }};

                // Here "Yes" gives "-fsycl-dead-args-optimization" and "Default" gives no switch.
                case FSYCL_DEAD_ARGS_OPTIMIZATION:
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { "No", SWITCH_PREFIX + "f" + "no-sycl-dead-args-optimization"  },
                                 new string[] { "Yes", SWITCH_PREFIX + "f" + "sycl-dead-args-optimization"  }};
                // Languages
                case OPENMP:
                    // "GenerateParallelCode" emits "-Qiopenmp". "None" emits nothing.
                    return new string[][]{ new string[] { "None", ""},
                                 new string[] { "GenerateParallelCode", SWITCH_PREFIX + "Qiopenmp"  }};

                case OPENMP_OFFLOADING:
                    // The target follows a colon inside a single switch. GenerateSPIR64GPU gives
                    // "-Qopenmp-targets:spir64_gen".
                    return new string[][]{ new string[] { "None", ""},
                                 new string[] { "GenerateSPIR64Fat", SWITCH_PREFIX + "Qopenmp-targets:spir64"  },
                                 new string[] { "GenerateSPIR64CPU", SWITCH_PREFIX + "Qopenmp-targets:spir64_x86_64"  },
                                 new string[] { "GenerateSPIR64GPU", SWITCH_PREFIX + "Qopenmp-targets:spir64_gen"  }};

                case SPECIFY_CPU_TARGET_DEVICE:
                    // Each row nests the -march switch inside quotes after "-Xs ". The quote
                    // characters are part of the returned text, so SSE4_2 gives -Xs
                    // "-march=sse4.2" and the key differs from the value written.
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { "AVX512", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_CPU_TARGET_DEVICE) + "avx512" + "\"" },
                                 new string[] { "AVX2", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_CPU_TARGET_DEVICE) + "avx2" + "\"" },
                                 new string[] { "AVX", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_CPU_TARGET_DEVICE) + "avx" + "\"" },
                                 new string[] { "SSE4_2", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_CPU_TARGET_DEVICE) + "sse4.2" + "\"" }};

                case SPECIFY_GPU_TARGET_DEVICE:
                    // The rows follow the CPU pattern with "-device ". The device names are
                    // written as shown, lowercase except Gen9 and Gen11, so TGLLP gives -Xs
                    // "-device tgllp".
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { "DG1", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "dg1" + "\""  },
                                 new string[] { "GEN9", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "Gen9" + "\""  },
                                 new string[] { "GEN11", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "Gen11" + "\""  },
                                 new string[] { "CFL", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "cfl" + "\""  },
                                 new string[] { "GLK", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "glk" + "\""  },
                                 new string[] { "ICLLP", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "icllp" + "\""  },
                                 new string[] { "KBL", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "kbl" + "\""  },
                                 new string[] { "SKL", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "skl" + "\""  },
                                 new string[] { "TGLLP", SPECIFY_OFFLINE_COMPILER_ARGS_SWITCH + "\"" + GetSwitch(SPECIFY_GPU_TARGET_DEVICE) + "tgllp" + "\""  }};
                // Specify buffers size for openMP
                case SPECIFY_BUFFERS_SIZE_FOR_OPENMP:
                    // Only one size is offered: "4GB" gives "/Qopenmp-target-buffers:4GB".
                    return new string[][]{ new string[] { "Default", ""},
                                 new string[] { "4GB", GetSwitch(SPECIFY_BUFFERS_SIZE_FOR_OPENMP) + ":" + "4GB" }};
                case SPECIFY_SYCL_FORCE_TARGET:
                    // The first row here is keyed "No" rather than "Default". The SPIR64 row gives
                    // "-fsycl-force-target=spir64".
                    return new string[][]{ new string[] { "No", ""},
                                 new string[] { "SPIR64", GetSwitch(SPECIFY_SYCL_FORCE_TARGET) + "spir64" },
                                 new string[] { SPECIFY_SYCL_TARGETS_CPUVALUE, GetSwitch(SPECIFY_SYCL_FORCE_TARGET) + "spir64_x86_64" },
                                 new string[] { "GPUTarget", GetSwitch(SPECIFY_SYCL_FORCE_TARGET) + "spir64_gen" },
                                 new string[] { SPECIFY_SYCL_TARGETS_FPGAVALUE, GetSwitch(SPECIFY_SYCL_FORCE_TARGET) + "spir64_fpga" }};

                    
                // This method's list differs from GetSwitch's. Names such as SOURCES or
                // TREAT_WARNINGS_AS_ERRORS throw here even though GetSwitch accepts them.
                default:
                    throw new Exception("Unsupported property!");
            }
        }
    }
}
