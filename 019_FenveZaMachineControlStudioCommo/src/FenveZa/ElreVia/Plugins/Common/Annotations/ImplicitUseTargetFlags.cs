namespace FenveZa.ElreVia.Plugins.Common.Annotations
{
    using System;

    /// <summary>
    /// Specify what is considered to be used implicitly when marked with
    /// <see cref="UsedImplicitlyAttribute"/> or <see cref="MeansImplicitUseAttribute"/>
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default value. Targets are themselves.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Itself.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Members.
        /// </summary>
        Members = 2,

        /// <summary>
        /// With members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
