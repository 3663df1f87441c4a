using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
using FenveZa.OfflineCyclicDataInterfaces.Python.Links.Mappings;

namespace FenveZa.OfflineCyclicDataInterfaces.Python.Links
{
    /// <summary>
    /// This interface describes the functionality of instances of IoLinks.
    /// </summary>
    public interface IScriptCyclicLink
    {
        /// <summary>
        /// Gets the name of the link.
        /// </summary>
        object name { get; }

        /// <summary>
        /// Gets the array of interfaces to the mappings in the link.
        /// </summary>
        object mappings { get; }

        /// <summary>
        /// Gets the Link ID.
        /// </summary>
        int LinkId { get; }

        /// <summary>
        /// Gets the number of mappings in the link that are active.
        /// </summary>
        int ActiveMappings { get; }

        /// <summary>
        /// Gets the IEC menu and parameter for any mappings that map IEC objects or null.
        /// </summary>
        object[] HasIecObjectMappings { get; }

        /// <summary>
        /// Gets whether this link is published.
        /// </summary>
        bool Publishing { get; }

        /// <summary>
        /// Gets the underlying link to which this interface applies.
        /// </summary>
        ICyclicLink GetCyclicLink();

        /// <summary>
        /// Adds default mappings of IEC objects to the link, using the coupler's modules, for the
        /// publishing or subscribing side.
        /// </summary>
        void AddDefaultIecObjectMappings(
            bool publishing,
            IScriptIoCoupler coupler );
    }
}
