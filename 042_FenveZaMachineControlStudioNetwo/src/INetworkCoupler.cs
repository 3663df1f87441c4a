using System.Collections.Generic;

using _3S.ElreVia.DeviceObject;

using FenveZa.CommsServer;

namespace FenveZa.MachineControlStudio.NetworkScanner
{
	/// <summary>
	/// An NV coupler
	/// </summary>
	public interface INetworkCoupler
	{
		/// <summary>
		/// Gets the communications protocol
		/// </summary>
		Protocol Protocol { get; }
		/// <summary>
		/// Gets the communications address
		/// </summary>
		CommsAddress Address { get; }

		/// <summary>
		/// Gets the device cache
		/// </summary>
		IRepositoryModuleCache Cache { get; }
		/// <summary>
		/// Gets the result of the attempt to scan this coupler
		/// </summary>
		CouplerScanStatus ScanStatus { get; }
		/// <summary>
		/// The coupler's name
		/// </summary>
		string CouplerName { get; }
		/// <summary>
		/// All fitted modules
		/// </summary>
		IEnumerable<INetworkCouplerModule> FittedModules { get; }

		/// <summary>
		/// Populate the coupler with module data
		/// </summary>
		/// <param name="category">The category of the coupler</param>
		/// <param name="moduletype">The module type of the coupler</param>
		/// <param name="protocol">Protocol to use to discover</param>
		/// <param name="address">Address to scan</param>
		void PopulateCoupler(int category, int moduletype, Protocol protocol, CommsAddress address);
	}	// INetworkCoupler

	/// <summary>
	/// Scanner of a device with a well known category and module type
	/// </summary>
	public enum CouplerScanStatus
	{
		/// <summary>
		/// The device was found, and ok
		/// </summary>
		Ok,
		/// <summary>
		/// The device didn't respond
		/// </summary>
		Timeout,
		/// <summary>
		/// The device category or module type was not as expected
		/// </summary>
		IncorrectDevice,
		// The names the scanner (043) gives the same three results
		Success = Ok,
		NotDS401 = IncorrectDevice,
		CommsError = Timeout,
		// The name 047's coupler I/O tab uses for a device that did not respond
		TimedOut = Timeout
	}	// CouplerScanStatus
}	// FenveZa.MachineControlStudio.NetworkScanner
