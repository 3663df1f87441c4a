// Stand-in for the host platform: the message service whose prompts can be answered once for all.
namespace _3S.ElreVia.Core
{
    public interface IMessageServiceWithKeys
    {
    }
}
