// Stand-in for the host platform: whether the user is asked to choose the versions of an opened project.
namespace _3S.ElreVia.VersionCompatibilityManager
{
    public enum VersionSelectionMode
    {
        Prompt,
        IgnoreAlways,
    }
}
