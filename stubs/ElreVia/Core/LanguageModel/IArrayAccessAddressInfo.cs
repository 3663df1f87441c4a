// Stand-in for the host platform: an element of an array.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArrayAccessAddressInfo : IAddressInfo
    {
    }
}
