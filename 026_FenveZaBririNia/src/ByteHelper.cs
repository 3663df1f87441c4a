using FenveZa.BririNia.Modules.Editors.WPF;

namespace FenveZa.BririNia
{
	public static class ByteHelper
	{
		/// <summary>
		///     Get the unsigned value of a channel from a collection of 4 channels packed into a byte
		/// </summary>
		/// <param name="b"></param>
		/// <param name="channel">
		///     0-1 Low byte channel
		///     2-3 High byte channel
		/// </param>
		/// <returns>Value (0-3) array index</returns>
		public static byte GetBitUnsignedValue(this byte b, byte channel)
		{
			// Channels 4-7 wrap onto 0-3, so both nibbles of a channel index map into the same
			// byte.
			if (channel >= 4)
			{
				channel -= 4;
			}

			var shift = (byte) (channel * 2);
			// Two bits per channel; for b = 0b11100100 and channel 2, shift 4 gives 2.
			return (byte) ((b >> shift) & 3);
		}

		/// <summary>
		///  Set the unsigned value of a packed channel
		/// </summary>
		/// <param name="b"></param>
		/// <param name="channel">
		///     Channel in bits.
		///     0-1 Low byte channel
		///     2-3 High byte channel
		/// </param>
		/// <param name="action">Fault, Continue or Lockout</param>
		/// <returns></returns>
		public static byte SetBitUnsignedValue(this byte b, byte channel, FaultAction action)
		{
			if (channel >= 4)
			{
				channel -= 4;
			}

			var shift = (byte) (channel * 2);
			// Clears the two bits of the channel before ORing in the action; action values above 3
			// would spill into the next channel.
			var mask = ~(3 << shift);
			b = (byte) (b & mask);
			return (byte) (b | ((byte) action << shift));
		}
	}
}
