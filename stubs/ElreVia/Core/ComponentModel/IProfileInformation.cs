// Stand-in for the host platform: what a part may know of the active profile.
namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IProfileInformation
    {
        string ProfileName { get; }
    }
}
