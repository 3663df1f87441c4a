/*
 * Request body with one two-factor code, which [Required] validation rejects when null, empty or
 * whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication
{
    public class TotpModelBinding
    {
        [Required]
        public string TwoFactorCode { get; set; }
    }
}
