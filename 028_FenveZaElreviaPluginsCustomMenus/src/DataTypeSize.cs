/*
 * Storage widths in bits that IDataTypeCalculator keys its per-storage-type size counters by; each
 * alias equals one of the four base widths.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    [TypeGuidAttribute("{E154F180-F6C9-4687-8689-4CC1F540F98D}"), StorageVersion("1.0.0.0")]
    public enum DataTypeSize
    {
        Bits1,
        Bits8,
        Bits16,
        Bits32,
        // Other names that 029 uses.
        Bit = Bits1, Bit1 = Bits1, Byte = Bits8, Bit8 = Bits8, Word = Bits16, Bit16 = Bits16, Double = Bits32, DWord = Bits32, Bit32 = Bits32,
    }
}
