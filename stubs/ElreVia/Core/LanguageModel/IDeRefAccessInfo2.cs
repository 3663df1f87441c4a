// Stand-in for the host platform: a variable reached through a pointer: the pointer's address and the offset behind it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDeRefAccessInfo2 : IDeRefAccessInfo
    {
        IAddressInfo Base { get; }

        int Offset { get; }
    }
}
