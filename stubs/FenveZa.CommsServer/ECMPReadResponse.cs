// Stand-in for the maker's comms server library: the values a drive read.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPReadResponse : ECMPUserResponse
    {
        public List<ParameterValueAndStatus> ParameterValues { get; } = new List<ParameterValueAndStatus>();
    }
}
