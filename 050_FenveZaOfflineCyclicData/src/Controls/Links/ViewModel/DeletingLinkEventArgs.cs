using System;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Event arguments for cyclic data devices.
    /// </summary>
    public class DeletingLinkEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeletingLinkEventArgs"/> class.
        /// </summary>
        /// <param name="link">The link that is about to be deleted.</param>
        public DeletingLinkEventArgs(LogicalLinkViewModel link)
        {
            // The setter is protected, so only derived classes can replace the link.
            this.Link = link;
        }

        /// <summary>
        /// Gets the link to be deleted.
        /// </summary>
        public LogicalLinkViewModel Link { get; protected set; }
    }
}
