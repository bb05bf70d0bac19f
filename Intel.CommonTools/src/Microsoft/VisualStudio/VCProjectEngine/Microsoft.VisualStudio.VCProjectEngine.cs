/*
 * Declares COM interfaces and one enum of a project engine: a project with its configurations and
 * references, a configuration with its debug settings, primary output, type and rules, a
 * collection type, and a rule storage that looks up property values by name. Members bind by
 * DispId. Several return untyped IDispatch objects that the caller casts to one of these
 * interfaces. [TypeIdentifier] makes each declaration type-equivalent to any other with the same
 * GUID, so host objects convert to it without a shared interop assembly.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 1591

namespace Microsoft.VisualStudio.VCProjectEngine
{
    /// <summary>
    /// Returned, already typed, by VCProject.ActiveConfiguration.
    /// </summary>
    [ComImport]
    [Guid("921DD76B-A230-4028-8DAE-7FC88A605676")]
    [TypeIdentifier]
    public interface VCConfiguration
    {
        /// <summary>
        /// Typed as object and marshaled as IDispatch, so the caller casts it to whatever settings
        /// interface it needs.
        /// </summary>
        [DispId(728)]
        object DebugSettings
        {
            [DispId(728)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(721)]
        string PrimaryOutput
        {
            [DispId(721)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// An enum with no MarshalAs crosses COM as its underlying integer, so the values in
        /// ConfigurationTypes must match the host's numbers exactly.
        /// </summary>
        [DispId(732)]
        ConfigurationTypes ConfigurationType
        {
            [DispId(732)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(732)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Items from this collection come back as IDispatch objects, whether fetched through Item
        /// or through foreach.
        /// </summary>
        [DispId(781)]
        IVCCollection Rules
        {
            [DispId(781)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport]
    [Guid("4B7EB22D-C745-4F7A-95B7-A662D2A25ED4")]
    [TypeIdentifier]
    public interface VCDebugSettings
    {
        [DispId(2332)]
        string Environment
        {
            [DispId(2332)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2332)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
    
    /// <summary>
    /// Inheriting IEnumerable lets callers loop over the collection with foreach. Item, marked as
    /// the default member, is the indexed alternative.
    /// </summary>
    [ComImport]
    [Guid("EF0EF512-4AB7-4EEC-91D1-9E5E222EED81")]
    [DefaultMember("Item")]
    [TypeIdentifier]
    public interface IVCCollection : IEnumerable
    {
        /// <summary>
        /// The index is marshaled as a VARIANT (UnmanagedType.Struct), so any boxed value, such as
        /// an int or a string, can be passed as the key.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([MarshalAs(UnmanagedType.Struct)] object Index);
    }
    [ComImport]
    [Guid("E642C68E-B883-4F4F-B946-787A07FB3975")]
    [TypeIdentifier]
    public interface IVCRulePropertyStorage
    {
        /// <summary>
        /// Takes a property name and returns its value, with both strings marshaled as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUnevaluatedPropertyValue([In] [MarshalAs(UnmanagedType.BStr)] string bstrPropertyName);
    }
    /// <summary>
    /// The TypeIdentifier's scope GUID and full name identify this enum for type equivalence. The
    /// values are not contiguous (0, 1, 2, 4 and 0x0A, which is 10), so code must compare by member
    /// and must not assume a range or a fixed step.
    /// </summary>
    [TypeIdentifier("2FA4AAA3-0285-495E-AC12-8239B65791EA", "Microsoft.VisualStudio.VCProjectEngine.ConfigurationTypes")]
    public enum ConfigurationTypes
    {
        typeUnknown = 0,
        typeApplication = 1,
        typeDynamicLibrary = 2,
        typeStaticLibrary = 4,
        typeGeneric = 0x0A
    }
}
namespace Microsoft.VisualStudio.VCProjectEngine
{
    /// <summary>
    /// Configurations and VCReferences return untyped IDispatch objects, while ActiveConfiguration
    /// returns a typed VCConfiguration.
    /// </summary>
    [ComImport]
    [Guid("DBF177F2-06DB-4A47-8AAD-C8E12BFD6C86")]
    [TypeIdentifier]
    public interface VCProject : VCProjectItem
    {
        [DispId(829)]
        string Name
        {
            [DispId(829)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(829)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(808)]
        object Configurations
        {
            [DispId(808)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(835)]
        object VCReferences
        {
            [DispId(835)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(837)]
        object Object
        {
            [DispId(837)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(1610809432)]
        VCConfiguration ActiveConfiguration
        {
            [DispId(1610809432)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// ReferencedProject is an untyped IDispatch object that the caller casts to whichever
    /// interface it needs.
    /// </summary>
    [ComImport]
    [Guid("5F6F17FB-DBB8-4456-A153-48E862723A68")]
    [TypeIdentifier]
    public interface VCProjectReference : VCReference
    {
        [DispId(2040)]
        object ReferencedProject
        {
            [DispId(2040)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
    /// <summary>
    /// Both enumerable and indexable through Item with a VARIANT index, the same pattern as
    /// IVCCollection.
    /// </summary>
    [ComImport]
    [Guid("692EF4E6-8596-4920-9558-66E69B9590DC")]
    [DefaultMember("Item")]
    [TypeIdentifier]
    public interface VCReferences : VCProjectItem, IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([MarshalAs(UnmanagedType.Struct)] object Index);
    }
    
}
