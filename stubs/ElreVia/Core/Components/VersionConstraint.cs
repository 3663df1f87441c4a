// Stand-in for the host platform: the version of a plug-in that a profile asks for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.Core.Components
{
    public class VersionConstraint
    {
        public VersionConstraint(Version version)
        {
            Version = version;
        }

        /// <summary>Null stands for any version.</summary>
        public Version Version { get; }

        public Version FindVersionFast(IEnumerable<Version> versions)
        {
            return versions?.Where(v => Version == null || v == Version).OrderByDescending(v => v).FirstOrDefault();
        }

        /// <summary>The version itself when the constraint admits it, else null.</summary>
        public Version FindVersion(Version version)
        {
            return Version == null || Version == version ? version : null;
        }

        public override string ToString() => Version?.ToString() ?? "*";
    }
}
