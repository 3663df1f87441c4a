using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    /// <summary>
    /// TypeGuid fixes the type identity used for this enum.
    /// </summary>
    [TypeGuid("{F17C3068-F4B6-451C-B803-5A055247684D}")]
    public enum PerformanceCacheAttrib {
        /// <summary>
        /// Explicit values keep persisted numbers stable.
        /// </summary>
        None = 0,
        Default = 1,
        Always = 2,
        Never = 3,
        // Values of the attribute that 016's cache manager and signature checker read.
        RunInCache = 4,
        RunOutOfCache = 5,
        RunOutOfCacheIfOverridden = 6,
        Cyclic = 7,
        Background = 8,
        Invalid = 9
    }
}
