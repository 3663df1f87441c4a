// Stand-in for the maker's comms server library: a drive parameter's menu and number.
namespace FenveZa.CommsServer
{
    public class ParameterID
    {
        /// <summary>A drive menu parameter (addressed by menu and number alone).</summary>
        public ParameterID(int menu, int parameter)
        {
            Menu = menu;
            Parameter = parameter;
        }

        /// <summary>A parameter of the slot (0: the drive, else an option module).</summary>
        public ParameterID(int slot, int menu, int parameter) : this(menu, parameter)
        {
            Slot = slot;
        }

        /// <summary>A CANopen object dictionary entry.</summary>
        public static ParameterID CANDictionaryObject(int index, int subIndex)
        {
            return new ParameterID(0, 0) { Index = index, SubIndex = subIndex, AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.CanOpen };
        }

        public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme { get; set; } = T_PARAMETER_ADDRESSING_SCHEME.IEC;

        public int Index { get; set; }

        public int SubIndex { get; set; }

        public ParameterID(int slot, int menu, int parameter, T_PARAMETER_ADDRESSING_SCHEME addressingScheme) : this(slot, menu, parameter)
        {
            AddressingScheme = addressingScheme;
        }

        public int Slot { get; set; }

        public int Menu { get; set; }

        public int Parameter { get; set; }

        public override string ToString() => Slot + "." + Menu + "." + Parameter;
    }
}
