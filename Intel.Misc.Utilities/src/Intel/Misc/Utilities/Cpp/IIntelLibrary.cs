using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities.Cpp
{
    //---- Abstract Intel Library selection ---- //
    /// <summary>
    /// The library selected for a platform and library type, handed out by
    /// IIntelLibSettings.GetSelectedLibrary; callers read no member through this interface.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIntelLibrary
    {
    }
}
