/*
 * Holds shared enums and constant groups: platform, output and project kinds, profiler result
 * codes, layout and gap levels, window-message and status values, and category positions.
 */
namespace Intel.Misc.Utilities
{
    public enum PlatformType { Unknown = -1, ia32, intel64 }
    public enum OutputCategory { Remark, Warning, Error, Unknown }
    public enum ProfilerErrorResult
    {
        Ok = 0,
        NoProfileInfo = 1,
        BuildFailed = 2,
        Canceled = 3,
        SystemError = 4,
        UnsupportedPhase = 5,
        ProjectIsEmpty = 6,
        ProjectIsWrong = 7,
        NoStartupProject = 8,
        /// <summary>
        /// UnspecifiedError is 999, apart from the consecutive codes 0 to 8 above it.
        /// </summary>
        UnspecifiedError = 999,
    }
    /// <summary>
    /// The explicit VF = 3 leaves 2 unused, so CS is 4, VB is 5 and SolutionFolder is 6.
    /// </summary>
    public enum ProjectKind { Unknown = -1, IC, VC, VF = 3, CS, VB, SolutionFolder }
    public enum LayoutType { None, V1, V2 }
    public enum GapLevel { Simple, Moderate, Maximum, Extreme }

    public static class IDEConstants
    {
        public const uint WM_THEMECHANGED = 0x031A;
        public const uint WM_SYSCOLORCHANGE = 0x15;
        public const uint ProgramCannotStartMissingDll = 0xC0000135;
    }
    // for CategoryPosition
    public static class CategoryPosition
    {
        /// <summary>
        /// Positions step by 10 from TOP at 0 to BOTTOM at 40.
        /// </summary>
        public const short TOP = 0;
        public const short MIDDLE1 = 10;
        public const short MIDDLE2 = 20;
        public const short MIDDLE3 = 30;
        public const short BOTTOM = 40;
    }
}
