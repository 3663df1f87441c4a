// Stand-in for the host platform: how a project is updated to the versions installed.

namespace _3S.ElreVia.VersionCompatibilityManager
{
    [System.Flags]
    public enum VersionUpdateFlags
    {
        Default = 0,
        NoUI = 1,
        NoUserPrompt = 2,
        UseAutomaticCompatibility = 4,
        SkipMinimalVersionCheck = 8,
        PrjWithSysLibsAllowed = 16,
        LibsWithFlagAllowed = 32,
        VersionUpgradeWithoutUIPrompting = 64,
        VERSIONUPDATE_PREVIEW = 128,
        Medium = 256,
    }
}
