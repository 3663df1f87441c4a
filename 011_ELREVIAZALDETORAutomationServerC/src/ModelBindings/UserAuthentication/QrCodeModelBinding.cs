/*
 * Holds QR code data twice, unformatted and Base64-formatted, and validation requires both.
 */
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication
{
    public class QrCodeModelBinding
    {
        [Required]
        public string UnformattedData { set; get; }

        [Required]
        public string Base64FormattedData { set; get; }
    }
}
