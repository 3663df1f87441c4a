// Stand-in for the maker's comms server library: the address of a parameter, as the parameter ids give it.
using System;
using System.Globalization;
using System.Linq;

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

        /// <summary>BlockCount consecutive parameters from menu.parameter (slot 0xFF: the PLC registers).</summary>
        public int BlockCount { get; set; } = 1;

        /// <summary>A null mapping: size bytes that carry no parameter.</summary>
        public bool IsNull { get; set; }

        public static ParameterAddress ParameterBlock(int menu, int parameter, int count) =>
            new ParameterAddress(0xFF, menu, parameter) { BlockCount = count, AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_SLOT_MENU_BLOCK };

        public static ParameterAddress Null(int size) => new ParameterAddress(0, 0, 0) { BlockCount = size, IsNull = true };

        public static ParameterAddress CANOpenDictionaryObject(int index, int subIndex) =>
            new ParameterAddress(0, 0, 0) { Index = index, SubIndex = subIndex, AddressingScheme = T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CANOPEN_DICTIONARY_INDEX_SUB_INDEX };

        /// <summary>Reads an address back from the text ToString gives.</summary>
        public static ParameterAddress Parse(string text)
        {
            if (text.StartsWith("null(", StringComparison.Ordinal))
                return Null(int.Parse(text.Substring(5, text.Length - 6), CultureInfo.InvariantCulture));
            if (text.StartsWith("0x", StringComparison.Ordinal))
            {
                string[] canParts = text.Substring(2).Split('.');
                return CANOpenDictionaryObject(int.Parse(canParts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture), int.Parse(canParts[1], CultureInfo.InvariantCulture));
            }
            string[] block = text.Split('x');
            int[] id = block[0].Split('.').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return block.Length > 1 ? ParameterBlock(id[1], id[2], int.Parse(block[1], CultureInfo.InvariantCulture)) : new ParameterAddress(id[0], id[1], id[2]);
        }

        public override string ToString() => IsNull ? $"null({BlockCount})"
            : AddressingScheme == T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CANOPEN_DICTIONARY_INDEX_SUB_INDEX ? $"0x{Index:x4}.{SubIndex}"
            : $"{Slot}.{Menu:D2}.{Parameter:D3}" + (BlockCount > 1 ? $"x{BlockCount}" : string.Empty);
    }
}
