/*
 * Checks that every subscriber of a published link can take the number of mappings the publisher
 * defines. Run acts on publishing links only and counts their non-empty mappings. It then finds
 * the subscribing links with the same link id and compares that count with the mapping limit of
 * each subscriber's parent device. GetCapabilities picks that limit according to the link type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Utils;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Validation.Link
{
    [TypeGuid("{D42B3B1B-E237-4099-86C2-2950338A3722}")]
    internal class SupportedMappingNumberRule : RuleLinkBase
    {
        public override void Run(IEnumerable<ICyclicLink> links, ICyclicLink link)
        {
            if (link.LinkDirection == LinkDirection.Publish)
            {
                // Null mappings still count here; only the Empty type is excluded.
                int totalMappingCount = link.Mappings.Count(m => m.Type != MappingType.Empty);

                // Subscribers are matched by LinkId, and only among the links passed to Run.
                foreach (ICyclicLink subscribingLink in links.Where(l => l.LinkId == link.LinkId && l.LinkDirection == LinkDirection.Subscribe))
                {
                    // With 12 mappings and a subscriber limit of 10 the rule fails; equal counts
                    // pass.
                    if (totalMappingCount > GetCapabilities(subscribingLink).MappingsPerLink)
                    {
                        RaiseFailureException("Link {0} has a total of {1} mappings. The subscribing device {2} can not process {1} mappings.", subscribingLink.LinkId, totalMappingCount, subscribingLink.GetParentToRead<IObject>().MetaObject.Name);
                    }
                }
            }
        }

        public override string Name => "Total Mapping Number Validation";

        public override string Description => "Check that all ends of a link can process the number of mappings defined by the publishing link.";

        /// <summary>
        /// Synchronous links use the device's sync capabilities and every other link type uses the
        /// non-sync ones. The result is null when the link has no link device parent.
        /// </summary>
        private static ILinkCapabilities GetCapabilities(ICyclicLink link)
        {
            var linkDevice = link.GetParentToRead<ILinkDevice>();

            return linkDevice != null 
                ? (link.LinkType != LinkType.Synchronous ? linkDevice.DeviceCapabilities.NonSyncCapabilities : linkDevice.DeviceCapabilities.SyncCapabilities) 
                : null;
        }
    }
}
