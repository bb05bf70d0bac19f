// This attribute is added automatically by the compiler when reference types
// are annotated using C#'s Nullable Reference Type feature.
namespace System.Runtime.CompilerServices
{
#if !NET7_0_OR_GREATER
    [AttributeUsage(AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Method
        | AttributeTargets.Interface
        | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte e)
        {
            Flag = e;
        }
    }
#endif
}
