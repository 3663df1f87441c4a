using System;

namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// RAM types
    /// </summary>
    public enum RAMType
    {
        /// <summary>
        /// Volatile values are lost at power off; the other two types are saved.
        /// </summary>
        Volatile,
        UserSave,
        PowerDownSave,
        // Types of the storage groups and of the extended-menu allocator (039).
        Float,
        Integer,
        Bits,
        VL,
        VL_ND,
        VL_ND_I_D,
        // Other names that 016's boot-image generator uses for a custom-menu parameter's storage,
        // and a parameter with no storage of its own.
        RAM = Volatile,
        Flash = UserSave,
        None = 100,
        // The names 024's custom-menu downloads use: volatile RAM, non-volatile RAM (saved at power down), flash.
        NV_RAM = PowerDownSave, NV_FLASH = UserSave
    }

    /// <summary>
    /// RAM groups
    /// </summary>
    public enum RAMGroup
    {
        /// <summary>
        /// Bit width of the RAM slot that holds a parameter value.
        /// </summary>
        None,
        _1Bit,
        _8Bit,
        _16Bit,
        _32Bit,
        _64Bit,
        // Storage groups of the drive image (039 DriveImageObject) and of the extended-menu
        // allocator (039 ExtendedMenuRamAllocator).
        Store,
        StandardPlc,
        Standard,
        Advanced,
        ConfigResetOnly,
        Common,
        SlidingModes,
        IO2,
        Integral100ms,
        // Other names of the bit widths that 039's files use.
        RamGroupUnknown = None,
        Group1bit = _1Bit, Group8bit = _8Bit, Group16bit = _16Bit, Group32bit = _32Bit, Group64bit = _64Bit,
        bit1 = _1Bit, bit8 = _8Bit, bit16 = _16Bit, bit32 = _32Bit, bit64 = _64Bit,
        RAM1 = _1Bit, RAM8 = _8Bit, RAM16 = _16Bit, RAM32 = _32Bit, RAM64 = _64Bit,
        Bit = _1Bit, Byte = _8Bit, Word = _16Bit, DWord = _32Bit,
        // The names 024's custom-menu downloads use.
        NONE = None, INT_16 = _16Bit, UINT_16 = _16Bit, INT_32 = _32Bit, REAL_32 = _32Bit
    }

    /// <summary>
    /// Represents a menu item or a fast parameter access. They have identical structures.
    /// </summary>
    public interface IParameterObject
    {
        // Paramater number read-only.
        int Number { get; }

        // Parameter Properties
        RAMGroup Group { get; set; }
        RAMType Type { get; set; }
        string Name { get; set; }
        string Caption { get; set; }
        string Tooltip { get; set; }
        string Help { get; set; }

        // Array Size
        ushort ArraySize { get; set; }

        // Limits
        string Min { get; set; }
        string Max { get; set; }
        string Default { get; set; }

        /// <summary>
        /// Unit code of the parameter.
        /// </summary>
        int Unit { get; set; }

        bool Signed { get; set; }
        bool FloatingPoint { get; set; }
        bool Writable { get; set; }
        bool Destination { get; set; }
        bool Filtered { get; set; }
        bool NotCloned { get; set; }
        bool NoDefault { get; set; }
        bool NotReadable { get; set; }
        bool NotVisible { get; set; }
        bool PseudoReadOnly { get; set; }
        bool Protected { get; set; }
        bool RatingDependent { get; set; }
        bool Variable { get; set; }

        /// <summary>
        /// Display settings do not change the stored value.
        /// </summary>
        int DisplayFormat { get; set; }
        int DecimalPlaces { get; set; }

        // Validation
        string IsDefaultValid { get; }
        string IsMaxValid { get; }
        string IsMinValid { get; }
        string IsNameValid { get; }
        /// <summary>
        /// Gives a message when the number is not valid.
        /// </summary>
        string IsNumberValid { get; }
        string IsArraySizeValid { get; }

        // Mnemonic Collection
        IMnemonicCollection MnemonicCollection { get; }
        /// <summary>
        /// The collection is linked by name, so renaming a collection needs this name to be changed
        /// too.
        /// </summary>
        void SetMnemonicCollectionName(string name);
    }
}
