// Stand-in for the host platform: one version of the input-assistant item.
namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem5 : IInputAssistantItem4
    {
    }
}
