using System.Collections.Generic;
using FenveZa.Elrevia.Comms;

namespace FenveZa.ElreVia.Comms.Gateway
{
    /// <summary>
    /// A device a network scan found, with the details the gateway reports for it and the option
    /// modules fitted to it.
    /// </summary>
    class NetworkNode
    {
        public NetworkNode(IDeviceDetails details)
        {
            Details = details;
        }

        public IDeviceDetails Details { get; }

        /// <summary>The option modules' nodes; null until one is added.</summary>
        public List<NetworkNode> Options { get; private set; }

        public void AddOption(NetworkNode option)
        {
            (Options ?? (Options = new List<NetworkNode>())).Add(option);
        }

        /// <summary>
        /// The same device under the generic device id (its options are not carried over); null when
        /// there is no id.
        /// </summary>
        public NetworkNode AsGeneric(DeviceId genericDeviceId)
        {
            if (genericDeviceId == null)
            {
                return null;
            }
            return new NetworkNode(new DeviceDetails
            {
                Name = Details.Name,
                Address = Details.Address,
                InterfaceAddress = Details.InterfaceAddress,
                Protocol = Details.Protocol,
                Id = genericDeviceId,
                Type = Details.Type,
                Vendor = Details.Vendor,
                Version = Details.Version,
                OptionId = Details.OptionId,
            });
        }
    }
}
