/*
 * Holds one MfaSessionToken that defaults to an empty string, which [Required] validation rejects.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication
{
    using System.ComponentModel.DataAnnotations;

    public class AbortMfaModelBinding
    {
        [Required]
        public string MfaSessionToken { set; get; } = "";
    }
}
