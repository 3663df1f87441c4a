/*
 * Body for creating an installed PLC, with serial, device identification, transports and optional
 * user management settings on top of the name and installation id held by the base.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InstalledPLCModelBindingPost : AbstractInstalledPLCModelBindingWithoutSerialAndDevId
    {
        /// <summary>
        /// Used by Json.NET on deserialization; leaves Transports null.
        /// </summary>
        [JsonConstructor]
        public InstalledPLCModelBindingPost(string name, string serial, long installationId, DeviceIdentification deviceIdentification)
            : base(name, installationId)
        {
            Serial = serial;
            DeviceIdentification = deviceIdentification;
        }

        /// <summary>
        /// Runs the JSON constructor first, then builds one Arti3 transport to the given
        /// communication node with a fixed address string in its PLC connection settings.
        /// </summary>
        public InstalledPLCModelBindingPost(string name, string serial, long installationId, DeviceIdentification deviceIdentification, long edgeId)
            : this(name, serial, installationId, deviceIdentification)
        {
            this.Transports = new List<PlcCommunicationTransportModelBindingPost>
            {
                new PlcCommunicationTransportModelBindingPost
                {
                    CommunicationNodeId = edgeId,
                    Protocol = CommunicationTransportProtocol.Arti3,
                    Config = new PlcConnectionDbSettings
                    {
                        Address = "0001",
                    },
                },
            };
        }

        public ICollection<PlcCommunicationTransportModelBindingPost> Transports { get; set; }

        public string Serial { get; set; }

        /// <summary>
        /// Not marked Required here, unlike in the abstract installed PLC base.
        /// </summary>
        public DeviceIdentification DeviceIdentification { get; set; }
        
        public bool? ActivateUserManagement { get; set; }
        
        public string UserName { get; set; }
        
        public string Password { get; set; }
    }
}
