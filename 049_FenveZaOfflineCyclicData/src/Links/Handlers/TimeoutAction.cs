/*
 * Lists the actions a timeout handler can take, stored as a single byte.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Links.Handlers
{
    [TypeGuid("{372055C9-D4DC-4936-9AB2-50FDAA693E33}")] // persisted
    [StorageVersion("1.1.90.2")]
    public enum TimeoutAction : byte
    {
        [Description("Trip")]
        Trip = 0,
        
        /// <summary>
        /// No member has the value 1, so the names cover only 0, 2 and 3.
        /// </summary>
        [Description("Clear Outputs")]
        ClearOutputs = 2,

        [Description("Hold Last Value")]
        HoldLastValue = 3
    }
}
