/*
 * Enumerates the consolidated statuses; each value's Description attribute holds its display text.
 * OK is the first value, so a default-initialized status, as in a new C_STATUS, reads OK.
 */
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Utils
{
    public enum ConsolidatedStatus
    {
        [Description("OK")]
        OK,

        [Description("Configuration Error")]
        CONFIG_ERROR,

        [Description("In Progress")]
        IN_PROGRESS,

        [Description("In Progress (RX)")]
        IN_PROGRESS_RX,

        [Description("In Progress (TX)")]
        IN_PROGRESS_TX,

        [Description("Error")]
        ERROR,

        [Description("Error (RX)")]
        ERROR_RX,

        [Description("Error (TX)")]
        ERROR_TX,

        [Description("Unable to determine")]
        UNKNOWN,

        [Description("Not Monitored (no links)")]
        NO_LINKS
    };
}
