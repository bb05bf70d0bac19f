namespace Intel.CommonTools
{
    /// <summary>
    /// The compiler numbers its optimization remarks in ranges, one range per optimization phase;
    /// the report window filters messages by that phase.
    /// </summary>
    internal static class PhaseRanges
    {
        private static readonly int[,] ranges =
        {
            { 15000, 15999, (int)OptReportPhase.VEC },
            { 16000, 16999, (int)OptReportPhase.OMP },
            { 17000, 17999, (int)OptReportPhase.PAR },
            { 25000, 25999, (int)OptReportPhase.Loop },
            { 26000, 26999, (int)OptReportPhase.Offload },
            { 30000, 30999, (int)OptReportPhase.PGO },
            { 34000, 34999, (int)OptReportPhase.CG },
        };

        /// <summary>
        /// The phase of a remark number such as "15300"; a code outside every range gives Undefined.
        /// A code that is no number is the pass name of a *.opt.yaml record: vectorizer passes
        /// ("loop-vectorize", "slp-vectorizer") give VEC, OpenMP passes OMP, the other loop passes
        /// Loop, PGO passes PGO, the register allocator CG, and any other pass Undefined.
        /// </summary>
        internal static OptReportPhase GetPhaseById(string code)
        {
            int id;
            if (!int.TryParse(code, out id))
                return code.Contains("vectorize") ? OptReportPhase.VEC
                    : code.Contains("openmp") ? OptReportPhase.OMP
                    : code.StartsWith("loop") ? OptReportPhase.Loop
                    : code.StartsWith("pgo") ? OptReportPhase.PGO
                    : code == "regalloc" ? OptReportPhase.CG
                    : OptReportPhase.Undefined;
            for (int i = 0; i < ranges.GetLength(0); i++)
            {
                if (id >= ranges[i, 0] && id <= ranges[i, 1])
                    return (OptReportPhase)ranges[i, 2];
            }
            return OptReportPhase.Undefined;
        }
    }
}
