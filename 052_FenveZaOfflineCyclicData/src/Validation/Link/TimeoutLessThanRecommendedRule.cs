/*
 * Warns when a subscribing link's timeout is below the recommended timeout that
 * FrameworkObjectHelper computes for it, and formats both values for the message. Publishing links
 * are not checked.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Links;
using System;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation.Link
{
    [TypeGuid("{3C9B1EC5-BC1E-47D9-9354-504065DE7C81}")]
    internal class TimeoutLessThanRecommendedRule : RuleLinkBase
    {
        /// <summary>
        /// Gets the name of the rule.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get { return "Timeout Less Than Recommended"; }
        }

        /// <summary>
        /// Gets a description for the rule.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public override string Description
        {
            get { return "Check performed to ensure receiving link have a timeout set to the recommended or above."; }
        }

        public TimeoutLessThanRecommendedRule()
        {
             // Lowers the severity from the base default of Error to Warning.
             this.FailSeverity = _3S.ElreVia.Core.Messages.Severity.Warning;
        }

        public override void Run(IEnumerable<ICyclicLink> links, ICyclicLink link)
        {
            if (link.LinkDirection == LinkDirection.Subscribe)
            {
                var recommendedTimeout = FrameworkObjectHelper.GetRecommendedTimeout(link);

                // Only a strictly smaller timeout fails; a timeout equal to the recommended value
                // passes.
                if (link.TimeoutHandler.Timeout < recommendedTimeout)
                {
                    // The message names the link by LinkId, not by LinkName.
                    this.RaiseFailureException("Link {0} has a timeout value of {1} which is below the recommended {2}. Dependent on network conditions the link could periodically timeout.", 
                                                link.LinkId, 
                                                TimeValue(link.TimeoutHandler.Timeout), 
                                                TimeValue(recommendedTimeout));
                }
            }
        }

        /// <summary>
        /// Formats a value as whole milliseconds when it divides evenly by 1000, and otherwise as
        /// the unchanged microsecond count. For example, 5000 gives "5 ms", 2500 gives "2500 μs"
        /// and 0 gives "0 ms".
        /// </summary>
        private static string TimeValue(uint micro)
        {
            long remainder;
            var mil = Math.DivRem(micro, 1000, out remainder);
            if (remainder == 0)
            {
                return string.Format("{0} {1}", mil, "ms");
            }

            return string.Format("{0} {1}", micro, "μs");
        }
    }
}
