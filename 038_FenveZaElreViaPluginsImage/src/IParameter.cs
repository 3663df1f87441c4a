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
        PowerDownSave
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
        _64Bit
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
