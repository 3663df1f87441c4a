// Stand-in for the host platform: a variable on the stack.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IStackRelativeAddressInfo : IAddressInfo
    {
    }
}
