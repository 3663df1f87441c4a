/*
 * Names whether a link is synchronous; unlike LinkDirection, it uses the default int storage.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Links
{
    [TypeGuid("{48592D64-A7C8-41A4-9CE9-71BADEFF57D8}")] // persisted
    [StorageVersion("1.1.90.2")]
    public enum LinkType
    {
        NonSynchronous = 0,

        Synchronous = 1,
    }
}
