using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Links.Mappings;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Devices
{
    /// <summary>
    /// Limits for one link class. A device exposes separate sets for sync and non-sync links.
    /// </summary>
    public interface ILinkCapabilities
    {
        /// <summary>
        /// Gets the number of links supported by this device.
        /// </summary>
        int NumberOfLinks { get; }

        /// <summary>
        /// Gets the number of mappings supported per link.
        /// </summary>
        int MappingsPerLink { get; }

        /// <summary>
        /// Gets the maximum number of active links.
        /// </summary>
        int NumberOfActiveLinks { get; }

        /// <summary>
        /// Gets the minimum sample period for the device.
        /// </summary>
        int MinSamplePeriod { get; }

        /// <summary>
        /// Gets the maximum sample period for the device.
        /// </summary>
        int MaxSamplePeriod { get; }

        /// <summary>
        /// Gets the default sample period.
        /// </summary>
        int DefaultSamplePeriod { get; }

        /// <summary>
        /// Gets the default timeout multiplier.
        /// </summary>
        int DefaultTimeoutMultiplier { get; }

        /// <summary>
        /// Gets MinimumTimeoutAddition value.
        /// </summary>
        int MinimumTimeoutAddition { get; }
        
        /// <summary>
        /// Mappings given to a new link, one set for each direction.
        /// </summary>
        IEnumerable<IMapping> DefaultInputMappings { get; }
        IEnumerable<IMapping> DefaultOutputMappings { get; }
    }
}
