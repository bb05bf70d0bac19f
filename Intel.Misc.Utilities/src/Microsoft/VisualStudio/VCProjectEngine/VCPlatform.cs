/*
 * Imports the platform interface only for its Name, returned as a BSTR under DispId 0x9c9.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("E2A1C8FF-6174-49FA-9476-DC188BD947B5"), TypeIdentifier]
    public interface VCPlatform
    {
        [DispId(0x9c9)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x9c9)]
            [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
