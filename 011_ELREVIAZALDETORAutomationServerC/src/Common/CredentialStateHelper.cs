/*
 * Extension methods that sort CredentialState values into groups: declared values, successes,
 * failures, and failures that may or may not be retried.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public static class CredentialStateHelper
    {
        /// <summary>
        /// Enum.IsDefined gives false for any integer cast to CredentialState that matches no
        /// declared member.
        /// </summary>
        public static bool IsValid(this CredentialState state)
        {
            return System.Enum.IsDefined(typeof(CredentialState), state);
        }

        public static bool IsSuccess(this CredentialState state)
        {
            return (state == CredentialState.SuccessNoCredentials || state == CredentialState.SuccessUserNamePassword);
        }

        /// <summary>
        /// ErrEdgeGatewayTooOld counts as a failure here but belongs to neither IsFailureWithRetry
        /// nor IsFailureNoRetry.
        /// </summary>
        public static bool IsFailure(this CredentialState state)
        {
            return (state == CredentialState.ErrOther || state == CredentialState.ErrUserAccessDenied || state == CredentialState.ErrNoUserManagement || state == CredentialState.ErrActivateUserManagement || state == CredentialState.ErrInsufficientRights || state == CredentialState.ErrEdgeGatewayTooOld);
        }

        public static bool IsFailureWithRetry(this CredentialState state)
        {
            return state == CredentialState.ErrOther;
        }

        public static bool IsFailureNoRetry(this CredentialState state)
        {
            return state == CredentialState.ErrUserAccessDenied || state == CredentialState.ErrNoUserManagement || state == CredentialState.ErrActivateUserManagement || state == CredentialState.ErrInsufficientRights;
        }
    }
}
