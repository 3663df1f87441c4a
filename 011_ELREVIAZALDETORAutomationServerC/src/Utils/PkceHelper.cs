/*
 * Creates PKCE code verifiers and derives their S256 challenges, both as base64url text without
 * padding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class PkceHelper
    {
        public static string CreateNewPkceVerifier()
        {
            // 32 random bytes encode to 43 base64url characters, exactly the minimum that
            // ToPkceChallenge accepts.
            var bytes = new byte[32];
            using var rand = RandomNumberGenerator.Create();
            rand.GetBytes(bytes, 0, bytes.Length);
            return Base64UrlEncode(bytes);
        }

        public static string Base64UrlEncode(this byte[] buffer)
        {
            // Replacing + and / with - and _ and trimming the = padding turns standard base64 into
            // base64url.
            return Convert.ToBase64String(buffer)
                .Replace('+', '-')
                .Replace('/', '_')
                .TrimEnd('=');
        }

        public static string ToPkceChallenge(this string verifier)
        {
            if (verifier == null) throw new ArgumentNullException(nameof(verifier));
            if (verifier.Length < 43)
                throw new ArgumentException(
                    $"Pkce Verifier too short: {verifier.Length}, need at least 43 characters.");
            // The verifier's ASCII bytes are hashed with SHA-256. The 32-byte digest always
            // encodes to a 43-character challenge.
            var bytes = Encoding.ASCII.GetBytes(verifier);
            using var sha = SHA256.Create();
            return Base64UrlEncode(sha.ComputeHash(bytes));
        }
    }
}
