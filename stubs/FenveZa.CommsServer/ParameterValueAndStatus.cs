// Stand-in for the maker's comms server library: a parameter's raw value and the status of its read.
namespace FenveZa.CommsServer
{
    public class ParameterValueAndStatus
    {
        public ParameterValueAndStatus()
        {
        }

        public ParameterValueAndStatus(T_PARAMETER_ACCESS_STATUS status, ParameterValue value)
        {
            Status = status;
            Value = value;
        }

        public ParameterValue Value { get; set; }

        public T_PARAMETER_ACCESS_STATUS Status { get; set; }
    }
}
