/*
 * Names which way a link runs, stored as a byte; Subscribe is zero and so is the default.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Links
{
    [TypeGuid("{65D0DC21-8962-4B41-9107-014B6708A937}")] // persisted
    [StorageVersion("1.1.90.2")]
    public enum LinkDirection : byte
    {
        Subscribe = 0,

        Publish = 1
    }
}
