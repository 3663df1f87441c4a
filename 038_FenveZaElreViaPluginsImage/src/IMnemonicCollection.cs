using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// Represents a single mnemonic collection
    /// </summary>
    public interface IMnemonicCollection
    {
        // Properties

        /// <summary>
        /// Name of this mnemonic collection
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Mnemonic values and names
        /// </summary>
        IEnumerable<IMnemonic> Mnemonics { get; }

        /// <summary>
        /// Gets a specific mnemonic
        /// </summary>
        /// <param name="value">Mnemonic value to get</param>
        IMnemonic GetMnemonic(int value);

        /// <summary>
        /// Does this collection contain any mnemonics?
        /// </summary>
        bool IsUsed { get; }

        /// <summary>
        /// Gets the minimum mnemonic
        /// </summary>
        int GetMin { get; }

        /// <summary>
        /// Gets the maximum mnemonic
        /// </summary>
        int GetMax { get; }

        /// <summary>
        /// Constrict the mnemonic range based on the minimal number of bits
        /// required to express the range.
        /// </summary>
        void ConstrictRange();
    }
}
