// Stand-in for the host platform: the controller's visualization service as the programming system uses it. The
// device stand-in (OnlineDevice) keeps the clients registered on it with the events given to each; it runs no
// visualization, so it answers every client's events with an empty paint stream (nothing to draw). Other devices
// (a plug-in's online device) have no visualization clients.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Host;

namespace _3S.ElreVia.VisualObject
{
    public class VisuServiceHandler
    {
        private readonly IOnlineDevice _device;

        public VisuServiceHandler(IOnlineDevice device)
        {
            _device = device;
        }

        /// <summary>Removes the visualization client (its extern id) from the device; false: the device has no such client.</summary>
        public bool RemoveClient(uint externId) => (_device as OnlineDevice)?.VisuClients.Remove(externId) ?? false;

        /// <summary>Registers a client of the application's visualization on the device: its extern id.</summary>
        public uint RegisterClient(Guid applicationGuid)
        {
            var device = _device as OnlineDevice ?? throw new ClientRegistrationFailedException("The device has no visualization service.");
            uint externId = device.VisuClients.Count == 0 ? 1 : device.VisuClients.Keys.Max() + 1;
            device.VisuClients.Add(externId, new VisuClient(externId, applicationGuid));
            return externId;
        }

        /// <summary>
        /// Hands the client's events to the device and takes its answer: the paint stream of the client's screen. A
        /// client the device does not have is refused.
        /// </summary>
        public byte[] ProcessEvents(uint externId, IEnumerable<VisuClientEvent> events)
        {
            VisuClient client = null;
            if (!(_device is OnlineDevice device) || !device.VisuClients.TryGetValue(externId, out client))
                throw new OnlineManagerException("The device has no visualization client " + externId + ".");
            client.Events.AddRange(events);
            return new byte[0];
        }
    }
}
