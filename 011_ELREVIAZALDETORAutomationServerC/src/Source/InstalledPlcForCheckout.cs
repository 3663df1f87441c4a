/*
 * Installed PLC as handed out for checkout: identity, serial, last-seen time, its projects, any
 * debug session and an optional share collection.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    public class InstalledPlcForCheckout
    {
        public long ID { get; set; }
        /// <summary>
        /// null! leaves Name and Serial null until they are set.
        /// </summary>
        public string Name { get; set; } = null!;
        public string? Description { get;  set; }
        public string Serial { get; set; } = null!;
        public DateTime LastSeenAt { get; set; }
        public DeviceIdentification? DeviceIdentification { get; set; }
        public ICollection<ProjectModelBinding>? Projects { get; set; }
        public DebugSession? DebugSession { get; set; }
        public long? ShareCollectionId { get; set; }
    }
}
