/*
 * Declares a validation rule that checks one cyclic link against the full set of links.
 */
using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicData.Validation
{
    internal interface ILinkValidationRule : IValidationRule
    {
        void Run(IEnumerable<ICyclicLink> links, ICyclicLink link);
    }
}
