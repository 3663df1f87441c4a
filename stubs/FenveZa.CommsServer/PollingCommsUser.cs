// Stand-in for the maker's comms server library: a comms user that sends requests to a device and
// is polled for the answers. No part's job reaches a device through it yet (the parts that give a
// device its comms address are not in the build), so it does not connect.
using System;

namespace FenveZa.CommsServer
{
    public class PollingCommsUser : IDisposable
    {
        private static CommunicationsTimeouts _timeouts = new CommunicationsTimeouts();

        public static CommunicationsTimeouts Timeouts() => _timeouts;

        public static void SetTimeouts(CommunicationsTimeouts timeouts) => _timeouts = timeouts;

        public T_STATUS Go(Protocol protocol) => throw new NotImplementedException();

        public void GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request) => throw new NotImplementedException();

        public void FileInfo(CommsAddress address, FileInfoRequest request) => throw new NotImplementedException();

        public bool ResponseWaiting(out object responseData, out T_RESPONSE_STATUS status) => throw new NotImplementedException();

        public void Dispose()
        {
        }
    }
}
