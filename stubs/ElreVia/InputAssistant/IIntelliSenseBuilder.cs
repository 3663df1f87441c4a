// Stand-in for the host platform: the items a text editor's completion list offers from input-assistant categories.
using System;

namespace _3S.ElreVia.InputAssistant
{
    public interface IIntelliSenseBuilder
    {
        IInputAssistantCategory[] Categories { get; set; }

        /// <summary>The categories' items whose names begin with the text.</summary>
        IInputAssistantItem[] GetItems(string stText, int nProjectHandle, Guid objectGuid);
    }
}
