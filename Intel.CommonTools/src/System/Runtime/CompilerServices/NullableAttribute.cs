// This attribute is added automatically by the compiler when reference types
// are annotated using C#'s Nullable Reference Type feature.

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Defined here because .NET Framework 4.8 does not ship this type and the compiler needs it to
    /// write nullable metadata.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Property
        | AttributeTargets.Field
        | AttributeTargets.Event
        | AttributeTargets.Parameter
        | AttributeTargets.ReturnValue
        | AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// One byte applies a single nullability state to the whole type.
        /// </summary>
        public NullableAttribute(byte e)
        {
            NullableFlags = new byte[] { e };
        }

        /// <summary>
        /// One byte per type in the signature, in the compiler's order; the array is stored without
        /// a copy.
        /// </summary>
        public NullableAttribute(byte[] e)
        {
            NullableFlags = e;
        }
    }
}
