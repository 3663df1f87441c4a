// Stand-in for the host platform: a constraint that takes the newest version of a plug-in found.
namespace _3S.ElreVia.Core.Components
{
    public class NewestVersionConstraint : VersionConstraint
    {
        public NewestVersionConstraint()
            : base(null)
        {
        }
    }
}
