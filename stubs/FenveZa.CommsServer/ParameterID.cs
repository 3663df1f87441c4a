// Stand-in for the maker's comms server library: a drive parameter's menu and number.
namespace FenveZa.CommsServer
{
    public class ParameterID
    {
        public int Menu { get; set; }

        public int Parameter { get; set; }
    }
}
