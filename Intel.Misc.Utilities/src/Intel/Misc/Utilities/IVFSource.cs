/*
 * Declares COM interfaces through which a source returns its current program unit, given as a name
 * with top and bottom line numbers.
 */
using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities
{
    [Guid("4EFCF36F-694B-40DD-A436-5B2259246CFD")]
    public interface IVFProgramUnit
    {
        string Name { get; }
        int TopLine { get; }
        int BottomLine { get; }
    }

    [Guid("7882B455-5738-4D96-9E1F-6B4A2584DBD2")]
    public interface IVFSource
    {
        IVFProgramUnit GetCurrentProgramUnit();
    }
}
