namespace FenveZa.MachineControlStudio.Common.Helpers
{
	/// <summary>
	/// The CRC-32 (IEEE 802.3, the zip polynomial) that image and menu checksums are made with.
	/// </summary>
	public static class CrcHelper
	{
		/// <summary>
		/// The CRC-32 of data[start] up to, not including, data[end].
		/// </summary>
		public static uint CalculateCrc(byte[] data, int start, int end)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < end; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		/// <summary>
		/// The CRC-32 of all the bytes.
		/// </summary>
		public static uint CalculateCrc(System.Collections.Generic.IList<byte> data)
		{
			var bytes = new byte[data.Count];
			data.CopyTo(bytes, 0);
			return CalculateCrc(bytes, 0, bytes.Length);
		}
	}
}
