/*
 * Holds unsigned command ID constants in an internal static class, plus three public enums that
 * name a tool, a step in a provider action sequence and the outcome of a solution build. None of
 * these has any behavior, so the numeric values are the whole contract.
 */
namespace Intel.CommonTools
{
    static class PkgCmdIDList
    {
        public const uint cmdidPGO = 0x106;
        public const uint cmdidCodeCoverage = 0x107;
        public const uint cmdidOptReportToolWindow = 0x108;
        public const uint cmdidInlineReportToolWindow = 0x109;
        public const uint cmdidHWPGO = 0x10a;
        public const uint icmdInlineReportSelection = 0x110;
        public const uint icmdWhereInlinedSelection = 0x111;
        public const uint IDM_ICC_CSCD_PROJ_PE = 0x1062;
        public const uint IDM_ICC_CSCD_PROJ_CTXT_PE = 0x1064;
        public const uint IDM_ICC_CSCD_TOOLS_MNU_PE = 0x1067;
        public const uint IDM_ICC_CSCD_ITEMNODE_PE = 0x1071;
    }
    public enum Tool
    {
        Codecoverage,
        Profmerge
    }
    public enum ProviderAction
    {
        /// <summary>
        /// None = -1 makes Instrument 0, and each later member is one higher, up to Finalize = 10.
        /// Inserting a member renumbers every member after it.
        /// </summary>
        None = -1,
        Instrument,
        SaveInstrumentationLog,
        RunApplication,
        SaveRunLog,
        Optimize,
        ProfMerge,
        SaveOptimizationLog,
        SaveReportLog,
        CodeCoverage,
        GenerateReport,
        Finalize
    }
    public enum SolutionBuildResult
    {
        Succeeded,
        Canceled,
        Failed
    }
}
