// Stand-in for the host platform: settings by which a product customizes the parts (section, key → value).
namespace _3S.ElreVia.Core
{
    public interface IOEMCustomization
    {
        bool HasValue(string stSection, string stKey);

        object GetValue(string stSection, string stKey);

        /// <summary>The product's folder name in the paths it makes (temporary files, settings).</summary>
        string ProductPathComponent { get; }

        /// <summary>The value of the key as a boolean.</summary>
        bool GetBoolValue(string stSection, string stKey);
    }
}
