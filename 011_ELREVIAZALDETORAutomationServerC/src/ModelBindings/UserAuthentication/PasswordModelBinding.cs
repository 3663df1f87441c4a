/*
 * Request body carrying one password, which [Required] validation rejects when null, empty or
 * whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication
{
    public class PasswordModelBinding
    {
        [Required]
        public string Password { set; get; }
    }
}
