// Stand-in for the host platform: a message with a number and its prefix (e.g. C42).
namespace _3S.ElreVia.Core.Messages
{
    public interface IMessage4 : IMessage3
    {
        uint? Number { get; }

        string Prefix { get; }
    }
}
