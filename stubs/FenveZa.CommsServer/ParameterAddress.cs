// Stand-in for the maker's comms server library: the address of a parameter, as the parameter ids give it.
namespace FenveZa.CommsServer
{
    public class ParameterAddress
    {
        public ParameterAddress(int slot, int menu, int parameter)
        {
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
            AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.IEC;
        }

        public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme { get; set; }

        public int Slot { get; set; }

        public int Menu { get; set; }

        public int Parameter { get; set; }

        public int Index { get; set; }

        public int SubIndex { get; set; }
    }
}
