/*
 * Lists the states a cyclic link can report, stored as a byte, with display text taken from
 * Description attributes.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    public enum CyclicLinkState : byte
    {
        /// <summary>
        /// For several values the display text differs from the member name, for example NotInUse
        /// shows as Not Downloaded and RunningOp as Running.
        /// </summary>
        [Description("Not Downloaded")]
        NotInUse = 0,

        [Description("Edit Mode")]
        Edit = 1,
        
        [Description("Validating")]
        Validating = 2,

        [Description("Running")]
        RunningOp = 3,

        [Description("Synchronized")]
        RunningSyncOp = 4,
        
        [Description("Error")]
        Error = 5,
        
        [Description("Deleted")]
        Delete = 6,

        [Description("Pre-operational")]
        RunningPreOp = 7,

        [Description("Pre-operational (sync)")]
        RunningSyncPreOp = 8,
        
        [Description("Unknown")]
        Unknown = 9
    }
}
