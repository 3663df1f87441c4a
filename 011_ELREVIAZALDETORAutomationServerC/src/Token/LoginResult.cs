/*
 * Data produced by a login attempt: a success flag, token details, MFA requirements and lockout
 * duration, plus a lockout message built from that duration.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User;
using ELREVIA.ZALDETOR.AutomationServerCommon.Token;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{

    public class MfaInfo
    {
        public bool RequireMfaSetup { get; set; }

        public bool TotpAvailable { get; set; }
        public bool RecoveryCodesAvailable { get; set; }
        public bool PasswordChangeRequired { get; set; }

        public ReadUserModelBinding? User { get; set; }
    }

    public class LoginResult
    {
        public string UserId { get; set; }
        public bool LoginSucceeded { get; set; }
        public TokenInfoInternal TokenInfo { get; set; }
        public MfaInfo? MfaInfo { get; set; }
        public TimeSpan? LockedOutFor { get; set; }

        /// <summary>
        /// Every property keeps its default, so LoginSucceeded is false and UserId, TokenInfo,
        /// MfaInfo and LockedOutFor are null.
        /// </summary>
        public static LoginResult Failed()
        {
            return new LoginResult();
        }
    }

    public class LockOutInfo
    {
        public LockOutInfo()
        {
        }

        public LockOutInfo(TimeSpan? duration)
        {
            Duration = duration;
        }

        public string? Message
        {
            // The text is rebuilt on each read from Duration. A 15-minute lockout reads "locked
            // out for 00:15:00!", while a null Duration formats as empty text.
            get { return $"Too many failed authentication attempts, locked out for {Duration}!"; }
        }

        public TimeSpan? Duration { get; set; }
    }
}
