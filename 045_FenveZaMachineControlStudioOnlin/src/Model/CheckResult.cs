/*
 * Holds one rule's outcome together with the flags the results dialog changes: suppression starts
 * off and CanFix starts on. Id and Metadata both come from the producing rule, and Id is the key
 * that ResultHelper.MergeResults matches results by when a rerun is folded in.
 */
using FenveZa.ElreVia.DralaTia.ViewModel;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Model
{
    /// <summary>
    /// Base class for all results from online auditing
    /// </summary>
    public abstract class CheckResult : Observable
    {
        protected IOnlineRule _rule;

        private Result _results;

        private bool _isSuppressed;

        private bool _canFix;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="rule">The rule that produced this result</param>
        /// <param name="result">The results produced by the rule</param>
        protected CheckResult(IOnlineRule rule, Result result)
        {
            _rule = rule;
            _results = result;
            _isSuppressed = false;
            _canFix = true;
        }

        public Guid Id => _rule.Metadata.Id;

        public RuleMetadata Metadata => _rule.Metadata;

        public Result Result
        {
            get => _results;
            set => UpdateProperty(nameof(Result), ref _results, value);
        }

        /// <summary>
        /// NoProblem never needs interaction. Information needs it only when it offers at least one
        /// command, and null Commands counts as none. Any other state always needs interaction.
        /// </summary>
        public bool NeedsInteraction
        {
            get
            {
                if (_results.ResultState == State.NoProblem)
                {
                    return false;
                }

                return _results.ResultState != State.Information || (_results.Commands != null && _results.Commands.Count > 0);
            }
        }

        public bool CanFix
        {
            get => _canFix;
            set => UpdateProperty(nameof(CanFix), ref _canFix, value);
        }

        /// <summary>
        /// Only Information results may be suppressed, and only when the rule's metadata allows its
        /// warnings to be suppressed.
        /// </summary>
        public bool CanSuppress => _results.ResultState == State.Information && _rule.Metadata.WarningsSuppressable;

        public bool IsSuppressed
        {
            get => _isSuppressed;
            set => UpdateProperty(nameof(IsSuppressed), ref _isSuppressed, value);
        }
    }
}
