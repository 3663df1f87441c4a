using FenveZa.MachineControlStudio.OnlineRuleService.Rule;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// Root interface for Online Rule, allows new rule types to be extended from this, 
    /// but not be backwards compatible with all the currently Interfaces
    /// </summary>
    public interface IOnlineRule
    {
        /// <summary>
        /// Meta data about the rule
        /// </summary>
        RuleMetadata Metadata { get; }
    }
}
