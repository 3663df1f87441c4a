// Stand-in for the host platform: an input-assistant item with its documentation, image and origin.
using System.Drawing;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem3 : IInputAssistantItem2
    {
        new bool Selectable { get; }

        string HtmlDocumentation { get; }

        Image Image { get; }

        string GVLPrefix { get; }

        string Namespace { get; }

        string Origin { get; }
    }
}
