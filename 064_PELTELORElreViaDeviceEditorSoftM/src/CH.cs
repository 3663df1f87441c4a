/*
 * Decides whether an axis of a given kind may be appended to the device selected in the project
 * tree, and adds connectors to a device. The selection helpers resolve the single selected node to
 * a device or to its top-level root. CanAppendGenericAxis checks the view, connector interfaces,
 * slave type and SoftMotion settings, then counts existing axis connectors and hands that count to
 * a per-kind predicate backed by CAN profile or EtherCAT mailbox data. CreateConnector builds
 * connector XML, and AddConnector feeds such XML to a device and configures the new module.
 */
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using _3S.ElreVia;
	using _3S.ElreVia.DeviceObject;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Views;
	using _3S.ElreVia.Utilities;
	using _3S.ElreVia.NavigatorControl;
	using _3S.ElreVia.SoftMotion;
	
	internal class CH
	{
		public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

		#region get the selected device from object tree
		/// <summary>
		/// method returns the meta object stub of the selected node in the object tree
		/// </summary>
		private static IMetaObjectStub GetSelectedMetaObjectStub()
		{
			IProject p = APEnvironment.Engine.Projects.PrimaryProject;
			if (p == null)
			{
				return null;
			}
			ISVNode[] selectedSVNodes = p.SelectedSVNodes;
			if (selectedSVNodes == null || selectedSVNodes.Length != 1)
			{
				return null;
			}
			ISVNode n = selectedSVNodes[0];
			// Climbs from folder nodes to their nearest non-folder ancestor; a folder with no
			// parent is kept as it is.
			for (; n.IsFolder && n.Parent != null; n = n.Parent) ;
			return n.GetMetaObjectStub();
		}

		public static IDeviceObject GetSelectedDevice()
		{
			IMetaObjectStub ms = GetSelectedMetaObjectStub();
			// Only stubs whose object type implements IDeviceObject are loaded, read-only; folders
			// and non-device objects give null.
			if (ms != null && typeof(IDeviceObject).IsAssignableFrom(ms.ObjectType))
			{
				IMetaObject m = APEnvironment.ObjectMgr.GetObjectToRead(ms.ProjectHandle, ms.ObjectGuid);
				return (IDeviceObject)m.Object;
			}
			return null;
		}

		public static IDeviceObject GetRootOfSelectedDevice()
		{
			IMetaObjectStub ms = GetSelectedMetaObjectStub();
			if (ms == null)
			{
				return null;
			}
			// Walks parent links up to the object with no parent, so selecting a nested module
			// yields its top-level device.
			while (ms.ParentObjectGuid != Guid.Empty)
			{
				ms = APEnvironment.ObjectMgr.GetMetaObjectStub(ms.ProjectHandle, ms.ParentObjectGuid);
			}
			if (typeof(IDeviceObject).IsAssignableFrom(ms.ObjectType))
			{
				IMetaObject m = APEnvironment.ObjectMgr.GetObjectToRead(ms.ProjectHandle, ms.ObjectGuid);
				return (IDeviceObject)m.Object;
			}
			return null;
		}
		#endregion

		private static readonly Guid GUID_DEVICE_TREE = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		public static bool IsDeviceTreeActiveView()
		{
			IFrame f = APEnvironment.Engine.Frame;
			INavigatorControl navCtrl = f == null ? null : f.ActiveView as INavigatorControl;
			// True only when the active view is a navigator showing the structured view with this
			// GUID.
			return navCtrl != null && navCtrl.StructuredViewGuid == GUID_DEVICE_TREE;
		}

		/// <summary>
		/// Parent connector ids for added axes start here; AddConnector subtracts it to get the
		/// logical device number, e.g. 1002 gives 2.
		/// </summary>
		public static readonly int CONNECTORSTARTID = 1000;

		public static bool CanAppendGenericCiA402Axis(bool bContextMenu, bool bNeedsSoftMotionPLC)
		{
			// Allows EtherCAT slaves and CAN remote devices, counts both the full and the light
			// CiA402 module types, and lets CheckDS402 judge the channel.
			return CanAppendGenericAxis(bContextMenu, bNeedsSoftMotionPLC,
				Fun.Tuple((int)SMConstants.ETC_SLAVE_TYPE, (int)SMConstants.CAN_REMOTE_DEVICE),
				Fun.Tuple(SMConstants.SM_DRIVE_CiA402_GENERIC, SMConstants.SML_DRIVE_CiA402_GENERIC),
				(dev, i) => CheckDS402(dev, i));
		}

		private static bool CheckDS402(IDeviceObject dev, int iChannel)
		{
			if (dev.DeviceIdentification.Type == (int)SMConstants.ETC_SLAVE_TYPE)
			{
				return CheckCoEDS402Caps(dev, iChannel);
			}
			return dev.DeviceIdentification.Type == (int)SMConstants.CAN_REMOTE_DEVICE
				&& CheckCanDS402Caps(dev, iChannel);
		}

		private static bool CheckCanDS402Caps(IDeviceObject dev, int iChannel)
		{
			CANSupportedLogicalProfiles caps = CANSupportedLogicalProfiles.FromDevice(dev);
			// Without a profile list any channel is accepted; otherwise the channel must index an
			// entry equal to 402, e.g. profiles [402, 401] allow channel 0 only.
			return caps == null || (iChannel < caps.profiles.Count &&
				caps.profiles[iChannel] == 402);
		}

		private static bool CheckCoEDS402Caps(IDeviceObject dev, int iChannel)
		{
			ETCMailboxCapabilites caps = ETCMailboxCapabilites.FromDevice(dev);
			if (caps == null)
			{
				// Without mailbox data the channel is capped only by SM_MAX_NUM_CIA402_DRIVES.
				return (iChannel < SMConstants.SM_MAX_NUM_CIA402_DRIVES);
			}
			if (caps.bHasCoE && Fun.Exists(caps.profiles, usProfile => usProfile == 402))
			{
				// A channel count of 0 falls back to the global cap; otherwise the count bounds
				// the channel, e.g. usNbrChannels 2 allows channels 0 and 1.
				return (caps.usNbrChannels == 0 && iChannel < SMConstants.SM_MAX_NUM_CIA402_DRIVES) ||
					(iChannel < caps.usNbrChannels);
			}
			return false;
		}

		public static bool CanAppendsercosIIIAxis(bool bContextMenu)
		{
			return CanAppendGenericAxis(bContextMenu, true,
				Fun.Tuple((int)SMConstants.sIII_MODULE_TYPE),
				Fun.Tuple(SMConstants.SM_DRIVE_SERCOSIII),
				(dev, i) => i == 0);
		}

		public static bool CanAppendSoEAxis(bool bContextMenu)
		{
			return CanAppendGenericAxis(bContextMenu, true,
				Fun.Tuple((int)SMConstants.ETC_SLAVE_TYPE),
				Fun.Tuple(SMConstants.SM_DRIVE_SOE_GENERIC),
				(dev, i) => CheckSoECaps(dev, i) && i < 4);
		}

		private static bool CheckSoECaps(IDeviceObject dev, int iChannel)
		{
			ETCMailboxCapabilites caps = ETCMailboxCapabilites.FromDevice(dev);
			// No mailbox data accepts any channel; otherwise SoE must be present and a nonzero
			// channel count bounds the index.
			return caps == null || (caps.bHasSoE &&
				(caps.usNbrChannels == 0 || iChannel < caps.usNbrChannels));
		}

		public static bool CanAppendGenericAxis(bool bContextMenu, bool bNeedsSoftMotionPLC,
			IEnumerable<int> allowedSlaveTypes, IEnumerable<int> moduleTypes,
			Func<IDeviceObject, int, bool> pred)
		{
			if (bContextMenu && !IsDeviceTreeActiveView())
			{
				return false;
			}
			IDeviceObject device = GetSelectedDevice();
			if (device == null)
			{
				return false;
			}
			string[] GenericInterfaces =
			{
				"Common.SoftMotion.CAN.DSP402",
				"Common.SoftMotion.EtherCAT.DSP402",
				"Common.SoftMotionLight.CAN.DSP402",
				"Common.SoftMotionLight.EtherCAT.DSP402",
				"Common.SoftMotion.EtherCAT.SoE_Standard",
				"Common.SoftMotion.sercosIII.Standard",
			};
			// Any parent connector whose interface contains the SoftMotion prefix but is not one
			// of the generic interfaces blocks appending.
			if (Fun.Exists(Fun.Cast<IConnector>(device.Connectors),
				con => con.ConnectorRole == ConnectorRole.Parent &&
				con.Interface.Contains("Common.SoftMotion.") &&
				!GenericInterfaces.Contains(con.Interface)))
			{
				return false;
			}
			// A child connector must have one of the allowed slave module types; otherwise the
			// result is false.
			if (Fun.Exists(Fun.Cast<IConnector>(device.Connectors),
				con => con.ConnectorRole == ConnectorRole.Child &&
				Fun.Exists(allowedSlaveTypes, t => t == (int)con.ModuleType)))
			{
				if (bNeedsSoftMotionPLC)
				{
					// SoftMotion settings are checked on the top-level device; a missing root or
					// disabled SoftMotion refuses.
					IDeviceObject5 root = (IDeviceObject5)GetRootOfSelectedDevice();
					ISoftMotionPLCSettings plcSettings = APEnvironment.SoftMotionPLCSettings;
					if (root == null || plcSettings.IsSoftMotionDisabled(root))
					{
						return false;
					}
				}
				// Counts existing parent connectors of the given module types; the count is the
				// channel index the new axis would take, e.g. two existing SoE axes give 2.
				int i = Fun.Count(
					Fun.Filter(
						con => con.ConnectorRole == ConnectorRole.Parent &&
							Fun.Exists(moduleTypes, t => t == (int)con.ModuleType),
						Fun.Cast<IConnector>(device.Connectors)));
				return pred.Invoke(device, i);
			}
			return false;
		}

		public static bool AddConnector(IDeviceObject deviceR, string stConnector, int iConnectorNo)
		{
			IGenericInterfaceExtensionProvider provider = deviceR as IGenericInterfaceExtensionProvider;
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml(stConnector);
			provider.CallFunction("AddConnector", doc);
			IMetaObject deviceR2 = APEnvironment.ObjectMgr.GetObjectToModify(deviceR.MetaObject);
			if (deviceR2 == null)
			{
				return false;
			}
			try
			{
				// Any connector not implementing IConnector11 ends with false, though the outer
				// finally still stores the object.
				foreach (IConnector r in ((IDeviceObject)deviceR2.Object).Connectors)
				{
					IConnector11 connector = r as IConnector11;
					if (connector == null)
					{
						return false;
					}
					if (r.ConnectorRole == ConnectorRole.Child)
					{
						connector.AlwaysMapping = true;
						connector.AlwaysMappingMode = AlwaysMappingMode.AlwaysInBusCycle;
					}
					else if (r.ConnectorRole == ConnectorRole.Parent && r.ConnectorId == iConnectorNo)
					{
						// Only the parent connector with the requested id is edited: its first
						// child module's connector receives the logical device parameter.
						IIoModuleIterator iter = connector.CreateModuleIterator();
						if (!iter.MoveToFirstChild())
						{
							return false;
						}
						IIoModuleEditorHelper helper = iter.Current.CreateEditorHelper();
						if (helper == null)
						{
							return false;
						}
						IConnector6 con = (IConnector6)helper.GetConnector(true);
						if (con == null)
						{
							return false;
						}
						try
						{
							IParameter logicalDeviceParam = ((IConnector)con).HostParameterSet.GetParameter((long)DeviceParameter.LOGICALDEVICE);
							// Logical device number is the connector id minus CONNECTORSTARTID,
							// e.g. 1003 gives 3, stored as text.
							int value = iConnectorNo - CONNECTORSTARTID;
							if (logicalDeviceParam != null)
							{
								((IDataElement)logicalDeviceParam).Value = value.ToString();
							}
						}
						finally
						{
							// Saving and disposing the helper run even if setting the parameter
							// throws.
							helper.Save(true, null);
							((IDisposable)helper).Dispose();
						}
					}
				}
			}
			finally
			{
				// The opened device is written back on every path, including early false returns
				// and exceptions.
				APEnvironment.ObjectMgr.SetObject(deviceR2, true, null);
			}
			return true;
		}
		public static string CreateConnector(int iConnectorId, int iHostPath, string stInterface, int iModuleType, int iDeviceType, Version verDevice, string stDeviceId)
		{
			// Produces a parent connector with one slot that may stay empty and a default module;
			// the version fills placeholder 5 and the device id placeholder 6, so argument order
			// differs from attribute order. The result suits the stConnector argument of
			// AddConnector.
			return string.Format(
				"<Connector connectorId=\"{0}\" explicit=\"false\" hostpath=\"{1}\" interface=\"{2}\" moduleType=\"{3}\" role=\"parent\">\r\n" +
				"      <Slot allowEmpty=\"true\" count=\"1\">\r\n" +
				"        <DefaultModule>\r\n" +
				"          <DeviceIdentification deviceType=\"{4}\" deviceId=\"{6}\" version=\"{5}\" />\r\n" +
				"        </DefaultModule>\r\n" +
				"      </Slot>\r\n" +
				"    </Connector>\r\n",
				iConnectorId, iHostPath, stInterface, iModuleType, iDeviceType, verDevice, stDeviceId);
		}
	}
}
