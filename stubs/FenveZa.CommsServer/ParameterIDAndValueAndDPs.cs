// Stand-in for the maker's comms server library: a monitored parameter: its id, value and decimal places.
namespace FenveZa.CommsServer
{
    public class ParameterIDAndValueAndDPs
    {
        public ParameterID ParameterID { get; set; }

        public ParameterValue Value { get; set; }
    }
}
