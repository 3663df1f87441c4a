// Stand-in for the maker's WPF user-control library: the comms address editor's model: the address
// it starts from and the one entered (the same until the user enters another).
using FenveZa.Connection;

namespace FenveZa.Common.WPFUserControls.ViewModels
{
    public class CommsAddressEditorViewModel
    {
        public CommsAddressEditorViewModel(CommsAddress currentAddress)
        {
            NewCommsAddress = currentAddress;
        }

        /// <summary>Whether the user may switch between an IP address and a serial link.</summary>
        public bool AllowProtocolChange { get; set; }

        public CommsAddressProperties CommsAddressProperties { get; } = new CommsAddressProperties();

        public CommsAddress NewCommsAddress { get; set; }

        /// <summary>Takes the text entered: an IP address, or a node number (serial link, if the
        /// protocol may change or the address was one); false when it is neither.</summary>
        public bool Enter(string text)
        {
            try
            {
                if (long.TryParse(text, out long node))
                {
                    if (NewCommsAddress.IsIPAddress && !AllowProtocolChange)
                        return false;
                    NewCommsAddress = CommsAddress.CreateRTUAddress(node, -1, NewCommsAddress.IsIPAddress ? CommsAddressProperties.DefaultRtuAddress?.ComPort ?? 1 : NewCommsAddress.ComPort);
                    return true;
                }
                if (!NewCommsAddress.IsIPAddress && !AllowProtocolChange)
                    return false;
                NewCommsAddress = CommsAddress.CreateIPAddress(text);
                return true;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }
    }
}
