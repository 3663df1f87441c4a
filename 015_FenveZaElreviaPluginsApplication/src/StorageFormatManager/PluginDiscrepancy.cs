/*
 * Kinds of difference between two plugin lists, with fixed values 0 to 4.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
    public enum PluginDiscrepancy
    {
        VersionHigher = 0,
        VersionLower = 1,
        Missing = 2,
        MissingInRef = 3,
        Other = 4
    }
}
