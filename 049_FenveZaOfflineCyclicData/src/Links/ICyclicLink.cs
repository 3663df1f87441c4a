/*
 * Describes one end of a cyclic data link as a project object that raises property-change events.
 * It carries the link's identity within a section, its direction and type, and its timing. It also
 * holds the transport address, the data mappings and the handlers for late or missing data.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Links.Handlers;
using System.ComponentModel;
using System.Net;

namespace FenveZa.OfflineCyclicData.Links
{
    public interface ICyclicLink : IObject, INotifyPropertyChanged
    {
        Guid SectionId { get; set; }

        int LinkId { get; set; }

        bool IsEasyModeLink { get; }
        
        LinkType LinkType { get; set; }
        
        /// <summary>
        /// The direction is get-only here, unlike LinkType, so it cannot be changed through this
        /// interface.
        /// </summary>
        LinkDirection LinkDirection { get; }

        String LinkName { get; set; }

        // read only properties
        String FullDevicePathName { get; }

        // description property
        String Description { get; set; }

        Int64 SamplePeriod { get; set; }

        UInt32 MotionEngineDelay { get; set; }

        UInt32 ActualMotionEngineDelay { get; set; }

        /// <summary>
        /// Typed as System.Net.IPAddress, so both IPv4 and IPv6 addresses fit.
        /// </summary>
        IPAddress TransportAddress { get; set; } 

        Boolean AutoConfigure { get; }

        UInt32 Tag { get; }

        Boolean Active { get; set; }

        IEnumerable<IMapping> Mappings { get; }

        Boolean IecObjectMappings { get; set; }

        MappingMode MappingMode { get; set; }

        ILateDataHandler LateDataHandler { get; }

        ITimeoutHandler TimeoutHandler { get; }

        /// <summary>
        /// Gets/Sets the isRemoving Flag
        /// </summary>
        Boolean IsRemoving { get; set; }
    }
}
