/*
 * Tenant settings with password options. The host name and qualified host name are get-only and
 * fixed by the constructor, while the randomised id, password options, MFA flag and notification
 * flag stay settable. Unlike the patch form, the password options here use non-nullable fields.
 */
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tenant
{
    public class TenantPasswordOptionsModelBinding
    {
        public int MinimumLength { get; set; }
        public bool SpecialCharacterRequired { get; set; }
        public bool UsernameInPasswordForbidden { get; set; }
        public bool ReusePasswordForbidden { get; set; }
        public IList<string> PasswordBlacklist { get; set; }
    }

    public class TenantModelBinding
    {
        public TenantModelBinding(string hostName, string qualifiedHostName)
        {
            HostName = hostName;
            QualifiedHostName = qualifiedHostName;
        }

        public string RandomisedTenantId { get; set; }
        public string HostName { get; }
        public string QualifiedHostName { get; }
        public TenantPasswordOptionsModelBinding PasswordOptions { get; set; }
        public bool ForceMfa { get; set; }
        public bool SuppressNotifications { get; set; }
    }
}
