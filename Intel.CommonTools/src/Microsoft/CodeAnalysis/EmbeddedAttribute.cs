namespace Microsoft.CodeAnalysis;

/// <summary>
/// This attribute is added automatically by the compiler when specific C#
/// features are used, such as ReadOnlyReferenceAttribute
/// </summary>
[global::System.AttributeUsage(
    global::System.AttributeTargets.Class
    | global::System.AttributeTargets.Struct
    | global::System.AttributeTargets.Enum
    | global::System.AttributeTargets.Interface
    | global::System.AttributeTargets.Delegate)]
internal sealed class EmbeddedAttribute : global::System.Attribute
{
}
