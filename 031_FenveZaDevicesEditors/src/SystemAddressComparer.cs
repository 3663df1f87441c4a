namespace FenveZa.Devices.Editors
{
	using System.Collections;

	/// <summary>
	/// SystemAddressComparer
	/// </summary>
	internal class SystemAddressComparer : IComparer
	{
		/// <summary>
		/// Realize Comparer.Compare steam
		/// </summary>
		/// <param name="x">Object x</param>
		/// <param name="y">Object y</param>
		/// <returns>less than 0 -> x is less than y; 0 -> x equals y, greater than 0 -> x is greater than y</returns>
		public int Compare(object x, object y)
		{
			DeviceNetworkNode nodeX = x as DeviceNetworkNode;
			DeviceNetworkNode nodeY = y as DeviceNetworkNode;

			// Sort nodes by system address
			if (nodeX != null && nodeY != null)
			{
				string strNodeXAddress = nodeX.DeviceAddress.ToString();
				string strNodeYAddress = nodeY.DeviceAddress.ToString();
				uint uiFirstNodeX = 0;
				uint uiFirstNodeY = 0;

				// Nodes are the same
				if (strNodeXAddress == strNodeYAddress)
				{
					return 0;
				}

				try
				{
					// The address is compared as dot-separated groups of four hex digits, for
					// example "0001.00A2". Groups are compared as numbers, and the fifth character
					// is skipped as the separator.
					while (true)
					{
						// Take the first four characters of system address
						uiFirstNodeX = System.Convert.ToUInt16(strNodeXAddress.Substring(0, 4), 16);
						uiFirstNodeY = System.Convert.ToUInt16(strNodeYAddress.Substring(0, 4), 16);

						// y detector string is greater
						if (uiFirstNodeX < uiFirstNodeY)
						{
							return -1;
						}
						// x detector string is greater
						else if (uiFirstNodeX > uiFirstNodeY)
						{
							return 1;
						}

						// Take apart the detector string
						if (strNodeXAddress.Length > 4 && strNodeYAddress.Length > 4)
						{
							strNodeXAddress = strNodeXAddress.Substring(5);
							strNodeYAddress = strNodeYAddress.Substring(5);
						}
						else
						{
							// When all shared groups are equal, the shorter address sorts first;
							// addresses of equal length give 1 both ways.
							break;
						}
					}

					// y detector string is longer
					if (strNodeXAddress.Length < strNodeYAddress.Length)
					{
						return -1;
					}
					// x detector string is longer or of equal length
					else
					{
						return 1;
					}
				}
				catch
				{
					// An address that does not parse, such as a short or non-hex group, counts as
					// equal.
					return 0;
				}
			}

			return 0;
		}
	}
}
