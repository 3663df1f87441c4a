/*
 * Shows the gateways of the online manager and the devices cached on them as a tree for a
 * communication page, and keeps one device marked as the active one. Rebuild picks the gateways to
 * show, adds a root node for each and fills it from that gateway's device cache. AddDeviceNode
 * places each device by its parent address, either directly under the gateway or into a numbered
 * slot of its parent device; a parent that is not present is stood in for by a dummy node.
 * SetActiveDevice checks whether the page's project device accepts the chosen device, moves the
 * Active flag and raises the change events. Afterwards AutoSetActivePathForChildPlc may copy the
 * new path onto one child device object.
 */
using _3S.ElreVia.Controls.Controls;
// using _3S.ElreVia.Controls.Objects.OnlineWin; (not in the repository; nothing of it is used)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.Core.TargetSettings;
// using _3S.ElreVia.CoreEngine; (not in the repository; nothing of it is used)
using _3S.ElreVia.DeviceCommunicationEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
// using FenveZa.Common.Engine; (not in the repository; nothing of it is used)
using FenveZa.Devices.Editors.Exceptions;
using FenveZa.Devices.Editors.GatewayConfig;
using FenveZa.Devices.Editors.Models;
using FenveZa.Devices.Editors.Properties;
using FenveZa.MachineControlStudio.Common.Guids;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FenveZa.Devices.Editors.Models
{
	/// <summary>
	/// Tree-table model whose roots are gateway nodes under the Sentinel; device nodes and their
	/// slot nodes hang below them, and every change is reported to the view through the Raise*
	/// events.
	/// </summary>
	public class NetworkModel : AbstractTreeTableModel
	{
		#region Properties

		private ImageList _networkImageList;		
		/// <summary>
		/// Set only while AutoSetActivePathForChildPlc writes a child device object, so that a
		/// nested call made during that write returns at its first check.
		/// </summary>
		private bool _bInReload = false;
		/// <summary>
		/// The one device node whose Active flag is set, or null; it is changed only through
		/// SetActiveDevice, apart from the direct set in ClearGatewayCache.
		/// </summary>
		private DeviceNetworkNode _activeDevice;
		private IOnlineDevice _onldev;
		private CommunicationPage _commsPage;
		/// <summary>
		/// Target ident of the page's device; GetGatewaysToUse passes it, together with
		/// _lTargetType, to a custom gateway selector.
		/// </summary>
		private readonly long _lTargetID = -1;
		private readonly long _lTargetType = -1;
		#endregion

		/// <summary>The icons of devices below others, by their index in the page's image list.</summary>
		public enum IconOrder
		{
			Module = CommunicationPage.ImageOptionModule,
			Ethernet = CommunicationPage.ImageOptionEthernet,
			DeafultModule = CommunicationPage.ImageOptionOther,
			Computer = CommunicationPage.ImageUnknownDevice,
			Coupler = CommunicationPage.ImageCoupler,
			FFMCi = CommunicationPage.ImageFFOptionModule
		}

		#region Constructor
		/// <summary>
		/// Gives the model a single untitled column; NetworkNodeRenderer draws each node with an
		/// icon from networkImageList, and TextBoxTreeTableViewEditor.TextBox is the column's
		/// editor.
		/// </summary>
		internal NetworkModel(CommunicationPage compage, ImageList networkImageList, long lTargetID, long lTargetType)
		{
			_lTargetID = lTargetID;
			_lTargetType = lTargetType;
			_networkImageList = networkImageList;
			_commsPage = compage;
			UnderlyingModel.AddColumn("", HorizontalAlignment.Left, new NetworkNodeRenderer(_networkImageList), TextBoxTreeTableViewEditor.TextBox, false);
		}
		#endregion


		#region Public methods

		/// <summary>
		/// Rebuild the network model from the gateways to use, skipping gateways that
		/// were added implicitly.
		/// </summary>
		/// <param name="clearCache">Set to true to forcefully clear the device caches</param>
		public void Rebuild(bool clearCache = false)
		{
			// Every old root is removed first, so calling this twice does not duplicate gateways.
			UnderlyingModel.ClearRootNodes();

			foreach (IGateway gw in GetGatewaysToUse())
			{
				// The result of GetGatewaysToUse can hold null entries at its end, so nulls are
				// skipped here along with implicitly added gateways.
				if (gw != null && ((gw.Flags & GatewayFlags.ImplicitlyAdded) == 0))
				{
					if (clearCache)
						gw.ClearDeviceCache();

					GatewayNetworkNode g = AddGateway(gw);

					RebuildFromGateway(g);
				}
			}
		}

		/// <summary>
		/// Adds the default comms gateway when none uses the Mcs driver and that driver is
		/// installed. If exactly one ICustomGatewaySelector plug-in exists and it returns a
		/// non-null array, that array is used as is. Otherwise only the Mcs-driver gateways are
		/// returned.
		/// </summary>
		private IGateway[] GetGatewaysToUse()
		{
			var gateways = new List<IGateway>(SystemInstances.OnlineMgr.GetGateways());
			if (gateways.All(g => g.DriverGuid != ObjectGuids.Mcs.GatewayDriver))
			{
				var mcsDriver = SystemInstances.OnlineMgr.GetGatewayDriver(ObjectGuids.Mcs.GatewayDriver);
				if (mcsDriver != null)
				{
					gateways.Add(SystemInstances.OnlineMgr.AddGateway(
						Res.DefaultCTCommsServerName,
						ObjectGuids.Mcs.GatewayDriver,
						mcsDriver.CreateParams()
						)
					);
				}
			}
			
			IGateway[] gwResult = null;

			// A selector is consulted only when exactly one is registered; with none or several,
			// the Mcs filter below is used.
			var gwSelectors = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(ICustomGatewaySelector).FullName, null) as List<Guid>;
			if (gwSelectors != null && gwSelectors.Count == 1)
			{
				var gwSelector = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICustomGatewaySelector>(gwSelectors[0]);

				try
				{
					if (gwSelector != null)
						gwResult = gwSelector.GetCustomGateways(gateways.ToArray(), _lTargetID, _lTargetType);

					if (gwResult != null)
						return gwResult;
				}

				catch
				{
				}
			}

			// The array is sized to all gateways but filled from the front only with Mcs ones.
			// With 3 gateways of which 2 use the Mcs driver, the result is [mcs1, mcs2, null].
			int ix = 0;
			foreach (IGateway gw in gateways)
			{
				if (gw.DriverGuid == ObjectGuids.Mcs.GatewayDriver)
				{
					if (gwResult == null)
					{
						gwResult = new IGateway[gateways.Count];
					}

					gwResult[ix] = gw;
					ix++;
				}
			}

			// When no gateway matches, an empty array is returned, never null.
			return gwResult ?? new IGateway[0];
		}

		private void RebuildFromGateway(GatewayNetworkNode gwNode)
		{
			gwNode.ClearChildren();
			// Lets the view drop the rows of the removed children before the nodes are added
			// again.
			RaiseStructureChanged(new TreeTableModelEventArgs(gwNode, 0, null));

			//Devices without ParentAddress are targets not requiring Gateway
			foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices().Where(e => e.ParentAddress.Length == 0).OrderBy(d => d.Address))
			{
				AddDeviceToModel(gwNode, desc);
			}
			//Then process devices with ParentAddress starting with devices that use only one Gateway
			foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices().Where(e => e.ParentAddress.Length > 0).OrderBy(d => d.Address))
			{
				AddDeviceToModel(gwNode, desc);
			}
		}

		/// <summary>
		/// Registers the gateway with the online manager before its root node is created, so the
		/// node wraps the gateway object that the manager returns.
		/// </summary>
		public GatewayNetworkNode AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver)
		{
			IGateway gw = SystemInstances.OnlineMgr.AddGateway(
				 stName,
				 guidDriver,
				 paramsDriver
				);
			return AddGateway(gw);
		}

		/// <summary>
		/// If the active device sits under this gateway, the BeforeActivePathChanged handlers can
		/// veto the change; the node is then returned untouched.
		/// </summary>
		public GatewayNetworkNode ChangeGateway(GatewayNetworkNode gwNode, string stName, Guid guidDriver, IGatewayParams paramsDriver)
		{
			bool bHandleActivePath = false;

			if (ActiveDeviceNode != null && NetworkModelHelper.GetGatewayNode(ActiveDeviceNode) == gwNode)
			{
				if (!RaiseBeforeActivePathChanged())
					return(gwNode);

				bHandleActivePath = true;
			}

			gwNode.Gateway.Name = stName;
			gwNode.Gateway.DriverGuid = guidDriver;
			gwNode.Gateway.DriverParameters = paramsDriver;

			// Sets the same node as active again without asking first, so the active-path events
			// fire for the gateway's new settings.
			if (bHandleActivePath)
				SetActiveDevice(ActiveDeviceNode, false);

			return gwNode;
		}

		/// <summary>
		/// Rebuilds a gateway from an emptied cache and tries to keep its active device. Detached
		/// copies of the active node and of its parent device are made before the cache is cleared.
		/// If the rebuilt tree has a device at the same address, that node becomes active;
		/// otherwise the copies are put back, with the parent copy disabled, and the copy is made
		/// active.
		/// </summary>
		public void ClearGatewayCache(GatewayNetworkNode gwNode)
		{
			DeviceNetworkNode devNodeActive = null;
			DeviceNetworkNode devNodeActiveParent = null;

			// Remember the active device
			if (ActiveDeviceNode != null && NetworkModelHelper.GetGatewayNode(ActiveDeviceNode) == gwNode)
			{
				var dnnParent = ActiveDeviceNode.Parent as DeviceNetworkNode;
				// The copy has no children; the original node is dropped with the old tree.
				devNodeActive = new DeviceNetworkNode(ActiveDeviceNode.DeviceDescription, ActiveDeviceNode.TargetId, ActiveDeviceNode.TargetType, null, true);
				if (dnnParent != null)
					devNodeActiveParent = new DeviceNetworkNode(dnnParent.DeviceDescription, dnnParent.TargetId, dnnParent.TargetType, null, true) { IsDisabled = true };
			}

			// Clear the device cache
			gwNode.Gateway.ClearDeviceCache();
			RebuildFromGateway(gwNode);

			// Add the active device again and try to find the matching device in the new cache
			if (devNodeActive != null)
			{
				DeviceNetworkNode devNode = gwNode.FindDevice(devNodeActive.DeviceAddress);
				if (devNode == null)
				{
					if (devNodeActiveParent != null)
						AddDeviceNode(gwNode, devNodeActiveParent);

					AddDeviceNode(gwNode, devNodeActive);
					// The last argument, false, marks this as not a call made implicitly after a
					// network scan, unlike the branch below where the device was found again.
					SetActiveDevice(devNodeActive, false, false);
				}
				else
				{
					SetActiveDevice(devNode, false, true);
					// The field is set directly because SetActiveDevice returns early when the
					// page rejects the device; the found node is active afterwards either way.
					_activeDevice = devNode;
				}
			}
		}

		public void RemoveGateway(GatewayNetworkNode gwNode)
		{
			// Removing the active device first clears the active path and takes the device out of
			// the cache before the gateway itself is dropped.
			if (ActiveDeviceNode != null && NetworkModelHelper.GetGatewayNode(ActiveDeviceNode) == gwNode)
				RemoveDevice(ActiveDeviceNode);
			SystemInstances.OnlineMgr.RemoveGateway(gwNode.Gateway.GatewayGuid);
			gwNode.Parent = null;
			UnderlyingModel.RemoveRootNode(gwNode);
		}

		/// <summary>
		/// Assumes every child of the Sentinel is a GatewayNetworkNode; the cast throws for any
		/// other node type. Returns null if no gateway has this GUID.
		/// </summary>
		public GatewayNetworkNode FindGateway(Guid guidGateway)
		{
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				GatewayNetworkNode gwNode = (GatewayNetworkNode) this.Sentinel.GetChild(i);
				if (gwNode.Gateway.GatewayGuid.Equals(guidGateway))
					return gwNode;
			}
			return null;
		}

		/// <summary>
		/// Compares names with ordinal, case-sensitive Equals; the first gateway with that name
		/// wins.
		/// </summary>
		public GatewayNetworkNode FindGatewayByName(string stGateway)
		{
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				GatewayNetworkNode gwNode = (GatewayNetworkNode) this.Sentinel.GetChild(i);
				if (gwNode.Name.Equals(stGateway))
					return gwNode;
			}
			return null;
		}

		
		/// <summary>
		/// The description is cast to ITargetDescription2, so passing one that does not implement
		/// it throws InvalidCastException. The tree is updated before the cache; the node can be
		/// null when AddDeviceToModel does not handle the description.
		/// </summary>
		public DeviceNetworkNode AddDevice(GatewayNetworkNode gwNode, ITargetDescription devDesc)
		{
			if (gwNode == null)
				return null;

			DeviceNetworkNode nodeDevice = AddDeviceToModel(gwNode, (ITargetDescription2)devDesc);
			gwNode.Gateway.AddDeviceToCache(devDesc);

			return nodeDevice;
		}

		internal void AddDeviceToGatewayCache(GatewayNetworkNode gwNode, ITargetDescription devDesc)
		{
		    gwNode.Gateway.AddDeviceToCache(devDesc);
		}

		/// <summary>
		/// Handles only ITargetDescription3 entries with BlockDriverType.None; for anything else,
		/// or a null gateway node, it returns null and changes nothing. A resolved address already
		/// in the tree is accepted only if its node is a dummy, which is then filled from the new
		/// description; a real node there throws NodeExistsException.
		/// </summary>
		private DeviceNetworkNode AddDeviceToModel(GatewayNetworkNode gwNode, ITargetDescription devDesc)
		{
			DeviceNetworkNode result = null;

			if (devDesc is ITargetDescription3 td && gwNode != null && td.BlockDriver == BlockDriverType.None)
			{
				result = gwNode.FindDevice((td).Address);
				// Devices with an unresolved address never match an existing node; each gets a
				// fresh dummy node below.
				if (result != null && !td.Address.ToString().Equals(AddressMode.UNRESOLVED_ADDRESS))
				{
					// The device is already there. Just update it.
					if (!result.IsDummy)
						throw new NodeExistsException(Resources.NetworkModel_NodeExists);
						
					result.DeviceDescription = td;
					result.Name			= td.Name;
					// The same type string is given to the dummy parent descriptions made in
					// AddDeviceNode, so a description of that type stays marked as a dummy.
					result.IsDummy		= (td.TypeName == "89A6DC71-DA43-43e6-BD3C-DAEC43D49856");
					if (!result.IsDummy)
					{
						// If we have a dummy we don't want to change the type name as it is needed for the scan and accesss checks.
						result.TypeName		= td.TypeName;
					}

					// Remove slots and their children
					for (int i = result.ChildCount; i > 0; i--)
					{
						RaiseRemoved(new TreeTableModelEventArgs(result, i - 1, result.Children[i - 1]));
						result.RemoveChild(result.Children[i - 1]);
					}

					// Add slots again
					AddEmptySlots(result);

					// Reported on the node's parent at the node's own index, so the view redraws
					// the updated row.
					RaiseChanged(new TreeTableModelEventArgs(result.Parent, result.Parent.GetIndex(result), result));
				}
				else
				{
					result = new DeviceNetworkNode(td, devDesc.Ident.Id, devDesc.Ident.Type, null, false);
					if (td.Address.ToString().Equals(AddressMode.UNRESOLVED_ADDRESS))
						result.IsDummy = true;
					// Only when a page exists can a device be disabled; it is disabled when the
					// page's project device does not accept it as a download target.
					result.IsDisabled = _commsPage != null && !CommsDeviceHelper.IsAcceptableDownloadTarget(_commsPage.ProjectDevice, result);
					AddDeviceNode(gwNode, result);
				}

				// A parent created as a dummy may have an empty name; it is given the name of the
				// first cached description whose address text equals the parent's address.
				if (result.Parent != null && result.Parent is DeviceNetworkNode)
				{
					DeviceNetworkNode parentNode = result.Parent as DeviceNetworkNode;
					if (parentNode.Name == string.Empty && parentNode.DeviceAddress != null)
					{
						string parentAddress = ((DeviceNetworkNode)result.Parent).DeviceAddress.ToString();
						foreach (ITargetDescription desc in gwNode.Gateway.GetCachedDevices())
						{
							if (desc.Name != null && desc.Address != null && desc.Address.ToString() == parentAddress)
							{
								parentNode.Name = desc.Name;
								if (parentNode.Parent != null)
									RaiseChanged(new TreeTableModelEventArgs(parentNode.Parent, parentNode.Parent.GetIndex(parentNode), parentNode));
								break;
							}
						}
					}
				}
			}

			return result;
		}

		private void AddEmptySlots(DeviceNetworkNode deviceNode)
		{
			// The slot count comes from the description's ident for real devices and from the
			// node's stored target id and type for dummies or when the ident is null.
			AddEmptySlots(deviceNode, (!deviceNode.IsDummy && deviceNode.DeviceDescription.Ident != null) 
				? CommPageHelper.GetNumberOfSlots(deviceNode.DeviceDescription.Ident.Id, deviceNode.DeviceDescription.Ident.Type)
				: CommPageHelper.GetNumberOfSlots(deviceNode.TargetId, deviceNode.TargetType
				));
		}

		/// <summary>
		/// A device with HasFFMCi gets one extra slot, so a count of 2 becomes 3. With a count
		/// below 1 nothing is added.
		/// </summary>
		private void AddEmptySlots(DeviceNetworkNode deviceNode, int slotCount)
		{
			if (deviceNode.HasFFMCi)
			{
				slotCount++;
			}
			if (slotCount < 1)
				return;
			
			// Slots are numbered 1 to slotCount and are added only when the device has fewer
			// children than that. A device with no children and a count of 3 gets slots 1, 2 and
			// 3, with one Inserted event each.
			if (deviceNode.ChildCount < slotCount)
			{
				for (int i = 1; i <= slotCount; i++)
				{
					SlotNetworkNode slotNode = new SlotNetworkNode(deviceNode, i);
					int nIndex = deviceNode.AddChild(slotNode);
					RaiseInserted(new TreeTableModelEventArgs(deviceNode, nIndex, slotNode));
				}
			}
		}

		/// <summary>
		/// Does nothing unless the device lies below a gateway. Reads the parent and the index
		/// before removal, because the Removed event needs the old position.
		/// </summary>
		public void RemoveDevice(DeviceNetworkNode device)
		{
			GatewayNetworkNode gwNode	= NetworkModelHelper.GetGatewayNode(device);
			NetworkNode parent		= (NetworkNode)device.Parent;
			int ix						= parent.GetIndex(device);
			
			if (gwNode != null)
			{
				if (_activeDevice == device)
				{
					SetActiveDevice(null, false);
				}

				// Remove the device node
				parent.RemoveChild(device);
				RaiseRemoved(new TreeTableModelEventArgs(parent, ix, device));

				// Each child is detached and placed again with AddDeviceNode, so it is kept in the
				// gateway's tree rather than dropped with its parent.
				if (device.HasChildren)
				{
					while (device.HasChildren)
					{
						DeviceNetworkNode nodeChildDevice = (DeviceNetworkNode)device.Children[0];
						device.RemoveChild(nodeChildDevice);
						AddDeviceNode(gwNode, nodeChildDevice);
					}
				}

				// Remove it from the gateway cache
				gwNode.Gateway.RemoveDeviceFromCache(device.DeviceDescription);
			}
		}

		/// <summary>
		/// The address text is parsed by the gateway's own driver, so the format depends on that
		/// driver.
		/// </summary>
		public DeviceNetworkNode FindDevice(Guid guidGateway, string stAddress)
		{
			GatewayNetworkNode gwNode = FindGateway(guidGateway);
			if (gwNode != null)
			{
				return gwNode.FindDevice(gwNode.Gateway.Driver.CreateDeviceAddress(stAddress));
			}
			return null;			
		}

		public DeviceNetworkNode FindDevice(Guid guidGateway, IDeviceAddress address)
		{
			GatewayNetworkNode gwNode = FindGateway(guidGateway);
			return gwNode?.FindDevice(address);
		}

		/// <summary>
		/// Assigning the current node again does nothing; a new value goes through SetActiveDevice
		/// with the before event raised, so handlers can veto it.
		/// </summary>
		public DeviceNetworkNode ActiveDeviceNode
		{
			get { return _activeDevice; }
			set
			{
				if (_activeDevice != value)
				{
					SetActiveDevice(value, true);
				}
			}
		}

		/// <summary>
		/// Builds "gatewayName:address" for devices and just the name for gateways; FindNode reads
		/// the same format back. Gives null for other node types or for devices not below a
		/// gateway.
		/// </summary>
		public string GetNetworkPath(NetworkNode node)
		{
			if (node is GatewayNetworkNode)
				return node.Name;
			else if (node is DeviceNetworkNode)
			{
				GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(node);
				if (gwNode == null)
					return null;
				else
					return(gwNode.Name + ":" + node.GetNodeAddress());
			}
			else
				return(null);
		}

		public NetworkNode FindNode(string stNetworkPath)
		{
			// Splitting "Gw:0001" gives ["Gw", "0001"]. A path without a colon names a gateway; a
			// path with more than one colon goes to the default case.
			string[] st = stNetworkPath.Split(':');

			switch (st.Length)
			{
				case 0:
					return(null);

				case 1:
					return(FindGatewayByName(st[0]));

				case 2:
					GatewayNetworkNode gwNode = FindGatewayByName(st[0]);

					if (gwNode == null)
						return(null);
					else
						return(FindDevice(gwNode.Gateway.GatewayGuid, st[1]));

				default:
					throw new ArgumentException("Invalid network path");
			}
		}
		#endregion

		/// <summary>
		/// Indices past the end of the image list fall back to the first image.
		/// </summary>
		public Image GetNetworkImage(int nImageIndex)
		{
			if (nImageIndex < _networkImageList.Images.Count)
			{
				return _networkImageList.Images[nImageIndex];
			}
			else
			{
				return _networkImageList.Images[0];
			}
		}

		#region Events
		public event BeforeActivePathChangedHandler BeforeActivePathChanged;
		public event ActivePathChangedHandler ActivePathChanged;

		/// <summary>
		/// Handlers veto by setting Exception on the event args; a cancel flag is not checked. With
		/// no handlers the change is always allowed.
		/// </summary>
		protected bool RaiseBeforeActivePathChanged()
		{
			CancelEventArgsEx cea = new CancelEventArgsEx();

			if (BeforeActivePathChanged != null)
			{
				BeforeActivePathChanged(this, cea);

				if (cea.Exception != null)
					return(false);
			}
			return(true);
		}

		protected void RaiseActivePathChanged()
		{
			if (ActivePathChanged != null)
				ActivePathChanged(this, new System.EventArgs());
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Walks up from the node to its gateway. It fails if any node on the way has no parent or
		/// is not found among its parent's children, or if the gateway is not a child of the
		/// Sentinel.
		/// </summary>
		protected bool NodeIsValid(NetworkNode node)
		{
			NetworkNode curNode = node;

			while (!(curNode is GatewayNetworkNode) && curNode != null)
			{
				if (curNode != null && curNode.Parent == null)
					return(false);
				if (curNode != null && curNode.Parent.GetIndex(curNode) < 0)
					return(false);

				curNode = curNode.Parent as NetworkNode;
			}

			if (this.Sentinel.GetIndex(curNode) < 0)
				return(false);

			return(true);
		}

		private GatewayNetworkNode AddGateway(IGateway gateway)
		{
			GatewayNetworkNode gwNode = new GatewayNetworkNode(gateway);
			// The Parent link is set as well as the root entry, because the upward walks in
			// NodeIsValid and GetGatewayNode follow Parent.
			gwNode.Parent = this.Sentinel;
			UnderlyingModel.AddRootNode(gwNode); 
			return gwNode;
		}

		/// <summary>
		/// Chooses the parent node and inserts the device there. A device with a parent address
		/// goes under that parent, which is created as a dummy when missing; a device without one
		/// goes under the nearest ancestor found by address, or under the gateway itself. Any
		/// exception while making the parent puts the device directly under the gateway.
		/// </summary>
		private void AddDeviceNode(GatewayNetworkNode gatewayNode, DeviceNetworkNode devNode)
		{
			NetworkNode parent;
			ITargetDescription devDesc = devNode.DeviceDescription;

			if (devDesc.ParentAddress != null && devDesc.ParentAddress.Length > 0)
			{
				parent = gatewayNode.FindDevice(devDesc.ParentAddress);

				try
				{
					if (parent == null)
					{
						// New via Gateway. Add the parent dummy node.
						string			stParentName		= string.Empty;
						bool			bRealDevice = false;

						// Try reading its name
						if (!_commsPage.IsReloading)
						{
						    try
						    {
						        // A short shared connection to the parent address is used only to
						        // read its name; the token ties SharedConnect to the matching
						        // SharedDisconnect.
						        IOnlineDevice11 parentOnlineDevice = SystemInstances.OnlineMgr.CreateOnlineDevice(gatewayNode.Name, devDesc.ParentAddress) as IOnlineDevice11;
						        if (parentOnlineDevice != null)
						        {
						            if (DeviceAddressHandler.CheckIfValidAddressForConnection(devDesc.ParentAddress))
						            {
						                object objToken = new object();
						                parentOnlineDevice.SharedConnect(objToken);
						                if (parentOnlineDevice.IsConnected)
						                {
						                    string uiTargetID, uiTargetType;
						                    parentOnlineDevice.GetTargetIdent(out uiTargetID, out uiTargetType, out stParentName);
						                    if (!string.IsNullOrEmpty(stParentName)) // just as a sanity check, but closing the connection will happen either way
						                        bRealDevice = true;
						                    parentOnlineDevice.SharedDisconnect(objToken);
						                }
						            }
						        }
						    }
						    catch { } // a failed read is not a tragedy, the device just won't have a meaningful name

						    // When no name could be read online, the parent's name is taken from
						    // the first cached description with the same address text.
						    if (!bRealDevice && devDesc.ParentAddress != null)
						    {
						        // Try looking in the device list for a device with matching address
						        ITargetDescription[] targetDescs = gatewayNode.Gateway.GetCachedDevices();
						        string parentAddress = devDesc.ParentAddress.ToString();
						        foreach (ITargetDescription targetDesc in targetDescs)
						        {
						            if (targetDesc.Address != null && targetDesc.Address.ToString() == parentAddress)
						            {
						                stParentName = targetDesc.Name;
						                break;
						            }
						        }
						    }
						}
						
						// add dummy device node
						IDeviceAddress address = gatewayNode.Gateway.Driver.CreateDeviceAddress();
						// The dummy gets a fresh address from the gateway's driver and the dummy
						// type string that AddDeviceToModel checks for.
						ITargetDescription desc = SystemInstances.OnlineMgr.CreateTargetDescription(devDesc.ParentAddress, address, stParentName, null, "89A6DC71-DA43-43e6-BD3C-DAEC43D49856");
						DeviceNetworkNode parentDevice = new DeviceNetworkNode(desc, devNode.TargetId, devNode.TargetType, null, false) 
							{ Name = stParentName, IsDummy = true, IsDisabled = !CommsDeviceHelper.IsAcceptableDownloadTarget(_commsPage.ProjectDevice, devNode) };
						// Looked up again, and the dummy is added only if the parent is still
						// missing, so no second node is made at that address.
						parent = gatewayNode.FindDevice(devDesc.ParentAddress);
						if (parent == null)
						{
							AddDeviceNode(gatewayNode, parentDevice);
							if (bRealDevice)
							{
								// add it to the device cache if we managed to read it
								gatewayNode.Gateway.AddDeviceToCache(desc);
							}
							parent = parentDevice;
						}
					}

				}
				catch
				{
					// With the gateway as parent, the device is added as a top-level entry by the
					// first branch below.
					parent = gatewayNode;
				}
			}
			else
			{
				NetworkNode parentAddressNode = gatewayNode.FindClosestAncestor(devDesc.Address);
				if (parentAddressNode == null)
					parentAddressNode = gatewayNode;
				parent = (parentAddressNode);
			}
			
			// Either no parent address or failed to read/add the parent node
			if (parent == gatewayNode)
			{
				// Top-level devices are appended and then get their own empty slots.
				int ix = parent.AddChild(devNode);
				RaiseInserted(new TreeTableModelEventArgs(parent, ix, devNode));
				AddEmptySlots(devNode);
			}
			else if (parent is DeviceNetworkNode)
			{
				// We need to insert the device at the right node
				ICTDeviceAddress deviceAddress = devNode.DeviceAddress as ICTDeviceAddress;
				// Under a device, the child goes into a slot, so only addresses of type
				// ICTDeviceAddress carry the option number needed.
				if (deviceAddress != null)
				{
					AddEmptySlots((DeviceNetworkNode)parent);
					
					// Option numbers count from 1. Option 2 replaces the child at index 1; only
					// numbers up to the parent's child count after AddEmptySlots are placed.
					if (deviceAddress.OptionNumber <= parent.ChildCount)
					{
						int nIndexSlot = deviceAddress.OptionNumber - 1;
						parent.SetChild(nIndexSlot, devNode);

						RaiseStructureChanged(new TreeTableModelEventArgs(parent, nIndexSlot, devNode));
					}
				}
			}
		}

		internal void SetActiveDevice(DeviceNetworkNode devNode, bool bRaiseBeforeEvent)
		{
			SetActiveDevice(devNode, bRaiseBeforeEvent, false);
		}

		/// <summary>
		/// The page must accept the node as a download target. If it does not, the user gets a
		/// message explaining the difference (unless the page is reloading) and nothing changes.
		/// Then the before event can veto, the old node is cleared and the new one set. Both rows
		/// are redrawn and the listeners are told.
		/// </summary>
		internal void SetActiveDevice(DeviceNetworkNode devNode, bool bRaiseBeforeEvent, bool bIsCalledImplicitlyAfterNetworkScan)
		{
			// The online device is fetched from the page only once and then kept.
			if (_onldev == null && _commsPage != null)
				_onldev = _commsPage.GetOnlineDevice();

			if (_commsPage != null)
			{
				try
				{
					IDeviceObject deviceObj = _commsPage.DeviceEditorFrame.GetDeviceObject(false);
					// An exception anywhere in this check is swallowed, and the activation then
					// goes on as if the device were accepted.
					if (!CommsDeviceHelper.IsAcceptableDownloadTarget(deviceObj, devNode))
					{
						if (!_commsPage.IsReloading)
						{
							DeviceId currentDeviceId = DeviceId.Parse(deviceObj.DeviceIdentification.Id);
							DeviceId taskDeviceId = new DeviceId((uint)devNode.DeviceDescription.Ident.Id);

							string currentDeviceName = DeviceHelper.GetDeviceTypeName(deviceObj.DeviceIdentification);
							string taskDeviceName = DeviceHelper.GetDeviceTypeName(devNode.DeviceDescription);

							// The raw value of the project device id is cast through ulong to long
							// so it can be compared with the description's ident id. The message
							// names the first thing that differs: the id, then the type, and
							// otherwise a general mismatch.
							if (((long)(ulong)currentDeviceId.RawValue) != devNode.DeviceDescription.Ident.Id)
								SystemInstances.Engine.MessageService.Prompt(
									string.Format(Resources.NetworkModel_DifferentDeviceId,
										        currentDeviceName ?? currentDeviceId.ToString(), 
							                    taskDeviceName ?? taskDeviceId.ToString()), PromptChoice.OK, PromptResult.OK);
							else if (deviceObj.DeviceIdentification.Type != devNode.DeviceDescription.Ident.Type)
								SystemInstances.Engine.MessageService.Prompt(
									string.Format(Resources.NetworkModel_DifferentDeviceType, deviceObj.DeviceIdentification.Type, devNode.DeviceDescription.Ident.Type), PromptChoice.OK, PromptResult.OK);
							else
								SystemInstances.Engine.MessageService.Prompt(Resources.NetworkModel_DifferentDevice, PromptChoice.OK, PromptResult.OK);
						}
						return;
					}
				}
				catch (Exception)
				{
				}
			}

			if (bRaiseBeforeEvent && !RaiseBeforeActivePathChanged())
				return;

			// The old node is cleared first, so at most one node shows as active.
			if (_activeDevice != null)
			{
				_activeDevice.Active = false;

				if (_activeDevice.Parent != null)
					RaiseChanged(new TreeTableModelEventArgs(_activeDevice.Parent, _activeDevice.Parent.GetIndex(_activeDevice), _activeDevice));
			}

			if (devNode != null)
			{
				_activeDevice = devNode;

				_activeDevice.Active  = true;

				if (_activeDevice.Parent != null)
					RaiseChanged(new TreeTableModelEventArgs(_activeDevice.Parent, _activeDevice.Parent.GetIndex(_activeDevice), _activeDevice));
			}
			else
			{
				_activeDevice = null;
			}

			// Passing null still raises ActivePathChanged and runs the child-path logic, with no
			// device active.
			RaiseActivePathChanged();
			AutoSetActivePathForChildPlc();

		}

		/// <summary>
		/// Runs only for a root device object that has an address and whose target settings give a
		/// non-empty set_active_path_for_child value. If exactly one direct-communication device
		/// object in the project has this device as its root ancestor, that child gets the same
		/// gateway and the address "parentAddress.value". Several such children give an error
		/// message instead.
		/// </summary>
		private void AutoSetActivePathForChildPlc()
		{
			CommunicationPage compage = CommPageHelper.GetComPage();
			
			if (compage != null)
			{
				// Leaves at once while a page reload or this method's own object update is
				// running.
				if (_bInReload || _commsPage.IsReloading)
					return;

				var deviceObject = compage.DeviceEditorFrame.GetDeviceObject(false);
				if (deviceObject != null)
				{
					if (deviceObject.MetaObject.ParentObjectGuid != Guid.Empty || deviceObject.CommunicationSettings.Address == null)
						return;

					ITargetSettings targetSettings = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
					if (targetSettings != null)
					{
						try
						{
							string setActivePathForChild = targetSettings.GetStringValue("runtime_features\\set_active_path_for_child", string.Empty);
							if (setActivePathForChild != string.Empty)
							{
								int childDevicesCount = 0;
								IDeviceObject childDeviceObject = null;

								foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(compage.DeviceEditorFrame.Editor.ProjectHandle))
								{
									if (guid != deviceObject.MetaObject.ObjectGuid)
									{
										var metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(compage.DeviceEditorFrame.Editor.ProjectHandle, guid);
										if (metaObject != null && typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
										{
											var candidateDeviceObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object as IDeviceObject;
											if (candidateDeviceObject != null && candidateDeviceObject.AllowsDirectCommunication && metaObject.ParentObjectGuid != Guid.Empty)
											{
												var rootNode = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
												// Climbs parent links until a stub with an empty
												// parent GUID, which is the root object of the
												// candidate.
												while (rootNode.ParentObjectGuid != Guid.Empty)
												{
													rootNode = SystemInstances.ObjectMgr.GetMetaObjectStub(rootNode.ProjectHandle, rootNode.ParentObjectGuid);
												}

												if (rootNode.ObjectGuid == deviceObject.MetaObject.ObjectGuid)
												{
													childDeviceObject = candidateDeviceObject;
													childDevicesCount++;
												}
											}
										}
									}
								}

								// The child is written only when exactly one candidate exists;
								// with none, nothing is done.
								if (childDevicesCount == 1 && childDeviceObject != null)
								{
									string errMsgSpecific = string.Format(Resources.Error_FailedToSetActivePathChild_Specific, childDeviceObject.MetaObject.Name);

									var newDevAddr = deviceObject.CommunicationSettings.Address.Clone() as IDeviceAddress;
									if (newDevAddr != null)
									{
										// The address is cloned and its text extended; for example
										// parent address "0001" and setting "2" give "0001.2".
										newDevAddr.SetAddress(deviceObject.CommunicationSettings.Address.ToString() + "." + setActivePathForChild);

										// If the child already has this address text and the same
										// gateway, nothing is written.
										if (childDeviceObject.CommunicationSettings.Address != null && newDevAddr.ToString() == childDeviceObject.CommunicationSettings.Address.ToString() &&
											childDeviceObject.CommunicationSettings.Gateway == deviceObject.CommunicationSettings.Gateway)
										{
											return;
										}

										try
										{
											try
											{
												// The flag is set before the object is opened for
												// modification, and the finally block clears it and
												// restores the cursor on every path.
												_bInReload = true;
												childDeviceObject = SystemInstances.ObjectMgr.GetObjectToModify(deviceObject.MetaObject.ProjectHandle, childDeviceObject.MetaObject.ObjectGuid).Object as IDeviceObject;
												if (childDeviceObject != null)
												{
													childDeviceObject.CommunicationSettings.Gateway = deviceObject.CommunicationSettings.Gateway;
													childDeviceObject.CommunicationSettings.Address = newDevAddr;

													Cursor.Current = Cursors.WaitCursor;

													SystemInstances.ObjectMgr.SetObject(childDeviceObject.MetaObject, true, compage.DeviceEditorFrame.Editor);
												}
											}
											catch (Exception e)
											{
												// If the write failed while the object was still
												// open for modification, it is released with
												// SetObject(false) before the error is shown.
												if (childDeviceObject != null && childDeviceObject.MetaObject.IsToModify)
													SystemInstances.ObjectMgr.SetObject(childDeviceObject.MetaObject, false, compage.DeviceEditorFrame.Editor);

												SystemInstances.Engine.MessageService.Error(errMsgSpecific + " " + e.Message);
											}
										}
										finally
										{
											_bInReload = false;
											Cursor.Current = Cursors.Arrow;
										}
									}
								}
								else if (childDevicesCount > 1)
								{
									SystemInstances.Engine.MessageService.Error(Resources.Error_FailedToSetActivePathChild_Generic + " " + Resources.Error_MultipleDevicesFound);
								}
							}
						}
						catch (Exception e)
						{
							SystemInstances.Engine.MessageService.Error(Resources.Error_FailedToSetActivePathChild_Generic + " " + e.Message);
						}
					}
				}
			}
		}

		#endregion
	}
}
