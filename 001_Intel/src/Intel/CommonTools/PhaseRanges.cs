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
        /// The phase of a remark number such as "15300"; a code outside every range, or no number,
        /// gives Undefined.
        /// </summary>
        internal static OptReportPhase GetPhaseById(string code)
        {
            int id;
            if (!int.TryParse(code, out id))
                return OptReportPhase.Undefined;
            for (int i = 0; i < ranges.GetLength(0); i++)
            {
                if (id >= ranges[i, 0] && id <= ranges[i, 1])
                    return (OptReportPhase)ranges[i, 2];
            }
            return OptReportPhase.Undefined;
        }
    }
}
