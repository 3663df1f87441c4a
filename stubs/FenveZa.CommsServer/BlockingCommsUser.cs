// Stand-in for the maker's comms server library: a comms user whose requests wait for the device's
// answer. The devices are those of the network stand-in (StandInNetwork); nothing is sent anywhere.
using System;

namespace FenveZa.CommsServer
{
    public class BlockingCommsUser : IDisposable
    {
        private Protocol _protocol;

        /// <summary>Starts the comms user on the protocol.</summary>
        public T_STATUS Go(Protocol protocol)
        {
            _protocol = protocol;
            return T_STATUS.Started;
        }

        /// <summary>Asks the device at the address to identify itself; it times out where no device answers.</summary>
        public T_RESPONSE_STATUS Identify(CommsAddress address, ECMPIdentifyRequest request, out ECMPIdentifyResponse response)
        {
            StandInNetwork.Device device = StandInNetwork.Find(_protocol, address);
            response = device == null ? null : new ECMPIdentifyResponse { AttributeData = device.ProductString, CANopenProfileId = device.CANopenProfileId };
            return device == null ? T_RESPONSE_STATUS.CS_TIMED_OUT : T_RESPONSE_STATUS.Success;
        }

        public void Dispose()
        {
        }
    }
}
