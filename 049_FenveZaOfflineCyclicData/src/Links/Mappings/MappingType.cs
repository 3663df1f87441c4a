using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Globalization; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Objects;
using System;
// using _3S.ElreVia.Core.Resources; // host namespace that nothing here uses (the stand-in has no type in it)

namespace FenveZa.OfflineCyclicData.Links.Mappings
{
    /// <summary>
    /// Types of mappings supported
    /// </summary>
    [TypeGuid("{B0AE63F5-FC09-4292-A8FC-06E125C385DE}")] // persisted
    [StorageVersion("1.1.90.2")]
    public enum MappingType
    {
        /// <summary>
        /// Persisted; stored numbers must stay as they are.
        /// </summary>
        Empty = 0,

        Block = 1,

        Single = 2,

        NameOnly = 3,

        Can401 = 4
    }
}
