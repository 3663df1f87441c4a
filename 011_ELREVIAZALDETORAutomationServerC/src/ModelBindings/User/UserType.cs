/*
 * User kind, serialized to JSON as the name Default or Kiosk, not as 0 or 1.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UserType
    {
        Default = 0,
        Kiosk = 1
    }
}
