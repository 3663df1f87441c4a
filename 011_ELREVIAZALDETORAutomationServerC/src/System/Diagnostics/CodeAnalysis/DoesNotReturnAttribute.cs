namespace System.Diagnostics.CodeAnalysis
{
    #pragma warning disable 1591

    ///<summary>Specifies that a method never returns to its caller.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
        ///<summary>Initializes a new instance of the <see cref="DoesNotReturnAttribute" /> class.</summary>
        public DoesNotReturnAttribute() { }
    }
}
