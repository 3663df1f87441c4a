/*
 * Builds the concrete communication node bindings on the abstract node base. The with-transports
 * base adds an ID, PLC transports and downlinks, typed by generic parameters constrained to the
 * transport bindings; CommunicationNodeModelBinding fixes both to the plain PLC and uplink types,
 * while the post binding for creation has no ID, PLC transports or downlinks.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication
{
    public abstract class AbstractCommunicationNodeWithTransportsModelBinding<TTransport, TUplink>
        : AbstractCommunicationNodeModelBinding<TUplink>
        where TTransport : PlcCommunicationTransportModelBinding
        where TUplink : UpLinkCommunicationTransportModelBinding
    {
        public long ID { get; set; }

        public virtual ICollection<TTransport> PlcTransports { get; set; }

        public virtual ICollection<TUplink> DownLinks { get; set; }
    }
    
    /// <summary>
    /// Model binding for accessing communication nodes with PlcTransports.
    /// </summary>
    public class CommunicationNodeModelBinding
        : AbstractCommunicationNodeWithTransportsModelBinding<PlcCommunicationTransportModelBinding, UpLinkCommunicationTransportModelBinding>
    {
    }

    /// <summary>
    /// Model binding for a creating a new communication node.
    /// </summary>
    public class CommunicationNodeModelBindingPost : AbstractCommunicationNodeModelBinding<UpLinkCommunicationTransportModelBinding>
    {
    }
}
