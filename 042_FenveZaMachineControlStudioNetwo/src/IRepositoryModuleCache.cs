using System;
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.NetworkScanner
{
	/// <summary>
	/// Cache of devices and category/moduletype for a well known category and module type that
	/// has been scanned
	/// </summary>
	public interface IRepositoryModuleCache : IDictionary<string, IDeviceDescription>
	{
		/// <summary>
		/// Find the IDeviceDescription with the matching Module Id
		/// </summary>
		/// <param name="module">The module id to match</param>
		/// <returns>The corresponding IDeviceDescription, or null if not found</returns>
		IDeviceDescription FindByModuleId(UInt32 module);
		/// <summary>
		/// Gets the Category
		/// </summary>
		int Category { get;  }
		/// <summary>
		/// Gets the ModuleType
		/// </summary>
		int ModuleType { get; }
	}	// IRepositoryModuleCache
}
