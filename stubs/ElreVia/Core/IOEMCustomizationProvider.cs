// Stand-in for the host platform: a plug-in's product customization: the values (section, key)
// that it gives the host's OEM customization.
namespace _3S.ElreVia.Core
{
    public interface IOEMCustomizationProvider
    {
        bool HasValue(string stSection, string stKey);

        object GetValue(string stSection, string stKey);
    }
}
