// Stand-in for the host platform: the information of the active profile.

namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IProfileInformation
    {
        string ProfileName { get; }
    }
}
