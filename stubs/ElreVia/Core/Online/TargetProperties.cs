// Stand-in for the host platform: the properties a device may have.

namespace _3S.ElreVia.Core.Online
{
    public enum TargetProperties
    {
        TP_8_0_DEVICE = 8,
    }
}
