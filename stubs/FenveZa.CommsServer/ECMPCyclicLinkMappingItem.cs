// Stand-in for the maker's comms server library: one mapped parameter of a cyclic link and its place in the process image.
namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkMappingItem
    {
        public string Name { get; set; }

        public ParameterAddress ParameterAddress { get; set; }

        public int ProcessImageOffset { get; set; }
    }
}
