/*
 * Lists how a link's mappings are addressed; the values are explicit, so reordering the members
 * would not change them.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Links.Mappings
{
    /// <summary>
    /// Types of supported mapping mode
    /// </summary>
    [TypeGuid("{2EE9C6D0-1024-4862-AFA5-E20036F38686}")] // persisted
    [StorageVersion("1.1.90.2")]
    public enum MappingMode
    {
        Parameter = 0,

        Variable = 1,

        NameOnly = 2,

        CanOpen = 3
    }
}
