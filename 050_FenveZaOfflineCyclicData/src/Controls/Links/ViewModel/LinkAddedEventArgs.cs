using System;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Event arguments for when a link is added.
    /// </summary>
    public class LinkAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Publisher device.
        /// </summary>
        public LogicalLinkDevice Publisher { get; set; }

        /// <summary>
        /// Subscriber devices.
        /// </summary>
        public List<LogicalLinkDevice> Subscribers { get; set; }
    }
}
