/*
 * Lists outcomes of the last configuration; the values are implicit, zero to four in declared
 * order, so inserting a member renumbers every member after it.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicData.Property
{
    [TypeGuidAttribute("{97481143-C2F2-4821-BED2-FDD59C148F1F}")] // persisted
    [StorageVersionAttribute("1.0.12.92")]
    public enum LastConfigStatus
    {
        None,
        Unknown,
        Ok,
        Warning,
        Error
    }
}
