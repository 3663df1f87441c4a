namespace FenveZa.MachineControlStudio.Common.Helpers
{
	public static class BitHelper
	{
		/// <summary>
		/// Determines whether [is bit set] [the specified b].
		/// </summary>
		/// <param name="b">The byte to be tested.</param>
		/// <param name="bitNumber">The bit number.</param>
		/// <returns></returns>
		public static bool GetBit(this byte b, int bitNumber)
		{
			// bitNumber is expected in 0..7; for an int shift only the low five bits of the count
			// are used, so higher values wrap rather than fail.
			return (b & (1 << bitNumber)) != 0;
		}

		/// <summary>
		/// Sets the bit.
		/// </summary>
		/// <param name="b">The b.</param>
		/// <param name="bitNumber">The bit number.</param>
		/// <returns></returns>
		public static byte SetBit(this byte b, int bitNumber)
		{
			return (byte)(b | (1 << bitNumber));
		}

		/// <summary>
		/// Clears the bit.
		/// </summary>
		/// <param name="b">The b.</param>
		/// <param name="bitNumber">The bit number.</param>
		/// <returns></returns>
		public static byte ClearBit(this byte b, int bitNumber)
		{
			// The complement is taken as an int and then narrowed, so only the low eight bits
			// reach the result.
			return (byte)(b & ~(1 << bitNumber));
		}
	}
}
