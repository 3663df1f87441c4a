// Stand-in for the host platform: also documents the embedded items (members) of generated items.
using System.Drawing;

namespace _3S.ElreVia.InputAssistant
{
    public interface IGeneratedCodeInputAssistantItemProvider2 : IGeneratedCodeInputAssistantItemProvider
    {
        /// <summary>The documentation of the item, or null when the item is not this provider's.</summary>
        string GetDocumentation(string stItem);

        Icon GetEmbeddedItemIcon(string stItem, string stParentItem);

        string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem);

        string GetEmbeddedItemDocumentation(string stItem, string stParentItem);
    }
}
