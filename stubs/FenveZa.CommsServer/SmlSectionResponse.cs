// Stand-in for the maker's comms server library: the answers a drive wrote to its status file for one section of an SML file.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class SmlSectionResponse
    {
        public bool FullyProcessed { get; set; }

        public List<ECMPUserResponse> Responses { get; } = new List<ECMPUserResponse>();
    }
}
