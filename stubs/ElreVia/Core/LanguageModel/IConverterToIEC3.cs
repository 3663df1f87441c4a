// Stand-in for the host platform: one version of the ConverterToIEC interface: WSTRING literals.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC3 : IConverterToIEC
    {
        string GetDoubleByteString(string stValue, bool bWithoutTypePrefix);
    }
}
