// Stand-in for the maker's comms server library: a comms user that polls the parameters added to it
// in a loop and reports each value read. The devices are those of the network stand-in.
using System;
using System.Collections.Generic;
using System.Threading;
using FenveZa.Common;

namespace FenveZa.CommsServer.Protocols
{
    public class DataLoopUser : IDisposable
    {
        private readonly List<Tuple<CommsAddress, ParameterID>> _parameters = new List<Tuple<CommsAddress, ParameterID>>();
        private Protocol _protocol;
        private Timer _timer;

        public event EventHandler<ParameterUpdatedEventArgs> ParameterValueUpdated;

        public T_STATUS Go(Protocol protocol)
        {
            _protocol = protocol;
            _timer = new Timer(_ => Poll(), null, 0, 200);
            return T_STATUS.OK;
        }

        public void AddParameter(CommsAddress address, ParameterID parameter)
        {
            lock (_parameters)
                _parameters.Add(Tuple.Create(address, parameter));
        }

        public void RemoveParameter(CommsAddress address, ParameterID parameter)
        {
            lock (_parameters)
                _parameters.RemoveAll(p => Equals(p.Item1, address) && p.Item2.Menu == parameter.Menu && p.Item2.Parameter == parameter.Parameter);
        }

        private void Poll()
        {
            List<Tuple<CommsAddress, ParameterID>> parameters;
            lock (_parameters)
                parameters = new List<Tuple<CommsAddress, ParameterID>>(_parameters);
            foreach (var p in parameters)
            {
                ParameterValue value = StandInDrive.Find(_protocol, p.Item1)?.Read(p.Item2);
                ParameterValueUpdated?.Invoke(this, new ParameterUpdatedEventArgs(value != null, new ParameterIDAndValueAndDPs(p.Item2, value, 0)));
            }
        }

        /// <summary>Stops polling; Go starts it again.</summary>
        public void Stop() => _timer?.Change(Timeout.Infinite, Timeout.Infinite);

        public void Dispose() => _timer?.Dispose();
    }
}
