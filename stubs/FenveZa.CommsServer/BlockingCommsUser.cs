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
            response = device == null ? null : new ECMPIdentifyResponse { AttributeData = request.Attribute == T_IDENTIFY_ATTRIBUTE.IA_PROD_VERSION_SUMMARY ? "fw=V" + device.Firmware : device.ProductString, CANopenProfileId = device.CANopenProfileId };
            return device == null ? T_RESPONSE_STATUS.CS_TIMED_OUT : T_RESPONSE_STATUS.Success;
        }

        /// <summary>Resets the device at the address; it times out where no device answers.</summary>
        public T_RESPONSE_STATUS Reset(CommsAddress address, ECMPResetRequest request, out ECMPResetResponse response)
        {
            StandInNetwork.Device device = StandInNetwork.Find(_protocol, address);
            response = device == null ? null : new ECMPResetResponse();
            return device == null ? T_RESPONSE_STATUS.CS_TIMED_OUT : T_RESPONSE_STATUS.Success;
        }

        private static CommunicationsTimeouts _timeouts = new CommunicationsTimeouts();

        public static CommunicationsTimeouts Timeouts() => _timeouts;

        public static void SetTimeouts(CommunicationsTimeouts timeouts) => _timeouts = timeouts;

        public void Dispose()
        {
        }
    }
}
