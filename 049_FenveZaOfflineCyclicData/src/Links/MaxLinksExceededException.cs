using System;

namespace FenveZa.OfflineCyclicData.Links
{
    /// <summary>
    /// Indicates that the user has attempted to exceed the maximum number of mappings allowed in a link element (Publish or Subscribe).
    /// </summary>
    public class MaxLinksExceededException : Exception
    {
        /// <summary>
        /// The limit that was exceeded, so the message can state it.
        /// </summary>
        public int MaxLinks { get; private set; }

        public MaxLinksExceededException(int maxLinks)
        {
            MaxLinks = maxLinks;
        }
    }
}
