// Stand-in for the maker's comms server library: asks a device for parameter values with their types.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPReadWithTypeRequest
    {
        public List<ParameterID> Parameters { get; } = new List<ParameterID>();
    }
}
