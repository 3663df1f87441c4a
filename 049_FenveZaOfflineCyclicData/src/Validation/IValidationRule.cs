using System;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Defines a contract that an object must implement if it is to be useable within a <see cref="ILinkValidationManager"/> object.
    /// </summary>
    public interface IValidationRule
    {
        String Name { get; }

        String Description { get; }

        /// <summary>
        /// Optional marks rules that can be turned off.
        /// </summary>
        Boolean Optional { get; set; }

        /// <summary>
        /// The severity given to the message when the rule fails.
        /// </summary>
        Severity FailSeverity { get; set; }
    }
}
