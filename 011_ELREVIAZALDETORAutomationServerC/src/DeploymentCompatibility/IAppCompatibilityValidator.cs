/*
 * Compatibility checks between an application and a runtime. The overloads take two device
 * identities, four strings or four Version objects, ordered app core, runtime core, app, runtime.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.DeploymentCompatibility
{
    public interface IAppCompatibilityValidator
    {
        bool IsVersionCompatible(IDeviceIdentification appDevice, IDeviceIdentification runtimeDevice);
        bool IsVersionCompatible(string appCoreVersion, string runtimeCoreVersion, string appVersion, string runtimeVersion);
        bool IsVersionCompatible(Version appCoreVersion, Version runtimeCoreVersion, Version appVersion, Version runtimeVersion);
    }
}
