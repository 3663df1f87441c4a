// Stand-in for the host platform: one version of the OnlineManager interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager3 : IOnlineManager2
    {
        /// <summary>The description of a device of the type, id and version at the address (behind the device at the parent address).</summary>
        ITargetDescription2 CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint uiType, uint uiId, uint uiVersion, string stName, string stTypeName, string stVendorName);
    }
}
