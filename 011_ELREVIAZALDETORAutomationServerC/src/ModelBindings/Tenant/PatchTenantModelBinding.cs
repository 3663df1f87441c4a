/*
 * Partial-update body for a tenant. Every scalar is nullable and the blacklist is a reference
 * type, so each field can be left null independently of the others.
 */
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tenant
{
    public class PatchTenantPasswordOptionsBinding
    {
        public bool? ChangePasswordOnNextLogin { get; set; }
        public int? MinimumLength { get; set; }
        public bool? SpecialCharacterRequired { get; set; }
        public bool? UsernameInPasswordForbidden { get; set; }
        public bool? ReusePasswordForbidden { get; set; }
        public IList<string> PasswordBlacklist { get; set; }
    }

    public class PatchTenantModelBinding
    {
        public PatchTenantPasswordOptionsBinding PasswordOptions { get; set; }
        public bool? ForceMfa { get; set; }
    }
}
