// Stand-in for the host platform: whether a download leaves a boot application on the device.

namespace _3S.ElreVia.Core.Online
{
    public enum BootProjectTransferMode
    {
        None,
        Boot,
        StartModeDependent
    }
}
