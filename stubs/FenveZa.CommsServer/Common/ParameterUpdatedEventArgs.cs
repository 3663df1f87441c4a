// Stand-in for the maker's common library: a parameter value that a polling loop read (Ok: the
// device answered).
using System;
using FenveZa.CommsServer;

namespace FenveZa.Common
{
    public class ParameterUpdatedEventArgs : EventArgs
    {
        public ParameterUpdatedEventArgs(bool ok, ParameterIDAndValueAndDPs parameter)
        {
            Ok = ok;
            Parameter = parameter;
        }

        public bool Ok { get; }

        public ParameterIDAndValueAndDPs Parameter { get; }
    }
}
