/*
 * Imports the project interface, which extends VCProjectItem, only for Configurations, returned as
 * an untyped IDispatch object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("DBF177F2-06DB-4A47-8AAD-C8E12BFD6C86"), TypeIdentifier]
    public interface VCProject : VCProjectItem
    {
        [DispId(0x328)]
        object Configurations { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x328)]
            [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
