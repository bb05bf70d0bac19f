using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities.Cpp
{
    //---- Abstract Intel Compiler Suite ---- //
    /// <summary>
    /// The suite a compiler belongs to, handed out by IIntelCompiler.Suite; callers read no member
    /// through this interface.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIntelSuite
    {
    }
}
