/*
 * Abstract base that combines the shared rule behaviour of RuleBase with the section rule
 * contract, leaving Run to each derived rule.
 */
using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Sections;

namespace FenveZa.OfflineCyclicData.Validation
{
    internal abstract class RuleSectionBase : RuleBase, ISectionRuleValidation
    {
        #region Public methods

        public abstract void Run(IEnumerable<ILinkDevice> devices, ISection section);

        #endregion
    }
}
