// Stand-in for the host platform: a device connection with device properties and secure communication.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice5 : IOnlineDevice4
    {
        void AddMonitoringExpression(IMonitoringExpression monexp);
        void RemoveMonitoringExpression(IMonitoringExpression monexp);
        /// <summary>Whether the device reported the property when it was connected.</summary>
        bool HasProperty(TargetProperties property);

        void Disconnect();

        /// <summary>The identification the connected device reports, with its names.</summary>
        Device.IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName);
    }
}
