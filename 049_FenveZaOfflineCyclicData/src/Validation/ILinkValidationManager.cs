using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using System;
using _3S.ElreVia.Core.Components;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Defines API for an object that can perform validation
    /// </summary>
    /// <remarks>
    /// The SystemInterface name and TypeGuid here must match the ones on ValidationManager so the
    /// component framework can resolve this interface to it.
    /// </remarks>
    [SystemInterface("FenveZa.OfflineCyclicData.Validation.ILinkValidationManager")]
    [TypeGuid("{0207E8B4-50E5-440A-AFAD-536665C07E54}")]
    public interface ILinkValidationManager
    {
        /// <summary>
        /// Every rule, keyed by guid.
        /// </summary>
        IDictionary<Guid, IValidationRule> Rules { get; }

        IEnumerable<IProjectValidationRule> ProjectRules { get; }

        IEnumerable<IDeviceValidationRule> DeviceRules { get; }

        IEnumerable<ILinkValidationRule> LinkRules { get; }

        /// <summary>
        /// Section-level rules. ValidateProject never runs them; callers must invoke them directly.
        /// </summary>
        IEnumerable<ISectionRuleValidation> SectionRules { get; }

        /// <summary>
        /// Each Validate method returns true when validation passes.
        /// </summary>
        bool ValidateProject();

        bool ValidateDevice(IEnumerable<ILinkDevice> devices, ILinkDevice device);

        bool ValidateLink(IEnumerable<ICyclicLink> links, ICyclicLink link);
    }
}
