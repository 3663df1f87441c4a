// Stand-in for the host platform: an input-assistant item that can be made selectable.
namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem2 : IInputAssistantItem
    {
        bool Selectable { set; }
    }
}
