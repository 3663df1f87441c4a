// Stand-in for the maker's comms server library: a request to read drive parameters.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPReadRequest : ECMPUserRequest
    {
        public ECMPReadRequest()
        {
        }

        public ECMPReadRequest(int menu, int parameter)
        {
            Parameters.Add(new ParameterID(menu, parameter));
        }

        public ECMPReadRequest(int slot, int menu, int parameter)
        {
            Parameters.Add(new ParameterID(slot, menu, parameter));
        }

        public List<ParameterID> Parameters { get; } = new List<ParameterID>();
    }
}
