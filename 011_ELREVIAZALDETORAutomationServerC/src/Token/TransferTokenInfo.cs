/*
 * Holds one transfer token string, which starts as null.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{
    public class TransferTokenInfo
    {
        public string TransferToken { get; set; }

        public TransferTokenInfo()
        {
        }
    }
}
