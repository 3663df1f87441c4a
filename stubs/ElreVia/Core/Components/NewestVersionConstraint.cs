// Stand-in for the host platform: a profile asks for the newest version of a plug-in.
namespace _3S.ElreVia.Core.Components
{
    public class NewestVersionConstraint : VersionConstraint
    {
        public NewestVersionConstraint() : base(null)
        {
        }
    }
}
