// Stand-in for the host platform: an input-assistant item with a comment, offered to the IntelliSense list.
using System.Collections.Generic;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem2 : IInputAssistantItem
    {
        new bool Selectable { set; }

        string Comment { get; }

        void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
    }
}
