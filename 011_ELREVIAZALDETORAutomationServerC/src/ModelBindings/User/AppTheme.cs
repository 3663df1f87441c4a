/*
 * UI theme, written to JSON as the member name rather than its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AppTheme
    {
        Dark = 0,
        Light = 1
    }
}
