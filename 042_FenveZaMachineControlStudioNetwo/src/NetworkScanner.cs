using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Object;
using _3S.ElreVia.Core.Session;
using _3S.ElreVia.Core.Command;
using _3S.ElreVia.Core.Project;
using _3S.ElreVia.Core.Storage;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceRepositoryInterface;
using _3S.ElreVia.DeviceRepositoryDialog;
using _3S.ElreVia.ExpertView;

using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.Discovery.NVCCListeners;

using NetworkScannerStatus = Applications.Services.NetworkScannerStatus.INetworkScannerStatus;
using Applications.Services.NetworkScannerStatus;
using FenveZa.SoMove.DeviceRepository.UI.Common;
using Applications.Services.Framework.Utility.Options;
using Applications.Services.Framework.Utility.Modal;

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
