// Stand-in for the host platform: communication settings that may be kept on this machine instead of in the project.

namespace _3S.ElreVia.DeviceObject
{
    public interface ICommunicationSettingsWithStorageLocation : ICommunicationSettings
    {
        bool SaveLocally { get; }

        /// <summary>The settings kept in the project (beside those kept on this machine).</summary>
        ICommunicationSettings ProjectCommunicationSettings { get; }

        void SetLocalCommunicationSettings(System.Guid gatewayGuid, _3S.ElreVia.Core.Online.IDeviceAddress address);
    }
}
