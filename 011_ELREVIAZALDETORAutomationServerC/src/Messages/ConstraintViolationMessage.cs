/*
 * Carries a constraint violation as a JSON message: the constraint name and a free-form property
 * map, both set through the JSON constructor on read. MessageType has only a getter that returns
 * the class name, so it is written on serialization as a fixed tag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public class ConstraintViolationMessage
    {
        [global::Newtonsoft.Json.JsonConstructor]
        public ConstraintViolationMessage(string constraintName, IDictionary<string, object> properties)
        {
            this.ConstraintName = constraintName;
            this.Properties = properties;
        }

        [global::Newtonsoft.Json.JsonProperty("messageType")]
        public string MessageType
        {
            get { return nameof(ConstraintViolationMessage); }
        }

        [global::Newtonsoft.Json.JsonProperty("constraintName")]
        public string ConstraintName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("properties")]
        public IDictionary<string, object> Properties { get; set; }
    }
}
