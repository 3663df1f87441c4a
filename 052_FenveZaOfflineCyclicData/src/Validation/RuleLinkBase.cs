using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// A link level validation rule base.
    /// </summary>
    internal abstract class RuleLinkBase : RuleBase, ILinkValidationRule
    {
        #region Public Methods

        /// <summary>
        /// Checks the specified link against all links and project of the
        /// parent device of the supplied link.
        /// An exception is thrown if the supplied device fails any of the link and project
        /// rules defined.
        /// </summary>
        /// <param name="links">The links to check against.</param>
        /// <param name="link">The link to check.</param>
        public abstract void Run(IEnumerable<ICyclicLink> links, ICyclicLink link);

        #endregion
    }
}
