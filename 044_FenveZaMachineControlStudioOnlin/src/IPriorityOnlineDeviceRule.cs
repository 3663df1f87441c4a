using System;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// IPriorityOnlineRule interface extends the IOnlineDeviceRule interface to allow rules to declare their priority to 
    /// lower rules
    /// </summary>
    public interface IPriorityOnlineDeviceRule : IOnlineDeviceRule
    {
        /// <summary>
        /// Return the priority of this rule's factory
        /// </summary>
        OnlineRuleFactoryPriority Priority { get; }

        /// <summary>
        /// Return a list of rule Guids (from IOnlineRule.MetaData.Id) that this rule wishes to override. If the Priority is
        /// 'Selective' and a higher priority rule overrides a rule (but doesn't override all rules), the result of the 
        /// overridden rule will be ignored.
        /// </summary>
        IEnumerable<Guid> OverrideRules { get; }
    }

    /// <summary>
    /// Possible priority indicator of rule
    /// </summary>
    public enum OnlineRuleFactoryPriority
    {
        /// <summary>This rule has no extended priority functionality</summary>
        None,
        /// <summary>This rule will overrule returned result of the override rules</summary>
        Selective,
        /// <summary>This rule will override all results and be the only rule for the StandardRule Suite</summary>
        All,
        // The names the service and the rules use: Override keeps only the overriding rules,
        // SharedSource and VeryHigh drop the rules listed in OverrideRules.
        Override = All,
        SharedSource = Selective,
        VeryHigh = Selective
    }
}
