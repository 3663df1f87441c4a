// Stand-in for the host platform: a device connection that names its device object.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice10 : IOnlineDevice5
    {
        System.Guid DeviceObjectGuid { get; }
    }
}
