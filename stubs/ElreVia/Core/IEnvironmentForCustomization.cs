// Stand-in for the host platform: the customisation of the host environment.

namespace _3S.ElreVia.Core
{
    public interface IEnvironmentForCustomization
    {
    }
}
