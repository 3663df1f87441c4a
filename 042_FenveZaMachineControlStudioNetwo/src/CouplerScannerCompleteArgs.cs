using System;

namespace FenveZa.MachineControlStudio.NetworkScanner
{
	/// <summary>
	/// Event arguments for event signalling when the coupler completes scanning
	/// </summary>
	public class CouplerScannerCompleteArgs : EventArgs
	{
		/// <summary>
		/// Get the coupler
		/// </summary>
		public INetworkCoupler NetworkCoupler { get; private set; }

		/// <summary>
		/// Initialise a new instance of CouplerScannerCompleteArgs
		/// </summary>
		/// <param name="coupler">The coupler that was being scanned and has completed</param>
		public CouplerScannerCompleteArgs(INetworkCoupler coupler)
		{
			// The coupler is stored as given; no null check is made here.
			NetworkCoupler = coupler;
		}
	}
}
