using System;

namespace FenveZa.OfflineCyclicData.Links.Mappings
{
    /// <summary>
    /// Indicates that the user has attempted to exceed the maximum number of mappings allowed in a link element (Publish or Subscribe).
    /// </summary>
    public class MaxMappingsExceededException : Exception
    {
        /// <summary>
        /// The per-link limit that was exceeded, so the message can state it.
        /// </summary>
        public int MaxMappings  { get; private set; }

        public MaxMappingsExceededException(int maxMappings)
        {
            MaxMappings = maxMappings;
        }
    }
}
