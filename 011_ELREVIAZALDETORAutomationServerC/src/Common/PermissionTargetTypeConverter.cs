namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using Newtonsoft.Json;

    using System;

    /// <summary>
    /// Type converter to convert only the serialized permission type.
    /// </summary>
    class PermissionTargetTypeConverter : JsonConverter<PermissionType>
    {
        public override void WriteJson(JsonWriter writer, PermissionType value, JsonSerializer serializer)
        {
            // Written as the bare prefixed string, such as "zaldetor.Users".
            writer.WriteValue(value.Value);
        }

        public override PermissionType ReadJson(JsonReader reader, Type objectType, PermissionType existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Any non-null token value is cast to string, so a non-string token throws here.
            if (reader.Value != null)
            {
                return new PermissionType((string)reader.Value);
            }

            // A JSON null becomes the default instance, whose Value is empty.
            return default;
        }
    }
}
