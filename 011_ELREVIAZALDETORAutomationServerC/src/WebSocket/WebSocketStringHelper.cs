/*
 * Shortens a string until its UTF-8 form fits a byte limit, 123 by default, which is the room left
 * for a close reason in a WebSocket close frame. No cut ends on a high surrogate, so no surrogate
 * pair is split.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    public static class WebSocketStringHelper
    {
        [SuppressMessage("ReSharper", "MergeConditionalExpression")]
        public static string TruncateMessageForUtf8ByteLimit(this string message, int limit = 123)
        {
            // Each UTF-16 char needs at most 3 UTF-8 bytes, so 41 chars always fit in 123 bytes.
            if (message.Length <= 123 / 3)
            {
                return message; // can never violate UTF-8 byte limit
            }

            var lengthAllowed = (int)Math.Min(limit, message.Length);
            if (char.IsHighSurrogate(message[lengthAllowed - 1]))
            {
                --lengthAllowed;
            }

            var allowed = Encoding.UTF8.GetBytes(message.Substring(0, lengthAllowed));
            while (allowed.Length > limit)
            {
                // Drops one char per excess byte: 80 'é' chars make 160 bytes, so 37 are dropped
                // and 43 chars (86 bytes) remain.
                lengthAllowed -= Math.Max(1, allowed.Length - limit);
                if (char.IsHighSurrogate(message[lengthAllowed - 1]))
                {
                    --lengthAllowed;
                }

                allowed = Encoding.UTF8.GetBytes(message.Substring(0, lengthAllowed));
            }

            return message.Substring(0, lengthAllowed);
        }
    }
}
