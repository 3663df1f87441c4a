using System;


namespace FenveZa.ElreVia.Plugins.Common.Annotations
{
    /// <summary>
    /// Configure implicit use kind
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default configuration
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Accessed
        /// </summary>
        Access = 1,

        /// <summary>
        /// Assigned
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Instantiated with fixed constructor signature
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Instantiated no constructor
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }
}
