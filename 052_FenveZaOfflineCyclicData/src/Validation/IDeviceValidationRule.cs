/*
 * Declares a validation rule that checks one device against the full set of devices.
 */
using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.Validation
{
    internal interface IDeviceValidationRule : IValidationRule
    {
        void Run(IEnumerable<ILinkDevice> devices, ILinkDevice device);
    }
}
