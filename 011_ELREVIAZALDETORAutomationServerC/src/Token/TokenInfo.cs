using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{
    public class TokenInfoInternal : TokenInfo
    {
        public TokenInfoInternal()
        {
        }

        public TokenInfoInternal(string sessionToken, DateTime refreshTimeOut) : base(refreshTimeOut)
        {
            SessionToken = sessionToken;
        }

        public string SessionToken { get; set; }
    }

    public class TokenInfo
    {
        public TokenInfo()
        {
        }

        /// <summary>
        /// Both times must share a clock basis, since the default is UtcNow. For example, 10
        /// minutes out gives ExpiresIn 600000 and RefreshIn 300000 milliseconds.
        /// </summary>
        public TokenInfo(DateTime refreshTimeOut, DateTime? now = default)
        {
            var diff = refreshTimeOut - (now ?? DateTime.UtcNow);
            // The cast truncates toward zero. A time already passed gives negative values.
            ExpiresIn = (int) diff.TotalMilliseconds;
            // Refresh in half the time.
            // Will drop the session if it is not accessed (e.g. authenticated request) in this time.
            RefreshIn = (double) diff.TotalMilliseconds / 2;
        }

        public int ExpiresIn { get; set; }
        public double RefreshIn { get; set; }


        /// <summary>
        /// The number of recovery code remaining. This will be filled when the client should add new ones. Passed periodically when authenticated.
        /// </summary>
        public int? RecoveryCodeWarning { get; set; }
    }

    public static class TokenExtensions
    {
        /// <summary>
        /// Copies only the timing fields, so SessionToken and RecoveryCodeWarning never reach the
        /// client through this.
        /// </summary>
        public static TokenInfo ToClient(this TokenInfoInternal tokenInfo)
        {
            return new TokenInfo
            {
                ExpiresIn = tokenInfo.ExpiresIn,
                RefreshIn = tokenInfo.RefreshIn
            };
        }
    }
}
