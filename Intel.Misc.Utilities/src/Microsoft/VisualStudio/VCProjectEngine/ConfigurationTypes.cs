/*
 * Type-equivalent local copy of the project engine's configuration-type enum. The values are not
 * consecutive: typeStaticLibrary is 4 and typeGeneric is 10.
 */
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [TypeIdentifier("2FA4AAA3-0285-495E-AC12-8239B65791EA", "Microsoft.VisualStudio.VCProjectEngine.ConfigurationTypes")]
    public enum ConfigurationTypes
    {
        typeUnknown = 0,
        typeApplication = 1,
        typeDynamicLibrary = 2,
        typeStaticLibrary = 4,
        typeGeneric = 10
    }
}
