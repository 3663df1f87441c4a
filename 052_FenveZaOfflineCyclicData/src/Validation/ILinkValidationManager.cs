using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// The SystemInterface name and TypeGuid here must match the ones on ValidationManager so the
    /// component framework can resolve this interface to it.
    /// </summary>
    [SystemInterface("FenveZa.OfflineCyclicData.Validation.ILinkValidationManager")]
    [TypeGuid("{0207E8B4-50E5-440A-AFAD-536665C07E54}")]
    internal interface ILinkValidationManager
    {
        /// <summary>
        /// Gets the list of validation rules.
        /// </summary>
        /// <value>
        /// The rules.
        /// </value>
        IDictionary<System.Guid, IValidationRule> Rules { get; }

        /// <summary>
        /// Gets the project-level rules.
        /// </summary>
        /// <value>
        /// The project-level rules.
        /// </value>
        IEnumerable<IProjectValidationRule> ProjectRules { get; }

        /// <summary>
        /// Gets the device-level rules.
        /// </summary>
        /// <value>
        /// The device-level rules.
        /// </value>
        IEnumerable<IDeviceValidationRule> DeviceRules { get; }

        /// <summary>
        /// Gets the link-level rules.
        /// </summary>
        /// <value>
        /// The link-level rules.
        /// </value>
        IEnumerable<ILinkValidationRule> LinkRules { get; }

        /// <summary>
        /// Section-level rules. ValidateProject never runs them; callers must invoke them directly.
        /// </summary>
        IEnumerable<ISectionRuleValidation> SectionRules { get; }

        /// <summary>
        /// Runs all project, device and link level rules of the project provided.
        /// If any rules fail then they will log to the message window and return false.
        /// If all rules pass then true is returned.
        /// </summary>
        /// <returns>True if all rules pass. False if any rule fails.</returns>
        bool ValidateProject();

        /// <summary>
        /// Runs all device level rules of the device from the project provided.
        /// If any rule fails they will will log to the message window and return false.
        /// If all rules pass then true is returned.
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="device"></param>
        /// <returns>True if all rules pass. False if any rule fails.</returns>
        bool ValidateDevice(IEnumerable<ILinkDevice> devices, ILinkDevice device);

        /// <summary>
        /// Runs all link level rules of the links from project provided.
        /// If any rule fails they will will log to the message window and return false.
        /// If all rules pass then true is returned.
        /// </summary>
        /// <param name="links"></param>
        /// <param name="link"></param>
        /// <returns>True if all rules pass. False if any rule fails.</returns>
        bool ValidateLink(IEnumerable<ICyclicLink> links, ICyclicLink link);
    }
}
