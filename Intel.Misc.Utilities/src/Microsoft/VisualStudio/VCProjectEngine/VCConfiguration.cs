/*
 * Imports the part of the project configuration interface used here: the platform and tools
 * objects, the configuration type, the rule collection, and Evaluate, which takes and returns a
 * BSTR. Each member is bound to a fixed DispId that must match the engine's.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("921DD76B-A230-4028-8DAE-7FC88A605676"), TypeIdentifier]
    public interface VCConfiguration
    {
        /// <summary>
        /// Platform and Tools come back as untyped IDispatch objects, so callers cast them before
        /// use.
        /// </summary>
        [DispId(0x2C2)]
        object Platform { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2C2)]
            [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(0x2C3)]
        object Tools { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2C3)]
            [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// ConfigurationType is the only member here with a setter, and writes go through the same
        /// DispId as reads.
        /// </summary>
        [DispId(0x2DC)]
        ConfigurationTypes ConfigurationType { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2DC)]
            get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2DC)] [param: In]
            set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2C5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Evaluate([In, MarshalAs(UnmanagedType.BStr)] string In);

        [DispId(0x30d)]
        IVCCollection Rules { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x30d)]
            [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
