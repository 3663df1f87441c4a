// Stand-in for the host platform: one version of the Message interface.
namespace _3S.ElreVia.Core.Messages
{
    public interface IMessage3 : IMessage2
    {
    }
}
