/*
 * A per-section rule; Run receives the devices together with the section, so it can check them
 * against the section's settings.
 */
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Sections;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Runs just once for the section
    /// </summary>
    public interface ISectionRuleValidation : IValidationRule
    {
        void Run(IEnumerable<ILinkDevice> devices, ISection section);
    }
}
