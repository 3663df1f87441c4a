// Stand-in for the maker's comms server library: a monitored parameter: its id, value and decimal places.
namespace FenveZa.CommsServer
{
    public class ParameterIDAndValueAndDPs
    {
        public ParameterIDAndValueAndDPs()
        {
        }

        public ParameterIDAndValueAndDPs(ParameterID parameterID, ParameterValue value, int decimalPlaces)
        {
            ParameterID = parameterID;
            Value = value;
            DecimalPlaces = decimalPlaces;
        }

        public ParameterID ParameterID { get; set; }

        public ParameterValue Value { get; set; }

        public int DecimalPlaces { get; set; }
    }
}
