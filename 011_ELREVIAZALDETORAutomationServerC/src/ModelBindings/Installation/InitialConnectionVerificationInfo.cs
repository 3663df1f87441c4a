/*
 * Holds the last credential state recorded for an initial connection check.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InitialConnectionVerificationInfo
    {
        public CredentialState LastCredentialState { get; set; }
    }
}
