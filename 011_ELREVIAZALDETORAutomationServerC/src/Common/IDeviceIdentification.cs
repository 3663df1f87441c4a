/*
 * Read-write device identity, compared by the compatibility validator between an application and a
 * runtime.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public interface IDeviceIdentification
    {
        DeviceType Type { get; set; }
        uint TargetId { get; set; }
        string Version { get; set; }
        string Name { get; set; }
        string Vendor { get; set; }
        string CoreVersion { get; set; }
    }
}
