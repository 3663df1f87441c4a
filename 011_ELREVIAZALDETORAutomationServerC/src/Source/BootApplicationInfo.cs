/*
 * Summary of a boot application, serialized with every public member. It links to its project
 * application and project by id and to the application by guid.
 */
using Newtonsoft.Json;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    [JsonObject(MemberSerialization.OptOut)]
    public class BootApplicationInfo
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public DateTime MetaCreated { get; set; }
        public bool Released { get; set; }
        public string Version { get; set; }
        public string BuildChecksum { get; set; }
        public long ProjectApplicationID { get; set; }
        public long ProjectID { get; set; }
        public Guid ApplicationGuid { get; set; }
    }
}
