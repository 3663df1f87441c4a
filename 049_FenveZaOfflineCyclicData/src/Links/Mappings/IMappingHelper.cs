/*
 * Helpers that align subscriber mappings with a publisher's links or with a single mapping, pick a
 * link's mapping type, and renumber IEC mappings for the given slice Guids.
 */
using System;
using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.Links.Mappings
{
    public interface IMappingHelper
    {
        void MakeMappingsMatch(ICyclicLink publisher, IEnumerable<ICyclicLink> subscribers);

        void MakeMappingsMatch(IMapping mapping, IEnumerable<ICyclicLink> subscribers);

        void MakeMappingsMatch(IMapping mapping, ICyclicLink subscriber);

        MappingType GetMappingType(ICyclicLink link);

        void ReIndexIecMappings(IEnumerable<ICyclicLink> links, List<Guid> sliceGuids);
    }
}
