namespace FenveZa.ElreVia.Comms
{
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

    /// <summary>
    /// Enumeration for SourceControllerType
    /// </summary>
    [TypeGuid("{C174FB33-7001-4B61-B333-9F2B9A7D49E1}")]
    public enum SourceControllerType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Standard
        /// </summary>
        Standard3S = 1,

        /// <summary>
        /// MCi
        /// </summary>
        MCi = 2,

        /// <summary>
        /// Device (like an Anybus)
        /// </summary>
        ProjectDevice = 3
    }

}
