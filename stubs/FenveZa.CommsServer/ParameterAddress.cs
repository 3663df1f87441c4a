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

        /// <summary>Count consecutive parameters from menu.parameter (slot 0xFF: the PLC registers).</summary>
        public int Count { get; set; } = 1;

        /// <summary>A null mapping: size bytes that carry no parameter.</summary>
        public bool IsNull { get; set; }

        public static ParameterAddress ParameterBlock(int menu, int parameter, int count) =>
            new ParameterAddress(0xFF, menu, parameter) { Count = count, AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_SLOT_MENU_BLOCK };

        public static ParameterAddress Null(int size) => new ParameterAddress(0, 0, 0) { Count = size, IsNull = true };

        public static ParameterAddress CANOpenDictionaryObject(int index, int subIndex) =>
            new ParameterAddress(0, 0, 0) { Index = index, SubIndex = subIndex, AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CANOPEN_DICTIONARY_INDEX_SUB_INDEX };

        public override string ToString() => IsNull ? $"null({Count})"
            : AddressingScheme == T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CANOPEN_DICTIONARY_INDEX_SUB_INDEX ? $"0x{Index:x4}.{SubIndex}"
            : $"{Slot}.{Menu:D2}.{Parameter:D3}" + (Count > 1 ? $"x{Count}" : string.Empty);
    }
}
