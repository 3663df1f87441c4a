using Newtonsoft.Json;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    // Begin with ZALDETOR4.15 serialize CRUD as a string, instead as a number (which would be the default,
    // so that previous serializations remain to work as they are).
    // Using a string is better for human readability in log files.
    class CrudConverter : JsonConverter<CRUD>
    {
        /// <summary>
        /// The value is written by name, so renaming a CRUD member changes the stored text.
        /// </summary>
        public override void WriteJson(JsonWriter writer, CRUD value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override CRUD ReadJson(JsonReader reader, Type objectType, CRUD existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null reads as the member named "None". A numeric token reads as the member
            // with that value. An unknown name makes Enum.Parse throw.
            return (CRUD)Enum.Parse(typeof(CRUD), reader.Value?.ToString() ?? "None");
        }
    }
}
