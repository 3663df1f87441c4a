// Stand-in for the host platform: one version of the VersionCompatibilityManager interface.
namespace _3S.ElreVia.VersionCompatibilityManager
{
    public interface IVersionCompatibilityManager3 : IVersionCompatibilityManager2
    {
    }
}
