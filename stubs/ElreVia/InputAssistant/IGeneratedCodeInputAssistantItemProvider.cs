// Stand-in for the host platform: documents the items (types, enums) of generated code in the input assistant.
using System.Drawing;

namespace _3S.ElreVia.InputAssistant
{
    public interface IGeneratedCodeInputAssistantItemProvider
    {
        Icon SmallIcon { get; }

        string Provider { get; }

        string GetHtmlDocumentation(string stItem);
    }
}
