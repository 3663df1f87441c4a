using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Environment
{
    /// <summary>
    /// The device checking environment interface, this is what an online rule to access to perform the 
    /// checking rule.
    /// </summary>
    public interface IDeviceCheckingEnvironment : ICheckingEnvironment
    {
        /// <summary>
        /// Get the device for this rule to check
        /// </summary>
        IDeviceObject Device { get; }
    }
}
