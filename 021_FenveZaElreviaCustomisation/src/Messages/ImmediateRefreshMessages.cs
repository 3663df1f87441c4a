/*
 * Two static tables mapping exact message text to a severity: one of messages to remove, one of
 * messages to add.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.Elrevia.Customisation.Messages
{
    public static class ImmediateRefreshMessages
    {
        public static Dictionary<string, Severity> RemovedMessages = new Dictionary<string, Severity> {
            { "Device description for '<Empty>' is missing", Severity.Warning },
        };

        /// <summary>
        /// Empty, so no message is added.
        /// </summary>
        public static Dictionary<string, Severity> AddedMessages = new Dictionary<string, Severity> {
        };
    }
}
