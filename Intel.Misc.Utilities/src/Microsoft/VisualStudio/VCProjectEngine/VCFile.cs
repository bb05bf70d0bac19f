/*
 * Imports the project file interface, which extends VCProjectItem. It exposes the file's full
 * path, its per-configuration settings as an IDispatch object, and a read-write file type taken
 * from eFileType.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("6EB8DCB9-F64B-471E-A295-14A41E3C099F"), TypeIdentifier]
    public interface VCFile : VCProjectItem
    {
        [DispId(0x191)]
        string FullPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x191)]
            [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(400)]
        object FileConfigurations { [MethodImpl(MethodImplOptions.InternalCall), DispId(400)]
            [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(410)]
        eFileType FileType { [MethodImpl(MethodImplOptions.InternalCall), DispId(410)]
            get; [MethodImpl(MethodImplOptions.InternalCall), DispId(410)] [param: In]
            set; }
    }
}
