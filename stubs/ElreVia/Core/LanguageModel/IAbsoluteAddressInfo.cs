// Stand-in for the host platform: a variable at an offset of the application's data (BitOffset 255: not a bit).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAbsoluteAddressInfo : IAddressInfo
    {
        int Offset { get; }

        int BitOffset { get; }
    }
}
