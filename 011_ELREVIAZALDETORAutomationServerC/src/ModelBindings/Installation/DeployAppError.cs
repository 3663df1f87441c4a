/*
 * Deployment failure reasons numbered from 0: PLC not found, version incompatible, device
 * incompatible.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public enum DeployAppError
    {
        PlcNotFound = 0,
        VersionIncompatible,
        DeviceIncompatible
    }
}
