/*
 * Transport bindings that share a required protocol and a typed Config. The PLC post binding ties
 * Config to PLC connection settings and requires an installed PLC id and a communication node id;
 * the read binding extends it with the node name. The uplink binding uses node settings, a
 * required origin node id and an optional uplink node id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication
{
    public abstract class AbstractCommunicationTransportModelBinding<T>
        where T : class, IEquatable<T>
    {
        [Required]
        public CommunicationTransportProtocol Protocol { get; set; }

        public T Config { get; set; }
    }

    /// <summary>
    /// Model binding for accessing PLC connections.
    /// </summary>
    public class PlcCommunicationTransportModelBinding : PlcCommunicationTransportModelBindingPost
    {
        public string CommunicationNodeName { get; set; }
    }

    /// <summary>
    /// Model for creating new PLC connections.
    /// </summary>
    public class PlcCommunicationTransportModelBindingPost
        : AbstractCommunicationTransportModelBinding<PlcConnectionDbSettings>
    {
        [Required]
        public long InstalledPlcId { get; set; }

        [Required]
        public long CommunicationNodeId { get; set; }
    }

    public class UpLinkCommunicationTransportModelBinding
        : AbstractCommunicationTransportModelBinding<CommunicationNodeDbSettings>
    {
        public long? UpLinkNodeId { get; set; }

        [Required]
        public long OriginNodeId { get; set; }
    }
}
