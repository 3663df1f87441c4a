// Stand-in for the host platform: an input-assistant item that is just a name with an icon.
using System.Drawing;

namespace _3S.ElreVia.InputAssistant
{
    public class SingleNameInputAssistentItem : IInputAssistantItem
    {
        public SingleNameInputAssistentItem(string stName, Icon icon)
        {
            Name = stName;
            Icon = icon;
        }

        public string Name { get; }

        public string QualifiedName => Name;

        public string Type => string.Empty;

        public Icon Icon { get; }

        public string HtmlDocumentation => string.Empty;

        public bool Selectable => true;

        public IInputAssistantItem[] GetItems() => new IInputAssistantItem[0];

        public override string ToString() => Name;
    }
}
