// Stand-in for the host platform: an input-assistant item that offers itself to the IntelliSense list.
using System.Collections.Generic;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem6 : IInputAssistantItem5
    {
        void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
    }
}
