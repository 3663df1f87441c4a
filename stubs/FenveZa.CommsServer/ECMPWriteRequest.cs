// Stand-in for the maker's comms server library: a request to write drive parameters.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPWriteRequest : ECMPUserRequest
    {
        public ECMPWriteRequest()
        {
        }

        /// <summary>Writes an integer value to a drive menu parameter.</summary>
        public ECMPWriteRequest(int menu, int parameter, int value, int decimalPlaces)
        {
            Parameters.Add(new ParameterIDAndValueAndDPs(new ParameterID(menu, parameter), new ParameterValue(value), decimalPlaces));
        }

        public ECMPWriteRequest(int slot, int menu, int parameter, ParameterValue value, int decimalPlaces)
        {
            Parameters.Add(new ParameterIDAndValueAndDPs(new ParameterID(slot, menu, parameter), value, decimalPlaces));
        }

        public ECMPWriteRequest(ParameterID parameter, ParameterValue value, int decimalPlaces)
        {
            Parameters.Add(new ParameterIDAndValueAndDPs(parameter, value, decimalPlaces));
        }

        public List<ParameterIDAndValueAndDPs> Parameters { get; } = new List<ParameterIDAndValueAndDPs>();
    }
}
