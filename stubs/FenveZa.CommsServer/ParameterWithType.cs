// Stand-in for the maker's comms server library: a drive parameter value with its data type.
namespace FenveZa.CommsServer
{
    public class ParameterWithType
    {
    }
}
