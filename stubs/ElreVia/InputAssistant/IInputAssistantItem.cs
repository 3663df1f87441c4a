// Stand-in for the host platform: an item the input assistant lists (a variable, a text, …).
using System.Drawing;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem
    {
        string Name { get; }

        string QualifiedName { get; }

        string Type { get; }

        Icon Icon { get; }

        string HtmlDocumentation { get; }

        bool Selectable { get; }

        IInputAssistantItem[] GetItems();
    }
}
