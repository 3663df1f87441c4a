// Stand-in for the host platform: an image pool input assistant that works on a text box given to it.
namespace _3S.ElreVia.Controls
{
    public interface IInputAssistantImagePoolEditor
    {
    }
}
