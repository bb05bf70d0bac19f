/*
 * Optimization report phases and the kinds of messages a report holds; Unknown is 0.
 */
using Intel.CommonTools;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    public enum OptReportPhase
    {
        Undefined, PGO, PAR, OMP, VEC, Loop, Offload, CG
    }

    internal enum OptReportMessageKind
    {
        Unknown = 0, LoopBasedHeader, LoopBasedMessage, CategorizedMessage
    }
}
