// Stand-in for the host platform: a constant.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignedConstantAddressInfo : IAddressInfo
    {
        long Value { get; }
    }
}
