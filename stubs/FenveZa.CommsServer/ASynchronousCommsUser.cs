// Stand-in for the maker's comms server library: a comms user whose requests report their end through
// Response. The devices are those of the network stand-in (StandInNetwork); a device keeps the
// parameters written to it (Written); nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ASynchronousCommsUser : IDisposable
    {
        public delegate void ResponseHandler(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status);

        private Protocol _protocol;

        /// <summary>The parameters written to the devices: (address, slot, menu, parameter) → value, in the order written.</summary>
        public static List<Tuple<CommsAddress, ParameterID, ParameterValue>> Written { get; } = new List<Tuple<CommsAddress, ParameterID, ParameterValue>>();

        public event ResponseHandler Response;

        public T_STATUS Go(Protocol protocol)
        {
            _protocol = protocol;
            return T_STATUS.Started;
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

        public void Stop()
        {
            _protocol = null;
        }

        public void Dispose()
        {
        }
    }
}
