namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Some constant values
    /// </summary>
    public abstract class NameConstants
    {
        /// <summary>
        /// string with suffix of platform independant visualization repository application
        /// </summary>
        public const string RepositoryApplicationSuffix = "_App";

        /// <summary>
        /// Buildmode name for visualization libraries
        /// </summary>
        public const string Build = "Build";
    }

}
