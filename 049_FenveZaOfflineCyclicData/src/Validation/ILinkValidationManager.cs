using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using System;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Defines API for an object that can perform validation
    /// </summary>
    public interface ILinkValidationManager
    {
        /// <summary>
        /// Every rule, keyed by guid.
        /// </summary>
        IDictionary<Guid, IValidationRule> Rules { get; }

        IEnumerable<IDeviceValidationRule> DeviceRules { get; }

        IEnumerable<ILinkValidationRule> LinkRules { get; }

        /// <summary>
        /// Each Validate method returns true when validation passes.
        /// </summary>
        bool ValidateProject();

        bool ValidateDevice(IEnumerable<ILinkDevice> devices, ILinkDevice device);

        bool ValidateLink(IEnumerable<ICyclicLink> links, ICyclicLink link);
    }
}
