/*
 * Reads and writes RoleOperationName as a bare JSON string holding its full prefixed value, such
 * as "zaldetor.Debug".
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using Newtonsoft.Json;

    using System;

    /// <summary>
    /// Type converter to convert only the serialized RoleOperationName type.
    /// </summary>
    class RoleOperationNameConverter : JsonConverter<RoleOperationName>
    {
        public override void WriteJson(JsonWriter writer, RoleOperationName value, JsonSerializer serializer)
        {
            writer.WriteValue(value.Value);
        }

        public override RoleOperationName ReadJson(JsonReader reader, Type objectType, RoleOperationName existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null yields the default struct, whose Value is the empty string; a non-string
            // token makes the string cast throw.
            if (reader.Value != null)
            {
                return new RoleOperationName((string)reader.Value);
            }

            return default;
        }
    }
}
