/*
 * Each value is a single bit (bits 24, 25 and 26), so the values can be combined with a bitwise
 * OR.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public enum SpecialMenuOverrides
    {
        ModuleSetupMenuFromDriveDb = 0x01000000,
        ModuleSetupMenuFromModuleDb = 0x02000000,
        ModuleCustomMenuFromDriveDb = 0x04000000
    }
}
