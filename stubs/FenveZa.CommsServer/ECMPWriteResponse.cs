// Stand-in for the maker's comms server library: the status of each parameter a drive wrote.
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.CommsServer
{
    public class ECMPWriteResponse : ECMPUserResponse
    {
        /// <summary>The request answered (a status file's answer gives it back).</summary>
        public ECMPWriteRequest Request { get; set; }

        public List<T_PARAMETER_ACCESS_STATUS> ParameterAccessStatuses { get; } = new List<T_PARAMETER_ACCESS_STATUS>();

        /// <summary>OK when every parameter was written.</summary>
        public T_PARAMETER_ACCESS_STATUS OverallStatus =>
            ParameterAccessStatuses.FirstOrDefault(s => s != T_PARAMETER_ACCESS_STATUS.OK);
    }
}
