// Stand-in for the maker's comms server library: a device's answer to a read with types.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPReadWithTypeResponse
    {
        /// <summary>The request answered.</summary>
        public ECMPReadWithTypeRequest Request { get; set; }

        public T_PARAMETER_ACCESS_STATUS OverallStatus { get; set; }

        public List<ParameterWithType> ParameterValues { get; } = new List<ParameterWithType>();
    }
}
