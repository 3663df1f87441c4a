using System;

namespace FenveZa.ElreVia.Comms.Online_Services
{
    /// <summary>
    /// A parameter value manager was asked to read, write or monitor before it was initialised with
    /// a protocol and an address.
    /// </summary>
    public class ParameterManagerNotInitialisedException : InvalidOperationException
    {
        public ParameterManagerNotInitialisedException()
            : base("The parameter value manager has not been initialised with a protocol and an address.")
        {
        }
    }
}
