using System.Diagnostics;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.Common.Utils
{
	public static class UTF8
	{
		/// <summary>
		/// Converts a string to UTF-8 representation and adds identifier and length to the data.
		/// <para/>
		/// <list type="bullet">
		/// <listheader>
		/// Structure:
		/// </listheader>
		/// <item>
		/// <term>First 2 bytes</term>
		/// <description>Identifier of the info</description>
		/// </item>
		/// <item>
		/// <term>Third byte</term>
		/// <description>The number of bytes of the UTF-8 encoded string</description>
		/// </item>
		/// <item>
		/// <term>Fourth byte and => </term>
		/// <description>Info represented as UTF-8 encoded string, followed by any padding bytes</description>
		/// </item>
		/// </list>
		/// </summary>
		/// <param name="id">The Identifier.</param>
		/// <param name="str">The string to be converted and prepared.</param>
		/// <param name="boundarySize">A possibly needed size boundary. Empty bytes are appended after the string
		/// so that the whole data ends at a boundary.</param>
		/// <returns>The data as byte[].</returns>
		public static byte[] IdLengthUtf8String(ushort id, string str, int boundarySize)
		{
			byte[] buffer = null;
			var utf8 = new System.Text.UTF8Encoding();
			int byteCount = utf8.GetByteCount(str);

			const int maxHeaderSize = 3;
			// Padding brings header plus string up to the next multiple of boundarySize, or adds
			// nothing when it already ends there. Example: 5 string bytes, boundary 4: (4 - 8 % 4)
			// % 4 = 0; 6 bytes: (4 - 9 % 4) % 4 = 3, total 12.
			int paddingSize = boundarySize > 0 ? (boundarySize - (maxHeaderSize + byteCount) % boundarySize) % boundarySize : 0;

			// An empty string yields an empty array with no header at all, not a 3-byte header
			// with length zero.
			if (byteCount > 0)
			{

				buffer = new byte[maxHeaderSize + byteCount + paddingSize];

				utf8.GetBytes(str, 0, str.Length, buffer, maxHeaderSize);

				ByteHelper.GetBytes(id, buffer, 0);

				// The length field is a single byte; the assert fires at 255 bytes or more, and
				// the cast below would otherwise wrap.
				Trace.Assert(byteCount < 255, "String too large to be contained within 255 bytes");

				buffer[2] = (byte)byteCount;

				// New arrays are already zeroed; this loop only makes the padding explicit.
				for (int i = 0; i < paddingSize; i++)
				{
					buffer[maxHeaderSize + byteCount + i] = 0;
				}

			}
			else
			{
				buffer = new byte[0];
			}
			return buffer;
		}

		/// <summary>
		/// Converts the StringTo UTF-8 encoded, zero terminated string.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <returns></returns>
		public static byte[] ZeroTerminatedUtf8String(string str)
		{
			byte[] buffer;
			var utf8 = new System.Text.UTF8Encoding();
			int byteCount = utf8.GetByteCount(str);

			if (byteCount > 0)
			{
				buffer = new byte[byteCount + 1];
				utf8.GetBytes(str, 0, str.Length, buffer, 0);
			}
			else
			{
				buffer = new byte[1];
				byteCount = 0;
			}
			// For an empty string byteCount is 0, so the result is a single terminator byte.
			buffer[byteCount] = 0;	// zero-terminates string
			
			return buffer;
		}

		/// <summary>
		/// Converts a string to UTF-8 encoded, zero terminated string up to a certain length.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <param name="maxBytes">The maximum amount of bytes.</param>
		/// <returns></returns>
		public static byte[] ZeroTerminatedUtf8String(string str, uint maxBytes)
		{
			var utf8 = new System.Text.UTF8Encoding();

			// Removes one UTF-16 char per pass until the encoded form fits; the terminator is
			// added afterwards, so the result can be maxBytes + 1 bytes long.
			while (utf8.GetByteCount(str) > maxBytes)
			{
				str = str.Substring(0, str.Length - 1);
			}

			return ZeroTerminatedUtf8String(str);
		}

	}
}
