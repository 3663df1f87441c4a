namespace FenveZa.ElreVia.Comms.Online_Services
{
    using _3S.ElreVia.Core.Online;
    using FenveZa.CommsServer;

    /// <summary>
    /// The coupler's online device as the host sees it, and the requests it sends to the coupler
    /// at the address of its device object.
    /// </summary>
    internal partial class IoOnlineDevice : IOnlineDevice17
    {
        /// <summary>
        /// Sends the request (an identify or a file information request) to the coupler and waits
        /// for its answer; the response is null unless the answer is of the type asked for.
        /// </summary>
        internal T_RESPONSE_STATUS SendRequest<T>(object request, out T response)
            where T : class
        {
            response = null;
            var address = (ICTDeviceAddress)this.DeviceObject.CommunicationSettings.Address;
            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(address.CreateCommsProtocol()))
            {
                if (request is ECMPIdentifyRequest identify)
                {
                    commsUser.Identify(address.CreateCommsAddress(), identify);
                }
                else
                {
                    commsUser.FileInfo(address.CreateCommsAddress(), (FileInfoRequest)request);
                }
                object answer;
                T_RESPONSE_STATUS status = CommsHelper.WaitForResponse(commsUser, out answer);
                response = answer as T;
                return status;
            }
        }
    }
}
