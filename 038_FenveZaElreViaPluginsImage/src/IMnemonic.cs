namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// Represents a single mnemonic in a collection e.g. Off = 0, On = 1
    /// </summary>
    public interface IMnemonic
    {
        // Properties
        string Name { get; set; }
        /// <summary>
        /// The number stored for this mnemonic, for example On = 1.
        /// </summary>
        int Value { get; set; }

        // Validation
        string IsNameValid { get; }
    }
}
