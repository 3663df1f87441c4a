// Stand-in for the host platform: the direct address (%I, %Q, %M) of an input-assistant item.
namespace _3S.ElreVia.InputAssistant
{
    public interface IDirectVariable
    {
    }
}
