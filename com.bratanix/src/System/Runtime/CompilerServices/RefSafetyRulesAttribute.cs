namespace System.Runtime.CompilerServices
{

    /// <summary>
    /// Attribute passed to all assemblies by the compiler to say how they have been compiled.
    /// <br />
    /// This needs to match the <see cref="Version"/> of the compiler
    /// or else certain rules aren't applied
    /// and hard errors can occur related to <see langword="ref"/> safety.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Module,
        AllowMultiple = false,
        Inherited = false)]
    sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Must match the compiler's ref-safety rules version.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int b) { this.Version = b; }
    }
}
