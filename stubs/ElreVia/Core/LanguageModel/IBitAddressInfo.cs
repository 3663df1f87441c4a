// Stand-in for the host platform: a bit of a variable.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IBitAddressInfo : IAddressInfo
    {
        IAddressInfo Base { get; }

        int BitOffset { get; }
    }
}
