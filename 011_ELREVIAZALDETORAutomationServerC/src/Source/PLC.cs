/*
 * Project PLC record: database id, project guid and parent guid, device identification, and the
 * ids of its applications and parameter definitions.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    public class PLC
    {
        /// <summary>
        /// Database id; ObjectGuid is the project's own identifier for the same PLC.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// The name of the plc
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// project-internal guid
        /// </summary>
        public Guid ObjectGuid { get; set; }


        /// <summary>
        /// Timestamp, when PLC in the project was last edited.
        /// Field synchronization will ensure that only changes later than the one that is already stored in the ZALDETOR database will be adopted.
        /// </summary>
        public DateTime ModifiedAt { get; set; }

        public DeviceIdentification? DeviceIdentification { get; set; }

        /// <summary>
        /// External reference to parent PLC using
        /// object guid from the project or 0 for root PLC
        /// </summary>
        public Guid ParentPLC { get; set; }
        /// <summary>
        /// Holds ids only; Application.PLCID links the other way. Both lists may be null.
        /// </summary>
        public List<long>? ApplicationIds { get; set; }
        public List<long>? ParameterDefinitionIds { get; set; }
    }
}
