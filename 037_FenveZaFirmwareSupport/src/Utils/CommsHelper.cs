using FenveZa.CommsServer;

namespace FenveZa.FirmwareSupport.Utils
{
    /// <summary>
    /// Sends one request to a drive and waits for its answer, through a blocking comms user started
    /// on the protocol for that request only.
    /// </summary>
    public static class CommsHelper
    {
        public static T_RESPONSE_STATUS BlockSendRequest(Protocol protocol, CommsAddress address, ECMPIdentifyRequest request, out ECMPIdentifyResponse response)
        {
            using (var user = new BlockingCommsUser())
            {
                user.Go(protocol);
                return user.Identify(address, request, out response);
            }
        }

        public static T_RESPONSE_STATUS BlockSendRequest(Protocol protocol, CommsAddress address, ECMPResetRequest request, out ECMPResetResponse response)
        {
            using (var user = new BlockingCommsUser())
            {
                user.Go(protocol);
                return user.Reset(address, request, out response);
            }
        }
    }
}
