using System;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Event arguments for cyclic data links.
    /// </summary>
    public class LinkLineEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkLineEventArgs"/> class.
        /// </summary>
        /// <param name="link">The logical link associated with the event.</param>
        public LinkLineEventArgs(LogicalLinkViewModel link)
        {
            // The setter is protected, so only derived classes can change the link.
            this.Link = link;
        }

        /// <summary>
        /// Gets the link.
        /// </summary>
        public LogicalLinkViewModel Link { get; protected set; }
    }
}
