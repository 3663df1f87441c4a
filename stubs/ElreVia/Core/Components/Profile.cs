// Stand-in for the host platform: one profile of the profile list. Every plug-in found is part of
// it, at any version, unless a constraint was set for it.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.ComponentModel;

namespace _3S.ElreVia.Core.Components
{
    public class Profile : IProfileInformation
    {
        public Profile(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string ProfileName => Name;

        private readonly Dictionary<Guid, VersionConstraint> _constraints = new Dictionary<Guid, VersionConstraint>();

        public VersionConstraint GetVersionConstraint(Guid plugInGuid)
        {
            return _constraints.TryGetValue(plugInGuid, out VersionConstraint constraint) ? constraint : new VersionConstraint(null);
        }

        public void SetVersionConstraint(Guid plugInGuid, VersionConstraint constraint)
        {
            _constraints[plugInGuid] = constraint ?? throw new ArgumentNullException(nameof(constraint));
        }

        public bool IsExtension(Guid plugInGuid) => false;

        /// <summary>The plug-ins of the profile: every plug-in found.</summary>
        public IEnumerable<Guid> GetEntries() => ComponentManager.Singleton?.PlugInCache.GetPlugInsFast() ?? new Guid[0];

    }
}
