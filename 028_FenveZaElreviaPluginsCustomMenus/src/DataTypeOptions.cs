using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    [TypeGuidAttribute("{78A53B3E-BCF1-4FFD-A6DD-0958617232EB}"), StorageVersion("1.0.0.0")]
    public enum DataTypeOptions
    {
        /// <summary>
        /// These values are persisted under the storage version, so existing entries should not be
        /// reordered or renamed.
        /// </summary>
        BOOL,
        SINT,
        USINT,
        INT,
        UINT,
        DINT,
        UDINT,
        // Other names that 016's boot-image generator uses.
        Bit = BOOL, Byte = SINT, UByte = USINT, Word = INT, UWord = UINT, DWord = DINT, UDWord = UDINT,
        // Other names that 029 uses.
        Bool = BOOL, Sint = SINT, Usint = USINT, Int = INT, Uint = UINT, Dint = DINT, Udint = UDINT,
        Int8 = SINT, UInt8 = USINT, Int16 = INT, UInt16 = UINT, Int32 = DINT, UInt32 = UDINT,
        BOOL_Bit = BOOL, USINT_BitString8 = USINT, UINT_BitString16 = UINT, UDINT_BitString32 = UDINT,
        // The bounds of 029's walk through the types that are not BOOL: no REAL here, UDINT is the last.
        Unsigned8 = USINT, Real32 = UDINT,
        // Types that 024's custom-menu downloads also name, which 029 makes none of: a 16-bit value shown in hex, a real.
        Hex16 = 7, Float = 8, Real = 9,
    }
}
