/*
 * A per-link rule; Run gets the full set of links plus the one to check, so a check can span other
 * links.
 */
using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Runs for each individual link
    /// </summary>
    public interface ILinkValidationRule : IValidationRule
    {
        void Run(IEnumerable<ICyclicLink> links, ICyclicLink link);
    }
}
