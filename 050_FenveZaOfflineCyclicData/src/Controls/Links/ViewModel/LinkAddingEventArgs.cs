using System.Collections.Generic;
using System.ComponentModel;


namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Setting Cancel lets a handler refuse the link before it is added.
    /// </summary>
    public class LinkAddingEventArgs: CancelEventArgs
    {
        /// <summary>
        /// Event that passes info about the states of connection.
        /// <param name="publisher"> Publisher device view model </param>
        /// <param name="subscriber"> Subscriber device view model </param>
        /// </summary>
        public LinkAddingEventArgs(LinkableDeviceBase publisher, LinkableDeviceBase subscriber)
        {
            this.Publisher = publisher;
            // Begins with a single subscriber; handlers may add more through the list.
            this.Subscribers = new List<LinkableDeviceBase>() { subscriber };
        }

        public LinkableDeviceBase Publisher { get; set; }
        public List<LinkableDeviceBase> Subscribers { get; set; }

        /// <summary>
        /// This is used as the tooltip message when attempting to link to a cyclic data device.
        /// </summary>
        public string Tooltip { get; set; }
    }
}
