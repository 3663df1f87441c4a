/*
 * Covers link management across devices: reading existing links and their devices, checking
 * whether a device can publish or subscribe, and creating publishers and subscribers. It also sets
 * error handlers between a source and a destination link, and removes a device's links.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Devices;
using System;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Links
{
    public interface ILinkManager
    {
        IEnumerable<ILinkDevice> GetReadOnlyLinkDevices();

        IEnumerable<ILinkDevice> GetReadOnlyLinkDevices(Int32 linkId, LinkDirection? linkDirection = null);

        Boolean IsLinkMulticast(Int32 linkId);

        IEnumerable<ICyclicLink> GetReadOnlyLinks();

        IEnumerable<ICyclicLink> GetReadOnlyLinks(Int32 linkid);

        void SetLinkErrorHandlers(ICyclicLink source, ICyclicLink destination);

        Boolean CanCreate(ILinkDevice device, LinkDirection direction, LinkType type);

        /// <summary>
        /// The errors come back through the out list, so callers get the reasons along with the
        /// yes-or-no answer.
        /// </summary>
        Boolean CanSubscribeToLink(ICyclicLink publishLink, ILinkDevice subscribeDevice, out List<String> errors);

        ICyclicLink CreateSubscriber(ILinkDevice device, ICyclicLink publisher);

        ICyclicLink CreatePublisher(ILinkDevice device, Int32 linkId, LinkType type, Int64 samplePeriod, Int32 mappings, Guid sectionGuid);

        Boolean RemoveDeviceLinks(ILinkDevice device, Int32 linkId, LinkDirection direction);
    }
}
