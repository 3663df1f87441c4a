// Stand-in for the maker's comms server library: a comms user that reports each answer through its
// Response event (here at once, from the same devices as PollingCommsUser).
using System;

namespace FenveZa.CommsServer
{
    public class ASynchronousCommsUser : IDisposable
    {
        private readonly PollingCommsUser _user = new PollingCommsUser();

        public delegate void ResponseEventHandler(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status);

        public event ResponseEventHandler Response;

        public T_STATUS Go(Protocol protocol) => _user.Go(protocol);

        public T_STATUS GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request) => Report(_user.GetDiagnostics(address, request));

        public T_STATUS ReadWithType(CommsAddress address, ECMPReadWithTypeRequest request) => Report(_user.ReadWithType(address, request));

        public T_STATUS GetProgramStatus(CommsAddress address, ECMPProgramStatusRequest request) => Report(_user.GetProgramStatus(address, request));

        private T_STATUS Report(T_STATUS sent)
        {
            if (sent == T_STATUS.OK && _user.ResponseWaiting(out object data, out T_RESPONSE_STATUS status))
                Response?.Invoke(this, data, status);
            return sent;
        }

        public void Dispose() => _user.Dispose();
    }
}
