// Stand-in for the host platform: a variable reached through a pointer.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDeRefAccessInfo : IAddressInfo
    {
    }
}
