// Stand-in for the host platform: how a trace configuration page asks its controller for the completions of a text.
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public delegate IInputAssistantItem[] IntelliSenseItemsProvider(string stText);
}
