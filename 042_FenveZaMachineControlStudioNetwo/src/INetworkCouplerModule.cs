using System;

using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.NetworkScanner
{
	/// <summary>
	/// Represents a module fitted to an ENV coupler module
	/// </summary>
	/// <remarks>The module could be a digital/analog input/output or a drive module</remarks>
	public interface INetworkCouplerModule
	{
		/// <summary>
		/// Used to look up the module's description in the coupler's cache.
		/// </summary>
		UInt32 ModuleId { get; }

		IDeviceDescription ModuleDescription { get; }
	}	// INetworkCouplerModule
}
