// Stand-in for the host platform: a completion list's items: those of its categories (their flat view) whose names
// begin with the text typed (case ignored).
using System;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{C71D3E8A-5B2F-4A96-8D0C-1E4F7A9B3C52}")]
    public class IntelliSenseBuilder : IIntelliSenseBuilder
    {
        public IInputAssistantCategory[] Categories { get; set; }

        public IInputAssistantItem[] GetItems(string stText, int nProjectHandle, Guid objectGuid)
            => (Categories ?? new IInputAssistantCategory[0])
                .SelectMany(c => c.GetItems(false, nProjectHandle, objectGuid) ?? new IInputAssistantItem[0])
                .Where(i => i.Name != null && i.Name.StartsWith(stText ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                .ToArray();
    }
}
