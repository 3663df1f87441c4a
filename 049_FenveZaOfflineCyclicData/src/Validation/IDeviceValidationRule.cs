/*
 * A per-device rule; Run gets the full device set and the one to check, so a rule can compare that
 * device against the rest.
 */
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Runs on individual device level
    /// </summary>
    public interface IDeviceValidationRule : IValidationRule
    {
        void Run(IEnumerable<ILinkDevice> devices, ILinkDevice device);
    }
}
