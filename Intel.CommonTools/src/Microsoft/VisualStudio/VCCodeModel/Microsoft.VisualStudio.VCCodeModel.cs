/*
 * Declares two COM interfaces, one for a function and one for a parameter in a code model,
 * exposing names, type strings, start and end points and a parameter collection. Members bind by
 * DispId, and strings cross as BSTRs. [TypeIdentifier] with [Guid] lets the runtime treat each
 * local interface as the same type as any other declaration carrying that GUID, so objects from
 * the host convert to it directly.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 1591

namespace Microsoft.VisualStudio.VCCodeModel
{
    /// <summary>
    /// [DefaultMember] marks Name as the member used when the object is invoked by reflection or
    /// late binding without a member name.
    /// </summary>
    [ComImport]
    [DefaultMember("Name")]
    [Guid("16C2CB6E-64FC-43C5-B1FA-51677B1D9287")]
    [TypeIdentifier]
    public interface VCCodeFunction
    {
        [DispId(0)]
        string Name
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // Get and set share DispId 0 because they are the two accessors of one COM property.
            // Changing either ID would bind to a different member.
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(3)]
        string FullName
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// MarshalAs Interface returns a typed interface pointer, so the result can be used as a
        /// TextPoint without a cast.
        /// </summary>
        [DispId(10)]
        EnvDTE.TextPoint StartPoint
        {
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(11)]
        EnvDTE.TextPoint EndPoint
        {
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Typed as the general EnvDTE CodeElements collection rather than a parameter-specific
        /// one.
        /// </summary>
        [DispId(36)]
        EnvDTE.CodeElements Parameters
        {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(578)]
        string TypeString
        {
            [DispId(578)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // [In] marks the string as passed only into the COM call, with nothing copied back to
            // the caller.
            [DispId(578)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
namespace Microsoft.VisualStudio.VCCodeModel
{
    /// <summary>
    /// Uses the same DispIds as VCCodeFunction: 0 for Name and 578 for TypeString.
    /// </summary>
    [ComImport]
    [Guid("C69F7941-563C-4BBA-B3A8-8A35B981E975")]
    [DefaultMember("Name")]
    [TypeIdentifier]
    public interface VCCodeParameter
    {
        [DispId(0)]
        string Name
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(578)]
        string TypeString
        {
            [DispId(578)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(578)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
