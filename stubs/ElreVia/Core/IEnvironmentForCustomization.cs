// Stand-in for the host platform: the customisation values of the host environment.

namespace _3S.ElreVia.Core
{
    public interface IEnvironmentForCustomization
    {
        bool TryGetValue<T>(string stSection, string stKey, out T value);
    }
}
