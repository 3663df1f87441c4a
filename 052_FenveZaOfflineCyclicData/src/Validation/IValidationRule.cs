using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// An interface for validation rules.  Allows objects to define rules that are checked
    /// at runtime to ensure that items conform to a certain standard.  "On the fly" validation.
    /// </summary>
    internal interface IValidationRule
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }
    }
}
