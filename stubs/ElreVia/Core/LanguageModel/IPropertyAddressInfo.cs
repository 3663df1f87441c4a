// Stand-in for the host platform: a property of a function block.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPropertyAddressInfo : IAddressInfo
    {
    }
}
