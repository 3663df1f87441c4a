// Stand-in for the host platform: one profile of the profile list. Every plug-in found is part of
// it, at the newest version unless the profile pins a version.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Components
{
    public class Profile
    {
        public Profile(string name)
        {
            Name = name;
        }

        public string Name { get; }

        private readonly Dictionary<Guid, VersionConstraint> _constraints = new Dictionary<Guid, VersionConstraint>();

        public VersionConstraint GetVersionConstraint(Guid plugInGuid) =>
            _constraints.TryGetValue(plugInGuid, out VersionConstraint constraint) ? constraint : new NewestVersionConstraint();

        public void SetVersionConstraint(Guid plugInGuid, VersionConstraint constraint) => _constraints[plugInGuid] = constraint;

        public bool IsExtension(Guid plugInGuid) => false;
    }
}
