using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Storage;
using _3S.ElreVia.DeviceObject;

using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;


namespace FenveZa.MachineControlStudio.NetworkScanner
{	
	// Defines the behaviour of the NetworkScanner
	[Flags]
	public enum ProjectLookupMode
	{	
		// caller wants nothing
		None = 0,
		// caller has no device description, use device with given name
		Name = 1 << 0,
		// a device with the given name should be found and deselected/closed prior to downloading new device
		DeselectExisting = 1 << 1,
		// The names the scanner (043) gives the same flags: no lookup; name the devices found in the
		// project; deselect them; both, against the active project
		NoDeviceAddressLookup = None,
		ShowProjectDeviceName = Name,
		DeselectProjectDevices = DeselectExisting,
		ActiveProject = ShowProjectDeviceName | DeselectProjectDevices,
		// The name 047's network scan wizard gives a scan for a new project: no project to look up
		Native = None,
		// The name 024's gateway gives a scan for its device list: no project to look up
		Suppress = None,
	}

	#region INetworkScanner interface
	/// <summary>
	/// Provides entry points into the INetworkScanner feature
	/// </summary>
	public interface INetworkScanner : IDisposable
	{
		/// <summary>
		/// Show the form that gives the user the option to define a search mechanism and the list of devices that have been found.
		/// </summary>
		/// <param name="owner">The handle of the window that will own the form</param>
		/// <param name="projectlookup">A flags indicating the behaviour of the scanner on completion</param>
		/// <returns>True of the user pressed OK, false if Cancel</returns>
		Boolean ShowDialog(IntPtr owner, ProjectLookupMode projectlookup);

		/// <summary>
		/// Provides access to all the drives discovered on the network
		/// </summary>
		IList<INetworkScanDrive> DiscoveredDrives { get; }
		/// <summary>
		/// Provides access to all the CANopen devices discovered on the network
		/// </summary>
		IList<INetworkScanCanOpenDevice> DiscoveredCanDevices { get; }
		/// <summary>
		/// Provides access to the top level ANY INIT network nodes found on the network
		/// </summary>
		IList<INetworkScanDevice> TopLevelDiscoveredDevices { get; }
	}	// INetworkScanner
	
	#endregion INetworkScanner interface

}	// FenveZa.MachineControlStudio.NetworkScanner
