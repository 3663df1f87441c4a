namespace FenveZa.MachineControlStudio.Common.Helpers
{
	public static class BinaryHelper
	{
		/// <summary>
		/// Counts the number of leading zeroes for an integer
		/// </summary>
		/// <param name="value">The value to count the leading zeros of</param>
		/// <returns>the number of leading zeroes</returns>
		public static int CountLeadingZeros(long value)
		{
			// The cast keeps the bit pattern, so negative values give 0 and zero gives 64.
			ulong workingValue = (ulong)value;
			int zeros = 64;

			// Shifts until empty; the number of shifts is the bit length, subtracted from 64.
			while(workingValue != 0)
			{
				workingValue >>= 1;
				zeros--;
			}

			return zeros;
		}

	}
}
