// Stand-in for the maker's comms server library: a comms user whose requests report their end
// through Response. A file write runs in the background; the other requests are answered at once,
// from the same devices as PollingCommsUser. The devices are those of the network stand-in
// (StandInNetwork); a file written to one is kept by StandInDeviceFiles, the parameters written to
// one by Written; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace FenveZa.CommsServer
{
    public class ASynchronousCommsUser : IDisposable
    {
        public delegate void ResponseHandler(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status);

        private const int BlockSize = 4096;

        private static CommunicationsTimeouts _timeouts = new CommunicationsTimeouts();

        private readonly PollingCommsUser _user = new PollingCommsUser();

        private Protocol _protocol;

        /// <summary>The parameters written to the devices: (address, slot, menu, parameter) → value, in the order written.</summary>
        public static List<Tuple<CommsAddress, ParameterID, ParameterValue>> Written { get; } = new List<Tuple<CommsAddress, ParameterID, ParameterValue>>();

        public static CommunicationsTimeouts Timeouts() => _timeouts;

        public static void SetTimeouts(CommunicationsTimeouts timeouts) => _timeouts = timeouts;

        public event ResponseHandler Response;

        public event EventHandler<FileTransferProgressChangedEventArgs> FileTransferProgressChanged;

        /// <summary>Starts the comms user on the protocol.</summary>
        public T_STATUS Go(Protocol protocol)
        {
            _protocol = protocol;
            return _user.Go(protocol);
        }

        /// <summary>
        /// Starts writing the file to the device at the address, block by block; Response gives the
        /// end (a timeout where no device answers). The file must exist on this machine.
        /// </summary>
        public T_STATUS FileWriteDisk(CommsAddress address, FileWriteDiskMessageRequest request)
        {
            byte[] data = File.ReadAllBytes(request.SourceFile);
            new Thread(() =>
            {
                if (StandInNetwork.Find(_protocol, address) == null)
                {
                    Response?.Invoke(this, null, T_RESPONSE_STATUS.CS_TIMED_OUT);
                    return;
                }
                for (int sent = 0; sent < data.Length; sent += BlockSize)
                    FileTransferProgressChanged?.Invoke(this, new FileTransferProgressChangedEventArgs(sent * 100 / data.Length));
                StandInDeviceFiles.Write(address, request.TargetPath, data);
                FileTransferProgressChanged?.Invoke(this, new FileTransferProgressChangedEventArgs(100));
                Response?.Invoke(this, new FileWriteDiskMessageResponse { Status = T_FILE_STATUS.FILE_OK }, T_RESPONSE_STATUS.RSP_OK);
            }) { IsBackground = true }.Start();
            return T_STATUS.Started;
        }

        /// <summary>
        /// Tunnels the frame to the device at the address; Response gives its answer. The device keeps
        /// the frames it got (StandInDrive.TunnelFrames); its user program answers each (StandInDupProgram);
        /// a timeout where no device answers.
        /// </summary>
        public T_STATUS TunnelFrame(CommsAddress address, TunnelFrameRequest request)
        {
            StandInDrive drive = _protocol == null ? null : StandInDrive.Find(_protocol, address);
            if (drive == null)
            {
                Response?.Invoke(this, null, T_RESPONSE_STATUS.CS_TIMED_OUT);
                return T_STATUS.OK;
            }
            lock (drive)
                drive.TunnelFrames.Add(request.Bytes);
            Response?.Invoke(this, new TunnelFrameResponse { Bytes = StandInDupProgram.Answer(drive, StandInNetwork.Find(_protocol, new CommsAddress(address, 0)).Entry, request.Bytes) }, T_RESPONSE_STATUS.OK);
            return T_STATUS.OK;
        }

        /// <summary>Writes the parameters to the device at the address; Response gives the end (a timeout where no device answers).</summary>
        public T_STATUS Write(CommsAddress address, ECMPWriteRequest request)
        {
            if (_protocol == null || StandInNetwork.Find(_protocol, address) == null)
            {
                Response?.Invoke(this, null, T_RESPONSE_STATUS.CS_TIMED_OUT);
                return T_STATUS.OK;
            }
            lock (Written)
            {
                foreach (ParameterIDAndValueAndDPs p in request.Parameters)
                    Written.Add(Tuple.Create(address, p.ParameterID, p.Value));
            }
            Response?.Invoke(this, request, T_RESPONSE_STATUS.OK);
            return T_STATUS.OK;
        }

        public T_STATUS GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request) => Report(_user.GetDiagnostics(address, request));

        public T_STATUS ReadWithType(CommsAddress address, ECMPReadWithTypeRequest request) => Report(_user.ReadWithType(address, request));

        public T_STATUS GetProgramStatus(CommsAddress address, ECMPProgramStatusRequest request) => Report(_user.GetProgramStatus(address, request));

        public T_STATUS Identify(CommsAddress address, ECMPIdentifyRequest request) => Report(_user.Identify(address, request));

        public T_STATUS CyclicLink(CommsAddress address, ECMPCyclicLinkRequestBase request) => Report(_user.CyclicLink(address, request));

        /// <summary>The cyclic-link request of the later firmware (answered as CyclicLink).</summary>
        public T_STATUS CyclicLink2(CommsAddress address, ECMPCyclicLinkRequestBase request) => Report(_user.CyclicLink(address, request));

        public T_STATUS GetSyncInfo(CommsAddress address, ECMPSyncInfoRequest request) => Report(_user.GetSyncInfo(address, request));

        private T_STATUS Report(T_STATUS sent)
        {
            if (sent == T_STATUS.OK && _user.ResponseWaiting(out object data, out T_RESPONSE_STATUS status))
                Response?.Invoke(this, data, status);
            return sent;
        }

        public void Stop()
        {
            _protocol = null;
            _user.Stop();
        }

        public void Dispose() => _user.Dispose();
    }
}
