/*
 * Fills in automatic link settings before each compile and then validates the project.
 * OnAllSystemInstancesAvailable subscribes to the compile and command events. OnBeforeCompile
 * calls SetAutoValues, which walks the enabled link devices, turns on VLAN where synchronous links
 * need it, sets transport addresses on active publish links and their subscribe links, and sets
 * the actual motion engine delay on synchronous ones. Static flags track a multiple-download
 * command, so after its first compile both the auto values and the validation are skipped. Every
 * change goes through GetObjectToModify and then SetObject inside a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.OfflineCyclicData.Addresses;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Messages;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.SystemEventHandlers
{
	[SystemInterface("FenveZa.OfflineCyclicData.Compiling.ILinkCompiler")]
	[TypeGuid("{AEC200E3-3443-45AC-B25B-9C51641169CC}")]
	internal class CodeCompilingMonitor : ISystemInstanceRequiresInitialization
	{
		private static ICyclicMessageService Msg
		{
			get { return CyclicSysInstances.MessageService; }
		}

		/// <summary>
		/// Above this many receiving devices a link gets the broadcast address instead of a
		/// multicast one.
		/// </summary>
		private const int MaxSubscriberForMulticast = 500;
		/// <summary>
		/// Shared static state: OnCommandExecuting sets this, OnCommandExecuted clears it, and
		/// OnBeforeCompile counts the compiles run while it is set.
		/// </summary>
		private static bool _multipleDownloadActive;
		private static int _multipleDownloadCount;

		private static Guid MultipleDownloadCommandGuid
		{
			get { return new Guid("{fe09b175-5f71-413a-b5ed-253520184b64}"); }
		}

		/// <summary>
		/// Returns at once only during a multiple download after its first compile; outside one it
		/// runs on every compile.
		/// </summary>
		private void SetAutoValues()
		{
			//By design we don't want to set auto values during multiple downloads as it wastes time.
			//However, first download also needs to do it.
			if (_multipleDownloadActive && _multipleDownloadCount > 0) return;

			var projectDevices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().ToList();

			foreach (var enabledDevice in projectDevices.Where(d => d.Enabled))
			{
				var links = enabledDevice.GetLinks().ToList();

				// A device with any synchronous link and VLAN off is given VLAN on, whether or not
				// that link is active.
				if (links.Any(l => l.LinkType == LinkType.Synchronous) && !enabledDevice.VlanEnabled)
				{
					var deviceMeta = ObjMgr.GetObjectToModify(enabledDevice.MetaObject);
					try
					{
						if (deviceMeta.Object is ILinkDevice device)
						{
							device.VlanEnabled = true;

							Msg.LogEnhanced(enabledDevice.MetaObject.ObjectGuid,
								"VLAN automatically set to enabled as device is configured for synchronised data exchange.");
						}
					}
					finally
					{
						// Writes the object back only if it is still held for modification, so a
						// failure in the try block does not leave it checked out.
						if (deviceMeta != null && deviceMeta.IsToModify) ObjMgr.SetObject(deviceMeta, true, this);
					}
				}

				// Only active publish links get values here; their subscribe links are updated
				// through SetTransportAddress.
				foreach (var transmitLink in links.Where(l => l.Active))
				{
					if (transmitLink.LinkDirection == LinkDirection.Publish)
					{
						var transmitLinkMeta = transmitLink.MetaObject;

						SetTransportAddress(transmitLinkMeta);
						if (transmitLink.LinkType == LinkType.Synchronous)
							SetActualMecDelay(transmitLinkMeta, projectDevices);
					}
				}
			}
		}

		/// <summary>
		/// Chooses an address from the number of receiving devices. One device gives its
		/// RtInterfaceAddress. Two to 500 give a pooled multicast address, or the link keeps its
		/// current one. None or more than 500 give broadcast. If a subscriber link does not
		/// auto-configure, the current address is kept in the one-device and new-multicast cases.
		/// </summary>
		private static IPAddress InternalGetLinkAddress(ICyclicLink pLink, IEnumerable<ILinkDevice> projectDevices)
		{
			var address = pLink.TransportAddress;
			IPAddress tempAddress = null;

			var linkId = pLink.LinkId;

			var addressType = CyclicSysInstances.MulticastAddressPool.GetMulticastAddressType(address);
			switch (addressType)
			{
				case (MulticastAddressType.None):
					break;
				// An Easy Mode address is returned unchanged for an Easy Mode link; otherwise it
				// goes back to the pool and a new address is chosen.
				case (MulticastAddressType.EasyMode):
					if (!pLink.IsEasyModeLink)
					{
						// Current address is an Easy Mode address and this Link does not need an Easy Mode address (this must have been 1:1 Tx) so release Easy address and try allocate new address
						CyclicSysInstances.MulticastAddressPool.ReleaseAddress(address, false);
					}
					else
					{
						// Easy Mode Link so Easy Mode address is already correct, nothing needs doing
						return address;
					}
					break;
				default:
					// Any other multicast type is held in tempAddress as a reuse candidate; an
					// Easy Mode link releases it instead.
					if (pLink.IsEasyModeLink)
					{
						// Release address that's useless to this link
						CyclicSysInstances.MulticastAddressPool.ReleaseAddress(address, true);
					}
					else
					{
						// Current address is a multicast address (that's not Easy type) and this Link can auto-configure (isn't Manual addressing mode)
						tempAddress = address;
					}
					break;
			}

			// Find Receive links that share the same ID as the Transmit link we're looking at
			var linkReceivers = projectDevices.Where(device => device.GetLinks()
												  .Any(link => link.Active && link.LinkId == linkId && link.LinkDirection == LinkDirection.Subscribe))
											  .ToList();

			// Counts receiving devices, not links, so two subscribe links on one device still
			// count as one receiver.
			var linkCount = linkReceivers.Count();

			// Collects every link with this LinkId on those devices, whatever its direction or
			// Active state, for the AutoConfigure checks.
			var linkSubscribers = linkReceivers.SelectMany(device => device.GetLinks(),
															 (device, link) => new { device, link })
												  .Where(a => a.link.LinkId == linkId)
												  .Select(a => a.link)
												  .ToList();

			// Only one receiver?
			if (linkCount == 1)
			{
				// A receiver without an RT interface address logs an error and leaves
				// IPAddress.None as the result.
				foreach (var linkReceiver in linkReceivers)
				{
					if (linkReceiver.GetLinks().FirstOrDefault(l => l.LinkId == pLink.LinkId && l.LinkDirection == LinkDirection.Subscribe) == null)
						continue;
					if (linkReceiver.RtInterfaceAddress == null)
					{
						address = IPAddress.None;
		
						Msg.LogError(linkReceiver.MetaObject.ObjectGuid,
							"{0} has no Gateway or RTEthernet address set.", linkReceiver.MetaObject.Name);
						continue;
					}

					if (linkSubscribers.All(l => l.AutoConfigure))
						address = linkReceiver.RtInterfaceAddress;
				}
			}
			else if (linkCount > 1 && linkCount <= MaxSubscriberForMulticast)
			{
				// Without a reusable multicast address, a new one is taken from the pool;
				// broadcast is used if the pool returns null.
				if (tempAddress == null)
				{
					if (linkSubscribers.All(l => l.AutoConfigure))
						address = CyclicSysInstances.MulticastAddressPool.GetNextAddress(!pLink.IsEasyModeLink) ?? IPAddress.Broadcast;
				}
				else
				{
					// We already have a multicast address that we can use, so keep it.
					tempAddress = null;
				}
			}
			else
			{
				// No receivers or too many subscribers for multicast, so set address to broadcast
				address = IPAddress.Broadcast;
			}

			// A candidate still held here was not reused (one receiver or broadcast), so it goes
			// back to the pool, flagged true only for Dynamic addresses.
			if (tempAddress != null)
				CyclicSysInstances.MulticastAddressPool.ReleaseAddress(tempAddress, addressType == MulticastAddressType.Dynamic);

			return address;
		}

		/// <summary>
		/// True when a task under the task configuration below this object has kind Position; false
		/// when there is no task configuration.
		/// </summary>
		private static bool ContainsPositionTask(IMetaObject meta)
		{
			var taskConfigGuid = ObjectSearcher.FindObjectBelow<ITaskConfigObject>(meta.ProjectHandle, meta.ObjectGuid);

			if (taskConfigGuid != Guid.Empty)
			{
				var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(meta.ProjectHandle, taskConfigGuid);
				foreach (var taskGuid in stub.SubObjectGuids)
				{
					if (SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, taskGuid).Object is ICTTaskObject task
					&& task.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Position)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Handlers are attached only if the managers implement these extended interfaces;
		/// otherwise nothing is monitored.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			if (SystemInstances.LanguageModelMgr is ILanguageModelManager19 lmm)
				lmm.BeforeCompile += OnBeforeCompile;

			if (SystemInstances.Engine.CommandManager is ICommandManager12 cmdMgr)
			{
				cmdMgr.CommandExecuting += OnCommandExecuting;
				cmdMgr.CommandExecuted += OnCommandExecuted;
			}
		}

		/// <summary>
		/// Ends the multiple-download window, so later compiles run the full auto values and
		/// validation again.
		/// </summary>
		private static void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			if (e.CommandGuid == MultipleDownloadCommandGuid)
			{
				_multipleDownloadActive = false;
			}
		}

		/// <summary>
		/// SetAutoValues runs before the counter changes, so the first compile of a multiple
		/// download still sets values. Both failures are rethrown wrapped with their inner
		/// exception, which stops the compile.
		/// </summary>
		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			try
			{
				SetAutoValues();
			}
			catch (Exception ex)
			{
				throw new Exception($"Failed to automatically set values at compile time. {ex.Message}", ex);
			}

			if (_multipleDownloadActive && _multipleDownloadCount > 0) return;

			_multipleDownloadCount++;

			// Only validate on first. Validation only ever checks whole project, so only do once.
			try
			{
				CyclicSysInstances.ValidationManager.ValidateProject();
			}
			catch (Exception ex)
			{
				throw new Exception($"Link auto value setting error, see message window for further details. {ex.Message}", ex);
			}
		}

		/// <summary>
		/// Starting a multiple download clears the message window and resets the count, so only its
		/// first compile validates.
		/// </summary>
		private static void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
		{
			if (e.CommandGuid == MultipleDownloadCommandGuid)
			{
				CyclicSysInstances.MessageService.Clear();
				_multipleDownloadActive = true;
				_multipleDownloadCount = 0;
			}
		}

		/// <summary>
		/// Rounds up to a multiple; multiple is unsigned, so sign is 1. Example: num 2300, multiple
		/// 1000 gives (2300+999)/1000 = 3, and 3*1000 = 3000. A zero multiple gives 0.
		/// </summary>
		private static long RoundUp(long num, uint multiple)
		{
			if (multiple == 0)
				return 0;

			var sign = multiple / Math.Abs(multiple);

			return (num + multiple - sign) / multiple * multiple;
		}

		/// <summary>
		/// Worked example: MotionEngineDelay 2,500,000 becomes 2500; a largest subscriber cycle of
		/// 1000 makes 3500; a subscriber position task adds SamplePeriod 1000 for 4500; rounding
		/// gives 5000; a transmitter position task adds its cycle 1000; the stored value is
		/// 6,000,000.
		/// </summary>
		private void SetActualMecDelay(IMetaObject pLinkMeta, List<ILinkDevice> devices)
		{
			if (!(pLinkMeta.Object is ICyclicLink pLink)) return;

			var transmitterDevice = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(pLink);
			var transmitterDeviceObj = FrameworkObjectHelper.GetParentToRead<IDeviceObject>(pLink);

			var receiverDevices = devices.Where(d => d.GetLinks().Any(l => l.LinkId == pLink.LinkId && l.LinkDirection == LinkDirection.Subscribe))
										 .ToList();

			// Concatenating 0 keeps Max from throwing when there are no receivers.
			var meMax = Math.Max(receiverDevices.Select(device => device.DeviceCapabilities.MotionEngineCycleTime).Concat(new long[] { 0 }).Max(), 0); // Max of all subscriber ME cycles

			var delay = ((long)pLink.MotionEngineDelay / 1000) + meMax;

			// One sample period is added at most once, however many subscribers have a position
			// task.
			foreach (var subscriber in receiverDevices)
			{
				var subscriberDeviceObj = FrameworkObjectHelper.GetParentToRead<IDeviceObject>(subscriber);

				if (subscriberDeviceObj != null && ContainsPositionTask(subscriberDeviceObj.MetaObject))
				{
					delay += (uint)pLink.SamplePeriod;
					break;
				}
			}

			delay = (uint) RoundUp(delay, (uint)pLink.SamplePeriod);

			if (ContainsPositionTask(transmitterDeviceObj.MetaObject))
				delay += transmitterDevice.DeviceCapabilities.MotionEngineCycleTime;

			// The link is modified only when the value changes, avoiding needless writes on every
			// compile.
			if (pLink.ActualMotionEngineDelay != (uint)delay * 1000)
			{
				var linkToModify = ObjMgr.GetObjectToModify(pLink.MetaObject);
				try
				{
					if (linkToModify.Object is ICyclicLink l)
					{
						l.ActualMotionEngineDelay = (uint)delay * 1000;
					}
				}
				finally
				{
					if (linkToModify != null && linkToModify.IsToModify) ObjMgr.SetObject(linkToModify, true, this);
				}
			}
		}

		private static IObjectManager22 ObjMgr
		{
			get { return FenveZa.MachineControlStudio.Common.APEnvironment.ObjectMgr; }
		}

		/// <summary>
		/// Sets the address computed by InternalGetLinkAddress on the publish link and each
		/// matching subscribe link. A null argument throws; a meta object that is not a cyclic link
		/// is ignored.
		/// </summary>
		public void SetTransportAddress(IMetaObject pLinkMeta)
		{
			if (pLinkMeta == null)
				throw new ArgumentNullException(nameof(pLinkMeta));

			// Is the Link a Vlan or is it a Image Map etc etc
			if (!(pLinkMeta.Object is ICyclicLink pLink)) return;

			var projectDevices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().ToList();

			// Receiving devices are collected before InternalGetLinkAddress runs, which may
			// release or take pool addresses.
			var linkRxConfigs = projectDevices.Where(d => d.GetLinks().Any(l => l.LinkId == pLink.LinkId && l.LinkDirection == LinkDirection.Subscribe))
												.ToList();

			// Get the Link address from the project.
			var address = InternalGetLinkAddress(pLink, projectDevices);

			if (!Equals(pLink.TransportAddress, address))
			{
				var linkMeta = ObjMgr.GetObjectToModify(pLink.MetaObject);
				try
				{
					if (linkMeta.Object is ICyclicLink l)
					{
						l.TransportAddress = address;
					}
				}
				finally
				{
					if (linkMeta != null && linkMeta.IsToModify) ObjMgr.SetObject(linkMeta, true, this);
				}
			}

			foreach (var linkRXConfig in linkRxConfigs)
			{
				// Array Tx-Tx can cause multiple instances of this function to be called, we need to get
				// the correct receive link, not just the first in the list.
				// Also store a reference to it (will also eliminate seperate find link later)
				var rxLink = linkRXConfig.GetLinks().FirstOrDefault(l => l.LinkId == pLink.LinkId && l.LinkDirection == LinkDirection.Subscribe);
				if (rxLink != null)
				{
					var isPairedLink = false;

					// A synchronous link whose receiver is the transmitter's own parent device is
					// a paired link and gets loopback instead of the shared address.
					if (pLink.LinkType == LinkType.Synchronous &&
						linkRXConfig.MetaObject.ObjectGuid == pLinkMeta.ParentObjectGuid)
					{
						isPairedLink = true;
					}

					if (isPairedLink)
					{
						if (!Equals(rxLink.TransportAddress, IPAddress.Loopback))
						{
							var rxLinkMeta = ObjMgr.GetObjectToModify(rxLink.MetaObject);
							try
							{
								if (rxLinkMeta.Object is ICyclicLink l)
								{
									l.TransportAddress = IPAddress.Loopback;
								}
							}
							finally
							{
								if (rxLinkMeta != null && rxLinkMeta.IsToModify) ObjMgr.SetObject(rxLinkMeta, true, this);
							}
						}
					}
					else if (!Equals(rxLink.TransportAddress, address))
					{
						// Other subscribe links receive the same address as the publish link, so
						// both ends agree.
						var rxLinkMeta = ObjMgr.GetObjectToModify(rxLink.MetaObject);
						try
						{
							if (rxLinkMeta.Object is ICyclicLink l)
							{
								l.TransportAddress = address;
							}
						}
						finally
						{
							if (rxLinkMeta != null && rxLinkMeta.IsToModify) ObjMgr.SetObject(rxLinkMeta, true, this);
						}
					}
				}
			}
		}
	}
}
