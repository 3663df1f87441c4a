using System;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;

using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;


namespace FenveZa.MachineControlStudio.NetworkScanner
{
	#region INetworkCouplerScanner interface

	/// <summary>
	/// Provides the methods and events relevant to scanning for an Elv Nv1 option module
	/// </summary>
	public interface INetworkCouplerScanner
	{
		/// <summary>
		/// Perform the coupler scan activities and show any required UI
		/// </summary>
		/// <param name="category">The well-known module category expected</param>
		/// <param name="moduletype">The well-known module type expected</param>
		/// <param name="protocol">The communications protocol used to locate the drive</param>
		/// <param name="address">The address of the drive</param>
		/// <returns>True if the operation was completed successfully, otherwise false.</returns>
		bool Go(int category, int moduletype, Protocol protocol, CommsAddress address);

		/// <summary>
		/// Get the coupler itself
		/// </summary>
		/// <param name="category">The well-known module category expected</param>
		/// <param name="moduletype">The well-known module type expected</param>
		/// <param name="device">The device description of the coupler. It will be scanned, if it hasn't been already.</param>
		/// <returns>The IDeviceDescription of the connected INetworkCoupler</returns>
		INetworkCoupler GetCoupler(int category, int moduletype, FenveZa.Comms.Discovery.INetworkScanCanOpenDevice device);
		
		/// <summary>
		/// Event fired when the scanner has completed the last scan
		/// </summary>
		event EventHandler<CouplerScannerCompleteArgs> CouplerScannerComplete;
	}	//	INetworkCouplerScanner
	#endregion INetworkCouplerScanner interface
}
