/*
 * A section groups devices by Guid under a master, with separate master and slave mappings and
 * sample periods. It holds section-wide late-data and timeout handlers and an ordered list of
 * publisher link Guids.
 */
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Links.Mappings;
using System;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Sections
{
    public interface ISection : IObject
    {
        String Description { get; set; }

        Boolean IsSyncSection { get; set; }

        Guid SectionMaster { get; set; }

        Boolean MasterLoopback { get; set; }

        ILateDataHandler LateDataHandler { get; }

        ITimeoutHandler TimeoutHandler { get; }

        ITimeoutHandler CyclicTimeoutHandler { get; }

        /// <summary>
        /// The mapping lists are settable List instances, so callers can replace them or edit them
        /// in place.
        /// </summary>
        List<IMapping> MasterMappings { get; set; }
        
        List<IMapping> SlaveMappings { get; set; }

        IEnumerable<Guid> SectionDevices { get; }

        List<Guid> OrderedPublisherLinkGuids { get; set; }

        Int64 MasterSamplePeriod { get; set; }

        Int64 SlavesSamplePeriod { get; set; }

        Boolean AddDevice(Guid deviceGuid);

        Boolean RemoveDevice(Guid deviceGuid);
    }
}
