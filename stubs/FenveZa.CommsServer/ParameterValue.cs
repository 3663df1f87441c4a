// Stand-in for the maker's comms server library: the value of a drive parameter.
namespace FenveZa.CommsServer
{
    public class ParameterValue
    {
        public int INTData { get; set; }
    }
}
