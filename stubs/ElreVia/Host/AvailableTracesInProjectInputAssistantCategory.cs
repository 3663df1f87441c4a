// Stand-in for the host platform: the input assistant's category of the traces in the project asked for; an item's
// qualified name is "name|guid" (the guid without braces), as the trace editors read the choice.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.TraceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4E1F7A92-3C5B-4D08-A6E2-9B7C1D3F5E24}")]
    public class AvailableTracesInProjectInputAssistantCategory : IInputAssistantCategory
    {
        public string Name => "Traces";

        public bool EnableStructuredView => false;

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            return om.GetAllObjects(nProjectHandle).Select(g => om.GetMetaObjectStub(nProjectHandle, g))
                .Where(s => typeof(ITraceObject).IsAssignableFrom(s.ObjectType))
                .Select(s => (IInputAssistantItem)new TraceItem(s.Name, s.Name + "|" + s.ObjectGuid.ToString("D")))
                .ToArray();
        }

        private sealed class TraceItem : SingleNameInputAssistentItem, IInputAssistantItem
        {
            public TraceItem(string stName, string stQualifiedName) : base(stName, null)
            {
                QualifiedName = stQualifiedName;
            }

            public new string QualifiedName { get; }
        }
    }
}
