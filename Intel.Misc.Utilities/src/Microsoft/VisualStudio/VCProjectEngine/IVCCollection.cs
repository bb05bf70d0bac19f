/*
 * Imports the project engine's collection interface. It is enumerable, and its default member Item
 * sits at DispId 0, taking a VARIANT index and returning an IDispatch object.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("EF0EF512-4AB7-4EEC-91D1-9E5E222EED81"), TypeIdentifier, DefaultMember("Item")]
    public interface IVCCollection : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([MarshalAs(UnmanagedType.Struct)] object Index);
    }
}
