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
    }
}
