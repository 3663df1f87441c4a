using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// A device level validation rule base.
    /// </summary>
    internal abstract class RuleDeviceBase : RuleBase, IDeviceValidationRule
    {
        /// <summary>
        /// Checks the specified device against all links and devices within the project.
        /// An exception is thrown if the supplied device fails any of the link and project
        /// rules defined.
        /// </summary>
        /// <param name="devices">The devices to check against.</param>
        /// <param name="device">The device to check.</param>
        public abstract void Run(IEnumerable<ILinkDevice> devices, ILinkDevice device);
    }
}
