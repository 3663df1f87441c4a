using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using _3S.ElreVia.ApplicationObject;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Model
{
    /// <summary>
    /// A Check Result produced by running an application rule
    /// </summary>
    public class ApplicationResult : CheckResult
    {
        /// <summary>
        /// The application is kept with the result, separately from the set, so the result can be
        /// traced back to the application it was produced for.
        /// </summary>
        private IApplicationObject _application;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="app">The application result is for</param>
        /// <param name="rule">The rule which produced this result</param>
        /// <param name="result">The result produced by the rule</param>
        public ApplicationResult(IApplicationObject app, IOnlineAppRule rule, Result result) : base(rule, result)
        {
            _application = app;
        }

        public IApplicationObject Application => _application;

        /// <summary>
        /// The constructor only accepts an IOnlineAppRule, so this cast always holds.
        /// </summary>
        public IOnlineAppRule AppRule => (IOnlineAppRule)_rule;
    }
}
