// Stand-in for the host platform: the version compatibility manager: keeps the version selection
// mode and the update flags it is given.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VersionCompatibilityManager;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3F0B7C2E-5D41-4A86-9E27-61C4B8D0A5F3}")]
    [SystemInterface("_3S.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager")]
    public class VersionCompatibilityManager : IVersionCompatibilityManager3
    {
        public VersionSelectionMode VersionSelectionMode { get; private set; }

        public VersionUpdateFlags VersionUpdateFlags { get; private set; }

        public void SetVersionSelectionMode(VersionSelectionMode mode) => VersionSelectionMode = mode;

        public void SetVersionUpdateFlags(VersionUpdateFlags flags) => VersionUpdateFlags = flags;
    }
}
