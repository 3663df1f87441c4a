using System;
using System.Linq;
using FenveZa.Comms.DupMessages;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;

namespace FenveZa.Elrevia.Comms
{
    /// <summary>The expressions of a finished monitoring read.</summary>
    public class MonitorCompleteEventArgs : EventArgs
    {
        public MonitorCompleteEventArgs(DupMonitoringExpressionsList expressions)
        {
            Expressions = expressions;
        }

        public DupMonitoringExpressionsList Expressions { get; }
    }

    /// <summary>
    /// Reads the monitoring expressions of a drive's user program from its program heap, one tunnelled DUP
    /// request an expression (command byte, heap offset low byte first, length). An expression gets the heap bytes
    /// the drive answers as its value, or an error code when the drive does not answer with them. MonitoringComplete reports the list once it is read.
    /// </summary>
    public class ValueMonitor
    {
        private readonly Protocol _protocol;
        private readonly CommsAddress _address;
        private readonly bool _isMotorolaByteOrder;

        public ValueMonitor(Protocol protocol, CommsAddress address, bool isMotorolaByteOrder)
        {
            _protocol = protocol;
            _address = address;
            _isMotorolaByteOrder = isMotorolaByteOrder;
        }

        public event EventHandler<MonitorCompleteEventArgs> MonitoringComplete;

        public bool InProgress { get; private set; }

        public void Start(DupMonitoringExpressionsList expressions)
        {
            InProgress = true;
            try
            {
                using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(_protocol, 0))
                {
                    foreach (IDupMonitoringExpression expression in expressions)
                    {
                        var request = new TunnelFrameRequest
                        {
                            Bytes = new[] { (byte)Commands.ReadProgramHeap, (byte)expression.HeapOffset, (byte)(expression.HeapOffset >> 8), (byte)expression.Length },
                            CheckOutput = true
                        };
                        commsUser.TunnelFrame(_address, request);
                        object response;
                        byte[] reply = CommsHelper.WaitForResponse(commsUser, out response) == T_RESPONSE_STATUS.OK ? (response as TunnelFrameResponse)?.Bytes : null;
                        Commands command = Commands.ReadExecutableImageHeader;
                        bool isError = true;
                        if (reply != null && reply.Length > 0)
                        {
                            DupMessaging.GetCommandAndError(reply[0], out command, out isError);
                        }
                        if (isError || command != Commands.ReadProgramHeap || reply.Length != 1 + expression.Length)
                        {
                            expression.ErrorCode = MonitoringErrorCode.Unknown;
                        }
                        else if (expression is DupMonitoringExpression read)
                        {
                            read.Value = reply.Skip(1).ToArray();
                        }
                    }
                }
            }
            finally
            {
                InProgress = false;
            }
            MonitoringComplete?.Invoke(this, new MonitorCompleteEventArgs(expressions));
        }
    }
}
