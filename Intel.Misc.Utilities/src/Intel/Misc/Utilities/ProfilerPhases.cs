/*
 * Flags enum of profiler phases, in which All combines the three bits into 0x7.
 */
using System;

namespace Intel.Misc.Utilities
{
    [Flags]
    public enum ProfilerPhases
    {
        None = 0,
        Phase1 = 0x1,
        Phase2 = 0x2,
        Phase3 = 0x4,

        All = (Phase1 | Phase2 | Phase3)
    }
}
