/*
 * Password rules serialized with camelCase property names through Json.NET. By default the
 * required length is 6, one unique character is required and all four character classes are
 * required. The username, reuse and blacklist flags default to false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tenant
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class PasswordOptionsModelBinding
    {
        public bool UsernameInPasswordForbidden { get; set; }

        public bool ReusePasswordForbidden { get; set; }

        public bool PasswordBlacklist { get; set; }

        public int RequiredLength { get; set; } = 6;
        public int RequiredUniqueChars { get; set; } = 1;
        public bool RequireNonAlphanumeric { get; set; } = true;
        public bool RequireLowercase { get; set; } = true;
        public bool RequireUppercase { get; set; } = true;
        public bool RequireDigit { get; set; } = true;
    }
}
