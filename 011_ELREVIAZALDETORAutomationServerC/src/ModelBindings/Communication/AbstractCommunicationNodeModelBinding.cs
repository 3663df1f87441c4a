/*
 * Shared fields of a communication node for API binding, generic over the uplink transport type it
 * lists. Name and NodeType carry Required, so DataAnnotations validation rejects a model missing
 * them; the other fields, including the nullable ids and notification flag, are optional.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Messages;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication
{
    public abstract class AbstractCommunicationNodeModelBinding<TUplink>
        where TUplink : UpLinkCommunicationTransportModelBinding
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        [Required]
        public CommunicationNodeType NodeType { get; set; }

        public string Version { get; set; }

        public CommunicationNodeDbSettings Config { get; set; }

        public long? DeviceType { get; set; }

        public long? ShareCollectionId { get; set; }

        public long? TargetID { get; set; }

        public DeviceIdentification DeviceIdentification { get; set; }

        public virtual ICollection<TUplink> UpLinks { get; set; }

        public bool? SuppressNotifications { get; set; }
        
        public ConnectionState LastConnectionState { get; set; }
    }
}
