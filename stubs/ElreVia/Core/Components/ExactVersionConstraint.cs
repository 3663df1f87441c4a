// Stand-in for the host platform: a constraint that admits exactly one version of a plug-in.
using System;

namespace _3S.ElreVia.Core.Components
{
    public class ExactVersionConstraint : VersionConstraint
    {
        public ExactVersionConstraint(Version version)
            : base(version ?? throw new ArgumentNullException(nameof(version)))
        {
        }
    }
}
