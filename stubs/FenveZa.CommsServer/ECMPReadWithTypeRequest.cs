// Stand-in for the maker's comms server library: a request to read drive parameters with their types.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPReadWithTypeRequest : ECMPUserRequest
    {
        public ECMPReadWithTypeRequest()
        {
        }

        public ECMPReadWithTypeRequest(int menu, int parameter)
        {
            Parameters.Add(new ParameterID(menu, parameter));
        }

        public ECMPReadWithTypeRequest(int slot, int menu, int parameter)
        {
            Parameters.Add(new ParameterID(slot, menu, parameter));
        }

        public List<ParameterID> Parameters { get; } = new List<ParameterID>();
    }
}
