namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Marker attribute the compiler looks for by name; it has no members.
    /// </summary>
    sealed class EmbeddedAttribute : System.Attribute
    {

    }
}
