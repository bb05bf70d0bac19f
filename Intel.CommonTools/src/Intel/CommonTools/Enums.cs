/*
 * Enumerations shared by the tools: dialog button results, profile-guided optimization methods,
 * hardware profile kinds, PGO option codes, message sides, method kinds and filter scopes.
 */
using System.Windows;

namespace Intel.CommonTools
{
    public enum ButtonAction { OK, Cancel }

    #region Compiler Option values
    public enum PGOMethod
    {
        /// <summary>
        /// Each attribute holds the generate flag first and the use flag second; the four HWPGO
        /// members share one use flag and differ only in their generate flag.
        /// </summary>
        [PGOCompilerOption("/fprofile-instr-generate", "/fprofile-instr-use")]
        InstrumentClang,
        [PGOCompilerOption("/fprofile-generate", "/fprofile-use")]
        InstrumentLLVM,
        [PGOCompilerOption("/fprofile-sample-generate", "/fprofile-sample-use")]
        HWPGODefault,
        [PGOCompilerOption("/fprofile-sample-generate=keep-all-opt", "/fprofile-sample-use")]
        HWPGOKeepAllOpt,
        [PGOCompilerOption("/fprofile-sample-generate=med-fidelity", "/fprofile-sample-use")]
        HWPGOMedFidelity,
        [PGOCompilerOption("/fprofile-sample-generate=max-fidelity", "/fprofile-sample-use")]
        HWPGOMaxFidelity
    }

    public enum HWProfileType
    {
        [HWProfileDescription("ExecutionFrequency")]
        ExecutionFrequency,
        [HWProfileDescription("ExecutionFrequencyAndBranchMispredict")]
        ExecutionFrequencyAndBranchMispredict
    }

    /// <summary>
    /// Values are set explicitly rather than by position, so reordering the members does not change
    /// them.
    /// </summary>
    public enum PGOOption
    {
        None                = 0,
        Instrument          = 0x007, // 07 is a new scenario to be instrumented/optimized
        Optimize            = 0x00D,
        InstrumentFunctionOrder =   0x009,
        InstrumentDataLayout    =   0x00B,
        OptimizeFunctionOrder   =   0x00F,
        OptimizeDataLayout      =   0x011,
        OptimizeAll             =   0x013,
        CodeCoverage            =   0x015,
        CodeCoverageMainstream =    0x017,
    }

    public enum MessageSite
    {
        Caller, Callee
    }

    public enum MethodKind
    {
        Regular, External, Inlined, InlinedManual, NotInlined, Deleted, Dead, Refreshing, Unknown
    }

    public enum KindOfFilter
    {
        /// <summary>
        /// Undefined is 0, the default value of an unset field of this type.
        /// </summary>
        Undefined, CurrentSelection, CurrentFunction, CurrentFile, CurrentProject, OpenedDocuments
    }


    #endregion
}
