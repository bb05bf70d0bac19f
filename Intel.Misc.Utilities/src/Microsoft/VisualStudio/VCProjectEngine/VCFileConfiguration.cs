/*
 * Imports a file's per-configuration interface. It exposes a Tool object that can be read and
 * replaced as IDispatch, and Evaluate, which passes a BSTR in and gets one back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("78875336-DFD3-4958-8296-E770BC369404"), TypeIdentifier]
    public interface VCFileConfiguration
    {
        [DispId(500)]
        object Tool { [MethodImpl(MethodImplOptions.InternalCall), DispId(500)]
            [return: MarshalAs(UnmanagedType.IDispatch)] get;
                      [MethodImpl(MethodImplOptions.InternalCall), DispId(500)] [param: In, MarshalAs(UnmanagedType.IDispatch)]
            set; }

        /// <summary>
        /// Its DispId 0x201 differs from 0x2C5, the DispId of the configuration-level Evaluate.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x201)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Evaluate([In, MarshalAs(UnmanagedType.BStr)] string bstrIn);
    }
}
