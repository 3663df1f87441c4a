// Stand-in for the host platform: one profile of the profile list. Every plug-in found is part of
// it, at any version.
using System;

namespace _3S.ElreVia.Core.Components
{
    public class Profile
    {
        public Profile(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public VersionConstraint GetVersionConstraint(Guid plugInGuid) => new VersionConstraint(null);

        public bool IsExtension(Guid plugInGuid) => false;
    }
}
