// Stand-in for the maker's WPF user-control library: the settings the address editor starts from:
// the address each protocol starts at, and the baud rate of a serial link.
using FenveZa.Connection;

namespace FenveZa.Common.WPFUserControls.ViewModels
{
    public class CommsAddressProperties
    {
        public CommsAddress DefaultIPAddress { get; set; }

        public CommsAddress DefaultRtuAddress { get; set; }

        /// <summary>Bits a second.</summary>
        public int BaudRate { get; set; } = 19200;
    }
}
