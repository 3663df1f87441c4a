/*
 * Phases of a storage format change, numbered 0 to 3.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
    public enum SFUpgradeAction
    {
        Upgrading = 0,
        Upgraded = 1,
        Downgrading = 2,
        Downgrade = 3
    }
}
