// Stand-in for the host platform: a visualization client registered on the device stand-in (OnlineDevice.VisuClients):
// the application whose visualization it shows and every event it was given, in their order.
using System;
using System.Collections.Generic;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class VisuClient
    {
        public VisuClient(uint externId, Guid applicationGuid)
        {
            ExternId = externId;
            ApplicationGuid = applicationGuid;
        }

        public uint ExternId { get; }

        public Guid ApplicationGuid { get; }

        public List<VisuClientEvent> Events { get; } = new List<VisuClientEvent>();
    }
}
