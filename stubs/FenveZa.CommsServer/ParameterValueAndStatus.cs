// Stand-in for the maker's comms server library: a parameter's raw value and the status of its read.
namespace FenveZa.CommsServer
{
    public class ParameterValueAndStatus
    {
        public ParameterValue Value { get; set; }
    }
}
