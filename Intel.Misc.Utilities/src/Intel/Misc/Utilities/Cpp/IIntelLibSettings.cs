/*
 * Declares a dual COM interface for listing platforms and library types, and for reading or
 * choosing the selected library for a given platform and type.
 */
using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities.Cpp
{
    //---- Abstract Intel Library ---- //
    [Guid("448C5B02-C5A6-4213-844A-83D434158F3A")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIntelLibSettings
    {
        string[] GetPlatforms();
        string[] GetLibraryTypes(string platform);
        IIntelLibrary GetSelectedLibrary(string platform, string libType);
        void SetSelectedLibrary(string platform, string type, string name);
    }
}
