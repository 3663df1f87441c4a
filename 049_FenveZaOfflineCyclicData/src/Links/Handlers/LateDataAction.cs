/*
 * Lists what a late-data handler does with data that arrives late, stored as a single byte.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Links.Handlers
{
    [TypeGuid("{6B4AE787-B2CB-4F95-9B05-932AE84C2790}")] // persisted
    [StorageVersion("1.1.90.2")]
    public enum LateDataAction : byte
    {
        /// <summary>
        /// NoHandler is declared first but has the value 255, the top byte value, so a zeroed field
        /// reads as Trip, not NoHandler.
        /// </summary>
        [Description("No Handler")]
        NoHandler = 255,

        [Description("Trip")]
        Trip = 0,

        [Description("Do not use data")]
        DoNotUse = 1,

        [Description("Use data")]
        Use = 2,
    }
}
