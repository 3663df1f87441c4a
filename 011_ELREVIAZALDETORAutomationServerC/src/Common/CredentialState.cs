namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    /// <summary>
    /// Members have implicit values from 0, so new states must be appended to keep existing
    /// numbers. Only the two Success members mean a completed login. Unknown and
    /// ErrEdgeGatewayTooOld are not authentication results.
    /// </summary>
    public enum CredentialState
    {
        /// <summary>
        /// Can't determine status. Connection parameters had invalid format etc.
        /// Not related to authentication (eg. gateway not available == invalid host/port).
        /// </summary>
        Unknown,

        /// <summary>
        /// Successfully logged in as by default configured anonymous user.
        /// </summary>
        SuccessNoCredentials,

        /// <summary>
        /// Successfully logged in with specific credentials.
        /// </summary>
        SuccessUserNamePassword,

        /// <summary>
        /// Unspecified error.
        /// </summary>
        ErrOther,

        /// <summary>
        /// Server user management is activated, but default user is not allowed to log in.
        /// </summary>
        ErrUserAccessDenied,

        /// <summary>
        /// Server has no user management activated (engineering connection only).
        /// </summary>
        ErrNoUserManagement,

        /// <summary>
        /// Server has user management activated, but is not able to log in with username and password.
        /// </summary>
        ErrActivateUserManagement,

        /// <summary>
        /// Logged on successfully via username and password, but not enough rights based on the data in active directory.
        /// </summary>
        ErrInsufficientRights,

        /// <summary>
        /// Not connected, because the edge gateway software has not been updated to the latest and not recognizing that a HTTPS connection should be used to connect it to a HTTPS gateway.
        /// Not related to authentication (eg. gateway not available == invalid host/port).
        /// </summary>
        ErrEdgeGatewayTooOld
    }
}
