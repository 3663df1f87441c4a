// Stand-in for the host platform: the input assistant's category of the ActiveX controls registered on the machine;
// this machine registers none, so it lists nothing.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{B7D35C16-8E2A-4F49-9C01-6A4E2F8D7B35}")]
    public class AvailableActiveXInputAssistantCategory : IInputAssistantCategory
    {
        public string Name => "ActiveX";

        public bool EnableStructuredView => false;

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
    }
}
