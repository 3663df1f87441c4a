using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
// using FenveZa.Elrevia.Application.Workbench; (a library of the maker not in the repository; nothing of it is used)
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
using FenveZa.ElreVia.Comms;
// using FenveZa.ElreVia.Compiler.Interfaces; (a library of the maker not in the repository; nothing of it is used)
using FenveZa.ElreVia.Mcs.Common;
// using FenveZa.ElreVia.Mcs.Shared.Interfaces; (a library of the maker not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.TaskConfig.Generated; (not in the host stand-in; nothing of it is used)
// using FenveZa.ElreVia.Core.Shared; (a library of the maker not in the repository; nothing of it is used)
// using FenveZa.ElreVia.Core.Shared.Interfaces; (a library of the maker not in the repository; nothing of it is used)
// using FenveZa.ElreVia.DeviceIdentification.Interfaces; (a library of the maker not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common.Identifiers;
using System.Collections;
// using FenveZa.Elrevia.Application.Shared.Interfaces; (a library of the maker not in the repository; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
	public class DeviceHelper
	{
		#region private statics
		private static ICTDeviceInterpreter _interpreter;

		private static IDUPCompatibilityHelper _dupCompatHelper;


		private static List<string> CTVendors = new List<string> { "Braranex FenveZa", "Syvadex-Somer", "Velledex Industrial Automation", "KB Electronics" };
		#endregion

		/// <summary>
		/// Get the global <see cref="ICTDeviceInterpreter"/> instance
		/// </summary>
		public static ICTDeviceInterpreter DeviceInterpreter
		{
			// The instance is resolved on first use and cached. A null result is not cached, so it
			// is looked up again on the next call.
			get { return _interpreter ?? (_interpreter = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICTDeviceInterpreter>()); }
		}

		/// <summary>
		/// Gets the DUP compatibility interface helper.
		/// </summary>
		/// <value>
		/// The DUP compatibility helper interface.
		/// </value>
		public static IDUPCompatibilityHelper DupCompatibilityHelper
		{
			get { return _dupCompatHelper ?? (_dupCompatHelper = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDUPCompatibilityHelper>()); }
		}

		/// <summary>
		/// Populate a device name/id/type list
		/// </summary>
		public static IDictionary<DeviceIdAndType, IDeviceDescription> FenveZaDevices
		{
			// The list is rebuilt from the repository on every access, and so are the filtered
			// properties built on it.
			get { return PopulateCtDevices(false); }
		}

        /// <summary>
        /// Populate a device name/id/type list
        /// </summary>
        public static IEnumerable<IDeviceDescription> AllDevices
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetAllDevices().Cast<IDeviceDescription>().ToList(); }
        }

        /// <summary>
        /// Populate a device name/id/type list with latest versions only
        /// </summary>
        public static IEnumerable<IDeviceDescription> AllDevicesLatestOnly
        {
            get 
            {
                var deviceDictionary = new Dictionary<DeviceIdAndType, IDeviceDescription>();
                foreach (var device in AllDevices)
                {
                    // Every entry is keyed with the same image type, so only id and type decide
                    // duplicates.
                    var id = new DeviceIdAndType(device.DeviceIdentification.Id, device.DeviceIdentification.Type, CTProgramImageType.OtherCTDevice);                    
                    if (!deviceDictionary.ContainsKey(id))
                        deviceDictionary.Add(id, device);
                    else
                    {
                        Version currVersion;
                        Version newVersion;
                        // Either version string failing to parse keeps the entry already stored,
                        // so the first description seen stays.
                        if (Version.TryParse(device.DeviceIdentification.Version, out newVersion))
                            
                            if(Version.TryParse(deviceDictionary[id].DeviceIdentification.Version, out currVersion))
                                {                        
                                    if (newVersion > currVersion)
                                    {                                               
                                        deviceDictionary[id] = device;                                                           
                                    }
                                }
                        }
                }

                return deviceDictionary.Values.ToList();
            }
        }
        /// <summary>
        /// Populate a device name/id/type list without specifying device image types
        /// </summary>
        public static IDictionary<DeviceIdAndType, IDeviceDescription> FenveZaDevicesWithoutImageType
		{
			get { return PopulateCtDevices(true); }
		}

		/// <summary>
		/// Get a list of all CT device description that are drives
		/// </summary>
		public static IDictionary<DeviceIdAndType, IDeviceDescription> FenveZaDrives
		{
			get
			{
				IDictionary<DeviceIdAndType, IDeviceDescription> drives = new Dictionary<DeviceIdAndType, IDeviceDescription>();

				foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> current in FenveZaDevices)
				{
					if (current.Key.ProgrammingType == CTProgramImageType.DriveUserProgram ||
						current.Key.ProgrammingType == CTProgramImageType.NonProgammableHost)
					{
						drives.Add(current.Key, current.Value);
					}
				}

				return drives;
			}
		}

		/// <summary>
		/// Get a list of all CT programmable modules
		/// </summary>
		public static IDictionary<DeviceIdAndType, IDeviceDescription> FenveZaProgrammableModules
		{
			get
			{
				IDictionary<DeviceIdAndType, IDeviceDescription> programmableModules = new Dictionary<DeviceIdAndType, IDeviceDescription>();

				foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> current in FenveZaDevices)
				{
					if (current.Key.ProgrammingType == CTProgramImageType.NextGenApplicationsModule)
					{
						programmableModules.Add(current.Key, current.Value);
					}
				}

				return programmableModules;
			}
		}

		/// <summary>
		/// Gets all fenveza devices which are IOSlices
		/// </summary>
		/// <value>
		/// The fenveza IOSlices.
		/// </value>
		public static IDictionary<DeviceIdAndType, IDeviceDescription> FenveZaIoSlices
		{
			get
			{
				IDictionary<DeviceIdAndType, IDeviceDescription> ioSlices = new Dictionary<DeviceIdAndType, IDeviceDescription>();

				foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> current in FenveZaDevices)
				{
					// An IO slice needs device type 68 and a first category of 42007. Descriptions
					// with no categories are skipped, so indexing is safe.
					if (current.Key.DeviceType == 68 && current.Value.DeviceInfo.Categories.Length > 0 && current.Value.DeviceInfo.Categories[0] == DeviceCategories.Mcs.RTMoESlices)
					{
						ioSlices.Add(current.Key, current.Value);
					}
				}

				return ioSlices;
			}
		}

		/// <summary>
		/// Gets all fenveza IO couplers.
		/// </summary>
		public static IDictionary<DeviceIdAndType, IDeviceDescription> FenveZaIoCouplers
		{
			get
			{
				IDictionary<DeviceIdAndType, IDeviceDescription> ioCouplers = new Dictionary<DeviceIdAndType, IDeviceDescription>();

				foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> current in FenveZaDevices)
				{
					if (current.Key.DeviceType == 42002)
					{
						ioCouplers.Add(current.Key, current.Value);
					}
				}

				return ioCouplers;
			}
		}
		/// <summary>
		/// Get the latest device version from a given device id
		/// </summary>
		public static string LatestVersionAsString(string deviceIdString)
		{
			foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> current in FenveZaDevices)
			{
				// The first match in the dictionary is returned. Since PopulateCtDevices keeps one
				// version per key, this is the newest version for that id and image type.
				if (current.Value.DeviceIdentification.Id == deviceIdString && current.Value.DeviceIdentification.Type == 4096)
					return current.Value.DeviceIdentification.Version;
			}

			return string.Empty;
		}

		/// <summary>
		/// Determines whether a device  contains an ethernet connector
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns></returns>
		public static bool IsEthernetDevice(IDeviceObject obj)
		{
			return HasEthernetConnector(obj?.Connectors);
		}

		/// <summary>
		/// Determines whether a device description has an ethernet connector
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns></returns>
		public static bool IsEthernetDevice(IDeviceDescription obj)
		{
			return HasEthernetConnector(obj?.Connectors);
		}

		/// <summary>
		/// Determines whether [contains factory fit ethernet] [the specified connector collection].
		/// </summary>
		/// <param name="obj">The connector collection.</param>
		/// <returns>
		/// 	<c>true</c> if [contains factory fit ethernet] [the specified connector collection]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsFFEthernetDevice(IDeviceObject obj)
		{
			return HasFFEthernetConnector(obj?.Connectors);
		}

		/// <summary>
		/// Determines whether the device has an MCi connector.
		/// </summary>
		public static bool IsMCi(IDeviceObject obj)
		{
			// Comparing with true makes a null device or a null connector collection return false
			// instead of null.
			return obj?.Connectors?.Cast<IConnector7>().Any(c => c.Interface == ConnectorIdentifiers.MCi || c.Interface == ConnectorIdentifiers.MCi_FactoryFit) == true;
		}

		/// <summary>
		/// Determines whether the device is an MCiV2 device.
		/// </summary>
		public static bool IsMCiV2(IDeviceObject obj)
		{
			// The MCi connector check comes first, so obj is known to be non-null before its
			// identification is read.
			return IsMCi(obj) && obj.DeviceIdentification.Id == "1060 0315";
		}

		/// <summary>
		/// HasEthernetAdditional interface
		/// </summary>
		/// <param name="connectorCollection"></param>
		/// <returns></returns>
		public static bool HasEthernetConnector(IConnectorCollection connectorCollection)
		{
			if (HasFFEthernetConnector(connectorCollection))
				return true;

			if (connectorCollection == null)
				return false;

			return connectorCollection.Cast<IConnector7>().Any(c => c.Interface == ConnectorIdentifiers.MCi_Ethernet || c.Interface == ConnectorIdentifiers.MCi_FactoryFit ||
																	c.Interface == ConnectorIdentifiers.EthernetModule_Ethernet ||
																	c.AdditionalInterfaces.Contains(ConnectorIdentifiers.Onboard_Ethernet) ||
																	c.AdditionalInterfaces.Contains(ConnectorIdentifiers.MCi_Ethernet));
		}

		/// <summary>
		/// Determines whether [contains factory fit ethernet] [the specified connector collection].
		/// </summary>
		/// <param name="connectorCollection">The connector collection.</param>
		/// <returns>
		/// 	<c>true</c> if [contains factory fit ethernet] [the specified connector collection]; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasFFEthernetConnector(IConnectorCollection connectorCollection)
		{
			if (connectorCollection == null)
				return false;

			return connectorCollection.Cast<IConnector7>().Any(c => c.Interface == ConnectorIdentifiers.IoDevice ||
																	c.Interface == ConnectorIdentifiers.Onboard_Ethernet ||
																	c.AdditionalInterfaces.Contains(ConnectorIdentifiers.Onboard_Ethernet));
		}

		/// <summary>
		/// Determines whether connector collection has Axis Controller connector
		/// </summary>
		/// <param name="connectorCollection"></param>
		/// <returns><c>true</c> if [contains Axis Controller additional interface] [the specified connector collection]; otherwise, <c>false</c>.</returns>
		public static bool HasAxisControllerConnector(IConnectorCollection connectorCollection)
		{
			if (connectorCollection == null)
				return false;

			return connectorCollection.Cast<IConnector7>().Any(c => c.AdditionalInterfaces.Contains(ConnectorIdentifiers.PLCopen_Axis_Controller_MCi));
		}

		/// <summary>
		/// Gets the number of drive slot objects
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		public static int DriveSlotCount(IDeviceObject device)
		{
			int slotCount = 0;

			if (device != null)
			{
				int projectHandle = device.MetaObject.ProjectHandle;

				// Stubs that cannot be resolved give a null type, which IsAssignableFrom treats as
				// false, so they are not counted.
				foreach (Guid guid in device.MetaObject.SubObjectGuids)
				{
					if (typeof(ISlotDeviceObject).IsAssignableFrom(ObjectMgr.GetMetaObjectStub(projectHandle, guid)?.ObjectType))
						slotCount++;
				}
			}

			return slotCount;
		}

		/// <summary>
		/// Determines whether the specified device description is blacklisted for inclusion in project.
		/// </summary>
		/// <param name="deviceDescription">The device description.</param>
		/// <returns>
		/// 	<c>true</c> if the specified device description is excluded; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsIdExcluded(IDeviceDescription deviceDescription)
		{
			//exclude generic devices
			if (IsGenericDevice(deviceDescription))
				return true;

			// DUP 1.1.1.0
			string id = deviceDescription.DeviceIdentification.Id;
			if (id == "1060 0002" || id == "1060 0003")
				return true;

			return false;
		}

		/// <summary>
		/// This map contains an entry of the <see cref="DeviceId.TargetId"/> for each library package DDF that the upper byte of the product type field matches the product type field of the generic DDF
		/// </summary>
		public static IDictionary<uint, DeviceId> GenericDeviceMap
		{
			get
			{
				IDictionary<DeviceIdAndType, IDeviceDescription> devices = PopulateCtDevices(true);

				// The key of this dictionary will be the product type of the associated generic device DDF
				SortedDictionary<int, DeviceId> genericMap = new SortedDictionary<int, DeviceId>();

				// Create a list to store a list of concrete DDFs and their associated product type and 'generic override' ids
				var genericOverrides = new List<Tuple<CTDeviceIdentification, DeviceId>>();

				// Identify the generic DDFs and generic overrides
				foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> current in devices)
				{
					CTDeviceIdentification ctDeviceIdentification;

					if (!CTDeviceIdentification.TryCreateFromXmlText(current.Value.DeviceInfo.Custom, out ctDeviceIdentification))
						continue;

					if (!ctDeviceIdentification.ProductId.HasValue)
						continue;

					if (!ctDeviceIdentification.DerivativeId.HasValue)
						continue;

					DeviceId deviceId;

					if (!DeviceId.TryParse(current.Key.DeviceId, out deviceId))
						continue;

					// A negative derivative id marks a generic description. A later generic with
					// the same product id overwrites an earlier one in the map.
					if (ctDeviceIdentification.DerivativeId.Value < 0)
					{
						// For generic DDFs use lookup table key = DDF Product Type id, lookup value = generic DDF device id
						genericMap[ctDeviceIdentification.ProductId.Value] = deviceId;
					}
					else
					{
						// For concrete library DDFs, store the product id and associated Generic override id in our intermediate storage. Only if these match do we need to create a lookup in the final dictionary.
						genericOverrides.Add(new Tuple<CTDeviceIdentification, DeviceId>(ctDeviceIdentification, deviceId));
					}
				}

				// Now all generic overrides have been identified, try and match up against a generic override key

				var generics = new SortedDictionary<uint, DeviceId>();

				foreach (var genericOverride in genericOverrides)
				{
					DeviceId genericDdfDeviceId;

					// A concrete description gets a mapping only when a generic with the same
					// product id exists; concrete descriptions with no generic are left out.
					if (!genericMap.TryGetValue(genericOverride.Item1.ProductId.Value, out genericDdfDeviceId))
						continue;

					// key: TARGET-ID of a concrete library DDF, value: TARGET-ID of generic library ddf with same Product ID as concrete library DDF device id above
					generics[genericOverride.Item2.RawValue] = genericDdfDeviceId;
				}

				return generics;
			}
		}
        /// <summary>
        /// Determines whether [is generic device which is member of library package] [the specified project device].
        /// </summary>
        /// <param name="projectDevice">The project device.</param>
        /// <param name="physicalDevice">The physical device.</param>
        /// <returns>
        /// 	<c>true</c> if [is generic device which is member of library package] [the specified project device]; otherwise, <c>false</c>.
        /// </returns>
		public static bool IsCompatibleDevices(DeviceIdAndType projectDevice, DeviceIdAndType physicalDevice)
		{
			// Ensure using CT_User_Program image or the lookup will fail
			if (projectDevice.ProgrammingType != CTProgramImageType.DriveUserProgram)
				projectDevice = new DeviceIdAndType(projectDevice.DeviceId, projectDevice.DeviceType, CTProgramImageType.DriveUserProgram);

			if (physicalDevice.ProgrammingType != CTProgramImageType.DriveUserProgram)
				physicalDevice = new DeviceIdAndType(physicalDevice.DeviceId, physicalDevice.DeviceType, CTProgramImageType.DriveUserProgram);

			var devices = FenveZaDevicesWithoutImageType;

			IDeviceDescription projectDeviceDescription;
			IDeviceDescription physicalDeviceDescription;

			CTDeviceIdentification projectXmlDeviceIdentification;
			CTDeviceIdentification physicalXmlDeviceIdentification;

			if (devices.TryGetValue(projectDevice, out projectDeviceDescription) &&
				devices.TryGetValue(physicalDevice, out physicalDeviceDescription) &&
				CTDeviceIdentification.TryCreateFromXmlText(projectDeviceDescription.DeviceInfo.Custom, out projectXmlDeviceIdentification) &&
				CTDeviceIdentification.TryCreateFromXmlText(physicalDeviceDescription.DeviceInfo.Custom, out physicalXmlDeviceIdentification))
			{

				// A development device in the project matches any physical device that was found,
				// without comparing product or derivative ids.
				if (projectXmlDeviceIdentification.IsCTDevelopmentDevice)
					return true;

				if (!projectXmlDeviceIdentification.ProductId.HasValue)
					return false;

				if (!projectXmlDeviceIdentification.DerivativeId.HasValue)
					return false;

				if (!physicalXmlDeviceIdentification.ProductId.HasValue)
					return false;

				if (!physicalXmlDeviceIdentification.DerivativeId.HasValue)
					return false;

				if (projectXmlDeviceIdentification.DeviceType != physicalXmlDeviceIdentification.DeviceType)
					return false;

				if (projectXmlDeviceIdentification.ProductId.Value != physicalXmlDeviceIdentification.ProductId.Value)
					return false;

				// A project derivative of -1 (generic) accepts any physical derivative with the
				// same device type and product id; otherwise the two derivatives must be equal.
				if (projectXmlDeviceIdentification.DerivativeId.Value == -1)
					return true;

				if (projectXmlDeviceIdentification.DerivativeId.Value == physicalXmlDeviceIdentification.DerivativeId.Value)
					return true;
			}

			return false;
		}
		/// <summary>
		/// Tests if the device is a elevator device
		/// </summary>
		/// <param name="deviceIdentification"> tested device identification string</param>
		/// <returns></returns>
		public static bool IsDeviceElevator(IDeviceIdentification deviceIdentification)
		{
			if (deviceIdentification == null)
				return false;
			if (deviceIdentification.Type == 43000)
			{
				if (deviceIdentification.Id == "1060 0050" ||
					deviceIdentification.Id == "1060 0051")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Tests if the device is a HS Drive
		/// </summary>
		/// <param name="device">tested device</param>
		/// <returns></returns>
		public static bool IsDeviceHSDrive(IDeviceObject device)
		{
			switch (device?.DeviceIdentification?.Id)
			{
				case "1060 0021":
				case "1060 0022":
				case "1060 0023":
				case "1060 0034":
				case "1060 0071":
				case "1060 0072":
				case "1060 0073":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Tests if the device is the Elevator device
		/// </summary>
		/// <param name="device">tested device</param>
		/// <returns></returns>
		public static bool IsDeviceElevator(IDeviceObject device)
		{
			if (device == null)
				return false;

			var deviceIdentification = device.DeviceIdentification;

			// Unlike the identification overload, a device with no identification throws here
			// instead of returning false.
			if (deviceIdentification == null)
				throw new Exception("No device identification node found");

			return IsDeviceElevator(deviceIdentification);
		}

		public static bool IsDeviceOrParentElevator(IDeviceObject device)
		{
			if (device == null)
				return false;

			if (IsDeviceElevator(device))
				return true;

			// The parent is only searched when the meta object has a parent guid. A null
			// MetaObject gives null, which is not Guid.Empty, so the search still runs.
			if (device.MetaObject?.ParentObjectGuid != Guid.Empty)
			{
				var topDevice = device.FindObjectAbove<IDeviceObject>();

				if (topDevice != null)
					return IsDeviceElevator(topDevice);
			}

			return false;
		}

        public static bool IsGenericDevice(IDeviceDescription device)
        {
            return IsGenericDevice(device.DeviceInfo);
        }
        public static bool IsGenericDevice(IDeviceInfo deviceInfo)
		{
			bool isGeneric = false;

			string custom = deviceInfo.Custom;

			if (!string.IsNullOrWhiteSpace(custom))
			{
				var xml = new XmlDocument();

				try
				{
					xml.LoadXml(custom);

					var ctDeviceIdentification = new CTDeviceIdentification(xml.DocumentElement);

					// Only a derivative id of exactly -1 counts as generic. Custom XML that cannot
					// be parsed counts as not generic, and other exceptions are not caught.
					isGeneric = ctDeviceIdentification.DerivativeId.HasValue && ctDeviceIdentification.DerivativeId.Value == -1;
				}
				catch (XmlException)
				{
					//not this type of device, continue
					isGeneric = false;
				}
			}

			return isGeneric;
		}

		public static bool IsMciGreaterThan1Point6(IDeviceObject device)
		{
			if (device == null) throw new ArgumentNullException("device");

			return IsMciGreaterThan1Point6(device.DeviceIdentification);
		}

		public static bool IsMciGreaterThan1Point6(IDeviceIdentification deviceId)
		{
			if (deviceId == null) throw new ArgumentNullException("device ID");

			return deviceId.Id == "1060 0312" || deviceId.Id == "1060 0313" || deviceId.Id == "1060 0314" || deviceId.Id == "1060 0315";
		}

		public static bool IsModuleWithEthernet(IDeviceObject device)
		{
			return device != null
				&& (device.DeviceIdentification.Id == "1060 0313"//MCi210
				|| device.DeviceIdentification.Id == "1060 0310" // MCi200
				|| device.DeviceIdentification.Id == "1060 0314" // MCi300
				|| device.DeviceIdentification.Id == "1060 EEEF" // MCi200 virtual (ELREVIA 3.5 emulator)
				|| device.IsEthernet());
		}

		public static bool IsDriveWithFFMCi(IDeviceObject device)
		{
			return device?.Connectors?.Cast<IConnector7>().Any(c => c.Interface == ConnectorIdentifiers.MCi_FactoryFit) == true;
		}

		public static bool IsDigitax(IDeviceDescription device)
		{
			// A null device or a null id both throw ArgumentNullException. A null
			// DeviceIdentification still throws NullReferenceException.
			string id = device?.DeviceIdentification.Id;

			if (id == null)
				throw new ArgumentNullException("device");

			switch (id)
			{
				case "1060 0030":
				case "1060 0031":
				case "1060 0007":
				case "1060 0032":
				case "1060 0077":
				case "1060 0078":
				case "1060 0079":
				case "1060 0080":
					return true;
			}
			return false;
		}

		public static Guid AddApplicationObjectToPlcObject(Guid plcObject, int projectHandle)
		{
			var appGuid = Guid.Empty;
			// The first application object under the PLC is reused, so calling this again never
			// adds a second one.
			foreach (var plcObjectSubObjectGuid in ObjectMgr.GetMetaObjectStub(projectHandle, plcObject).SubObjectGuids)
			{
				if (typeof(IApplicationObject).IsAssignableFrom(ObjectMgr.GetMetaObjectStub(projectHandle, plcObjectSubObjectGuid).ObjectType))
				{
					//this device object has ApplicationObject
					appGuid = plcObjectSubObjectGuid;
					break;
				}
			}

			// If it does not exist create it
			if (appGuid == Guid.Empty)
			{
				var objectToAdd = ComponentManager.Singleton.CreateInstance<IObject>(ObjectGuids.Mcs.DupApplicationObject);
				// Position -1 is passed to AddObject as the insert index for the new child.
				appGuid = ObjectMgr.AddObject(projectHandle, plcObject, Guid.NewGuid(), objectToAdd, Strings.ApplicationObjectDefaultName, -1);
			}

			return appGuid;
		}

		public static Guid AddTaskConfigObjectToNGAApplication(Guid applicationId, int projectHandle)
		{
			var ApId = Guid.Empty;
			foreach (var appSubObjectGuid in ObjectMgr.GetMetaObjectStub(projectHandle, applicationId).SubObjectGuids)
			{
				var mo = ObjectMgr.GetMetaObjectStub(projectHandle, appSubObjectGuid);
				var t = mo.ObjectType;
				//this device object has task config
				if (typeof(ITaskConfigObject).IsAssignableFrom(t))
				{
					ApId = appSubObjectGuid;
					break;
				}
			}

			// If it does not exist create it
			if (ApId == Guid.Empty)
			{
				var factory = ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.TaskConfigObjectFactory);
				var objectToAdd = (ITaskConfigObject7)factory.Create();

				ApId = ObjectMgr.AddObject(projectHandle, applicationId, Guid.NewGuid(), objectToAdd, Strings.TaskConfigObjectDefaultName, -1);
				// Objects made by this factory must be followed by ObjectCreated once they have
				// been added to the project.
				factory.ObjectCreated(projectHandle, ApId);
			}

			return ApId;
		}

		public static Guid AddTaskConfigObjectToApplication(Guid application, int projectHandle)
		{
			var ApId = Guid.Empty;
			foreach (var appSubObjectGuid in ObjectMgr.GetMetaObjectStub(projectHandle, application).SubObjectGuids)
			{
				var mo = ObjectMgr.GetMetaObjectStub(projectHandle, appSubObjectGuid);
				var t = mo.ObjectType;
				//this device object has task config
				if (typeof(ITaskConfigObject).IsAssignableFrom(t))
				{
					ApId = appSubObjectGuid;
					break;
				}
			}

			// If it does not exist create it
			if (ApId == Guid.Empty)
			{
				var objectToAdd = ComponentManager.Singleton.CreateInstance<IObject>(ObjectGuids.Mcs.DupTaskConfigObject);
				ApId = ObjectMgr.AddObject(projectHandle, application, Guid.NewGuid(), objectToAdd, Strings.TaskConfigObjectDefaultName, -1);
			}

			return ApId;
		}

		public static uint GetDdfDeviceNumber(int productType, int derivativeId, out uint ddfType)
		{
			return GetDdfDeviceNumber(productType, derivativeId, out ddfType, null);
		}

		public static uint GetDdfDeviceNumber(int productType, int derivativeId, out uint ddfType, int? hwVerRequired)
		{
			ddfType = 4096u;

			DeviceId idGeneric = null;

			foreach (var current in FenveZaDrives)
			{
				CTDeviceIdentification xmlIdentification = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTDeviceIdentifcationInfo(current.Value.DeviceInfo);

				if (xmlIdentification == null)
					continue;

				if (!xmlIdentification.ProductId.HasValue)
					continue;

				if (!xmlIdentification.DerivativeId.HasValue)
					continue;

				if (xmlIdentification.ProductId.Value != productType)
					continue;

				// concrete device!
				if (xmlIdentification.DerivativeId.Value == derivativeId)
				{
					ddfType = (uint)current.Key.DeviceType;

					var ddfId = DeviceId.Parse(current.Key.DeviceId);

					if (hwVerRequired.HasValue)
					{
						// check the hw version and reject bad ddfs.
						if (!IsApplicableDDFVersion(hwVerRequired, xmlIdentification.HardwareRevision))
							continue;
					}

					return DeviceId.Parse(current.Key.DeviceId).TargetId;
				}

				// generic
				if (xmlIdentification.DerivativeId.Value == -1)
				{
					var ddfId = DeviceId.Parse(current.Key.DeviceId);

					if (hwVerRequired.HasValue)
					{
						// check the hw version and reject bad ddfs.
						if (!IsApplicableDDFVersion(hwVerRequired, xmlIdentification.HardwareRevision))
							continue;
					}

					idGeneric = DeviceId.Parse(current.Key.DeviceId);
				}
			}

			if (idGeneric != null)
				return idGeneric.TargetId;


			// With no concrete or generic description, the product type itself is used as the
			// device number, and ddfType stays 4096.
			return (uint)productType;
		}

		/// <summary>
		/// Checks whether required firmware version is correct
		/// </summary>
		/// <param name="requiredHardwareRev"></param>
		/// <param name="ddfHardwareRev"></param>
		/// <returns></returns>
		private static bool IsApplicableDDFVersion(int? requiredHardwareRev, int? ddfHardwareRev)
		{
			if (!requiredHardwareRev.HasValue)
				return true;

			// A description with no hardware revision counts as revision 1.
			if (!ddfHardwareRev.HasValue)
				ddfHardwareRev = 1;

			return requiredHardwareRev == ddfHardwareRev;
		}


		/// <summary>
		/// Get the CT Device Identification information for the device with the provided 
		/// </summary>
		/// <param name="deviceIdent">The device ident.</param>
		/// <param name="progType">Type of the prog.</param>
		/// <param name="ddf">The DDF.</param>
		/// <returns></returns>
		public static CTDeviceIdentification GetCTDeviceIdentification(IDeviceIdentification deviceIdent, out CTProgramImageType progType, out IDeviceDescription ddf, bool incOptionModules = false)
		{
			progType = CTProgramImageType.NotCTProgramImage;
			ddf = null;

			DeviceIdAndType devIdAndType;

			IDeviceDescription deviceDescription = GetCTDeviceDescription(deviceIdent, out devIdAndType, incOptionModules);

			if (deviceDescription != null)
			{
				progType = devIdAndType.ProgrammingType;                
				ddf = deviceDescription;
				return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTDeviceIdentifcationInfo(deviceDescription.DeviceInfo);
			}

			return null;
		}

		/// <summary>
		/// Get the CT Device Description for a device with the provided identification
		/// </summary>
		/// <param name="deviceIdent"></param>
		/// <param name="devIdAndType"></param>
		/// <returns></returns>
		public static IDeviceDescription GetCTDeviceDescription(IDeviceIdentification deviceIdent, out DeviceIdAndType devIdAndType, bool incOptionModules = false)
		{
			devIdAndType = null;
			// The id is expected to be two space-separated parts such as "1060 0500". The second
			// part is parsed as a decimal int, so a part with hex letters skips this branch.
			string[] ids = deviceIdent?.Id.Split(' ');

			// 'identify' esp modules by the id in the PLC register ESP_HW_BASE_ADDR
			// this is specific to ESPs because of the CT/FB system support structure
			int id;
			if (ids != null && (ids.Length > 1 && int.TryParse(ids[1], out id)))
			{
				// Only type 4096 ids whose second part is 500 or more are looked up in the full
				// device list; all others fall through to drives and, if requested, programmable
				// modules.
				if (deviceIdent.Type == 4096 && id >= 500)
				{
					var deviceDescription = FenveZaDevices.FirstOrDefault(d => d.Key.DeviceId == deviceIdent?.Id);
					if (deviceDescription.Key != null && deviceDescription.Value != null)
					{
						devIdAndType = deviceDescription.Key;
						return deviceDescription.Value;
					}
				}
			}

			// Drives are searched before programmable modules, so a drive wins when the same id is
			// in both lists.
			var driveDeviceDescription = FenveZaDrives.FirstOrDefault(d => d.Key.DeviceId == deviceIdent?.Id);

			if (driveDeviceDescription.Key != null && driveDeviceDescription.Value != null)
			{
				devIdAndType = driveDeviceDescription.Key;
				return driveDeviceDescription.Value;
			}

			if (incOptionModules)
			{
				var optionDeviceDescription = FenveZaProgrammableModules.FirstOrDefault(d => d.Key.DeviceId == deviceIdent?.Id);

				if (optionDeviceDescription.Key != null && optionDeviceDescription.Value != null)
				{
					devIdAndType = optionDeviceDescription.Key;
					return optionDeviceDescription.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Counts how many times a POU has been called via a particular task object
		/// </summary>
		/// <param name="taskObject"><see cref="ITaskObject"/>  instance for the task to count</param>
		/// <param name="pouName">String containing the name of a POU</param>
		/// <returns></returns>
		public static int PouUsageCount(ITaskObject taskObject, string pouName)
		{
			IDeviceObject device = taskObject.FindObjectAbove<IDeviceObject>();

			if (device != null)
			{
				IEnumerable<IDupTaskObject> taskObjects = device.FindAllObjectsBelow<IDupTaskObject>();

				if (taskObjects != null)
					return taskObjects.SelectMany(task => ((ITaskObject)task).POUs.Cast<IPouObject>()).Count(pou => pou.Name == pouName);
			}

			// A return of -1 means no device was found above the task, which keeps it apart from a
			// true count of zero.
			return -1;
		}

		/// <summary>
		/// Determines whether the specified POU is configured to always link in a Drive User Program.
		/// </summary>
		/// <param name="applicationObject"><see cref="IApplicationObject"/> to query</param>
		/// <param name="pouName">String containing the name of a POU</param>
		/// <returns></returns>
		public static bool IsLinkAlwaysEnabled(IApplicationObject applicationObject, string pouName)
		{
			if (applicationObject == null)
				throw new ArgumentNullException("applicationObject");

			if (string.IsNullOrEmpty(pouName))
				return false;

			IPOUObject pouObject = applicationObject.ApplicationGuid.FindAllObjectsBelow<IPOUObject>().FirstOrDefault(o => o.MetaObject.Name == pouName);

			// A missing POU throws here, while the setter silently returns when the POU is
			// missing.
			if (pouObject == null)
				throw new InvalidOperationException("Failed to obtain writable POU object");

			// The presence of this extra build property indicates "LINK ALWAYS"
			var extraBuildInfoPropertiy = pouObject.MetaObject.GetProperty(ObjectGuids.Elrevia.BuildProperty) as IBuildProperty2;

			// A POU with no build property reads as not linked always.
			return extraBuildInfoPropertiy != null && extraBuildInfoPropertiy.LinkAlways;
		}

		/// <summary>
		/// Sets whether the specified POU is enabled to always link in a Drive User Program.
		/// </summary>
		/// <param name="taskObject">Task object</param>
		/// <param name="pouName">String containing the name of a POU</param>
		/// <param name="linkAlwaysEnabled"><c>true</c> if the "link & always" option is to be enabled <c>false</c> otherwise.</param>
		public static void SetDUPLinkAlways(ITaskObject taskObject, string pouName, bool linkAlwaysEnabled)
		{
			// If no ICTApplication is above the task, null is passed on and the overload throws
			// ArgumentNullException.
			SetDUPLinkAlways((IApplicationObject)taskObject.FindObjectAbove<ICTApplication>(), pouName, linkAlwaysEnabled);
		}

		/// <summary>
		/// Sets whether the specified POU is enabled to always link in a Drive User Program.
		/// </summary>
		/// <param name="applicationObject">Application object</param>
		/// <param name="pouName">String containing the name of a POU</param>
		/// <param name="linkAlwaysEnabled"><c>true</c> if the "link & always" option is to be enabled <c>false</c> otherwise.</param>
		public static void SetDUPLinkAlways(IApplicationObject applicationObject, string pouName, bool linkAlwaysEnabled)
		{
			if (applicationObject == null)
				throw new ArgumentNullException("applicationObject");

			if (string.IsNullOrEmpty(pouName))
				return;

			var ctApp = applicationObject as ICTApplication;

			if(ctApp == null)
				return;

			// Link always is only changed for drive user program applications; other application
			// types are left as they are, without any error.
			if (ctApp.ApplicationType != CTProgramImageType.DriveUserProgram)
				return;

			IPOUObject pouObject = applicationObject.ApplicationGuid.FindAllObjectsBelow<IPOUObject>().FirstOrDefault(o => o.MetaObject.Name == pouName);

			if (pouObject == null)
				return;

			SetDUPLinkAlways(pouObject.MetaObject.ProjectHandle, pouObject.MetaObject.ObjectGuid, linkAlwaysEnabled);
		}

		/// <summary>
		/// Sets whether a POU within the spedcified project object is enabled to always link in a Drive User Program.
		/// </summary>
		/// <param name="projectHandle">'ProjectHandle' in POU's metaobject</param>
		/// <param name="pouObjectGuid">'ObjectGuid' in POU's metaobject</param>
		/// <param name="linkAlwaysEnabled"><c>true</c> if the "link & always" option is to be enabled <c>false</c> otherwise.</param>
		public static void SetDUPLinkAlways(int projectHandle, Guid pouObjectGuid, bool linkAlwaysEnabled)
		{
			IMetaObject pouMetaObject = ObjectMgr.GetObjectToModify(projectHandle, pouObjectGuid);

			if (pouMetaObject == null)
				throw new InvalidOperationException("Failed to obtain writable POU object");

			IPOUObject pouObject = pouMetaObject.Object as IPOUObject;

			if (pouObject == null)
				throw new InvalidOperationException("Failed to get POU object");

			// The object is written back in finally, so the modify lock taken by GetObjectToModify
			// is released even when adding the property throws.
			try
			{
				// According to the API documentation the object should not be casted onto the appropriate interface (whether or not that is a bug is not known).
				// The result is that we need to perform the cast here.
				var extraBuildInfoPropertiy = pouObject.MetaObject.GetProperty(ObjectGuids.Elrevia.BuildProperty) as IBuildProperty2;

				if (extraBuildInfoPropertiy == null)
				{
					// Missing extra build info object means we need to create it
					extraBuildInfoPropertiy = ComponentManager.Singleton.CreateInstance<IBuildProperty2>(ObjectGuids.Elrevia.BuildProperty);

					if (extraBuildInfoPropertiy == null)
						throw new InvalidOperationException("Failed to add build property to POU");

					// The property is added before LinkAlways is set, and both changes are saved
					// by the single SetObject call below.
					pouObject.MetaObject.AddProperty(extraBuildInfoPropertiy);
				}

				extraBuildInfoPropertiy.LinkAlways = linkAlwaysEnabled;
			}
			finally
			{
				ObjectMgr.SetObject(pouMetaObject, true, null);
			}
		}


		/// <summary>
		/// Get device type friendly name from TypeId and DeviceId.
		/// </summary>
		/// <param name="deviceIdentification">The device identification.</param>
		/// <returns></returns>
		public static string GetDeviceTypeName(IDeviceIdentification deviceIdentification)
		{
			if (deviceIdentification == null)
				return null;

			return GetDeviceTypeName(deviceIdentification.Id, deviceIdentification.Type);
		}

		/// <summary>
		/// Get device type friendly name from TypeId and DeviceId.
		/// </summary>
		/// <param name="targetDescription">The target description.</param>
		/// <returns></returns>
		public static string GetDeviceTypeName(ITargetDescription targetDescription)
		{
			if (targetDescription == null)
				return null;

			// The 32-bit target id is split into two 16-bit halves printed as four hex digits
			// each, so ident id 0x10600315 becomes "1060 0315", the same form as
			// IDeviceIdentification.Id.
			return GetDeviceTypeName(string.Format("{0:X4} {1:X4}", (ushort)(targetDescription.Ident.Id >> 16), (ushort)(targetDescription.Ident.Id)), targetDescription.Ident.Type);
		}

		/// <summary>
		/// Get device type friendly name from TypeId and DeviceId.
		/// </summary>
		/// <param name="deviceId">The string device id from IDeviceIdentification.Id </param>
		/// <param name="typeId">The int type id from IDeviceIdentification.Type</param>
		/// <returns></returns>
		public static string GetDeviceTypeName(string deviceId, long typeId)
		{
			foreach (var device in AllDevicesLatestOnly)
			{
				if (device.DeviceIdentification.Id == deviceId && device.DeviceIdentification.Type == typeId)
					return device.DeviceInfo.Name;
			}

			return null;
		}

		public static bool IsCTDevelopmentDevice(IDeviceIdentification deviceIdent)
		{
			CTProgramImageType progType;
			IDeviceDescription ddf;
			CTDeviceIdentification identification;
			if ((identification = GetCTDeviceIdentification(deviceIdent, out progType, out ddf, true)) != null)
				return identification.IsCTDevelopmentDevice;

			return false;
		}

		public static bool IsCTVendor(IDeviceDescription devicedescription)
		{
			return CTVendors.Contains(devicedescription.DeviceInfo.Vendor);
		}

		/// <summary>
		/// Builds the CT device list, keeping the latest version of each device
		/// </summary>
		/// <param name="excludeProgramType">When <c>true</c> every device is keyed with the drive user program image type</param>
		/// <returns></returns>
		private static IDictionary<DeviceIdAndType, IDeviceDescription> PopulateCtDevices(bool excludeProgramType)
		{
			var devices = new Dictionary<DeviceIdAndType, IDeviceDescription>();

			foreach (IDeviceDescription device in ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetAllDevices())
			{
				// Devices are skipped when no interpreter is available, when the interpreter does
				// not see them as CT devices, or when the id is "1060 0065". With no interpreter
				// the result is empty.
				if (DeviceInterpreter == null || !DeviceInterpreter.DeviceIsCTDevice(device) || device.DeviceIdentification.Id == "1060 0065")
					continue;

				// With excludeProgramType set, every device is keyed as DriveUserProgram, so
				// descriptions that differ only in image type collapse onto one key and lookups
				// never need to know the real image type.
				CTProgramImageType imageType = excludeProgramType ? CTProgramImageType.DriveUserProgram : DeviceInterpreter.GetCTProgramImageType(device.DeviceIdentification);
				var key = new DeviceIdAndType(device.DeviceIdentification.Id, device.DeviceIdentification.Type, imageType);

				// Duplicate keys keep the highest version. An existing entry that is equal or
				// newer wins, and if either version string fails to parse, the first description
				// seen is kept.
				if (devices.ContainsKey(key))
				{
					try
					{
						var newVersion = new Version(device.DeviceIdentification.Version);
						if (new Version(devices[key].DeviceIdentification.Version) >= newVersion)
							continue;
					}
					catch
					{
						continue;
					}
				}

				devices[key] = device;
			}

			return devices;
		}

		public static uint GetDdfIdForOption(int optionId, IDeviceVersion fwVersion)
		{
			var deviceDict = new Dictionary<DeviceIdAndType, IDeviceDescription>();

			if (!IsCommsOptionId(optionId))
			{
				foreach (var deviceIdAndType in FenveZaProgrammableModules)
				{
					CTDeviceIdentification xmlIdentification;

					xmlIdentification = DeviceInterpreter.GetCTDeviceIdentifcationInfo(deviceIdAndType.Value.DeviceInfo);

					if (xmlIdentification != null && xmlIdentification.IsOption)
					{
						// The target id is formatted as lower-case hex and compared with the
						// decimal text of optionId, so option 433 matches a target id of 0x433;
						// the fallback below parses the decimal text as hex in the same way.
						if (DeviceId.Parse(deviceIdAndType.Key.DeviceId).TargetId.ToString("x") == optionId.ToString())
						{
							if (xmlIdentification.MinFirmwareVersion != null)
							{
								// Only the major part of the firmware version has to equal the
								// module's minimum firmware version; minor and build numbers are
								// ignored.
								if (fwVersion.Version.Major == xmlIdentification.MinFirmwareVersion.Major)
									deviceDict.Add(deviceIdAndType.Key, deviceIdAndType.Value);
							}
							else
							{
								deviceDict.Add(deviceIdAndType.Key, deviceIdAndType.Value);
							}
						}
					}
				}
			}

			var first = deviceDict.FirstOrDefault();
			if (first.Key != null)
			{
				return DeviceId.Parse(first.Key.DeviceId).TargetId;
			}

			// When no module matched, the decimal digits of optionId are read as hex, giving 433
			// -> 0x433 (1075), so the result keeps the same numbering as the lookup above.
			return Convert.ToUInt32(optionId.ToString(), 16);
		}

		public static string GetDeviceName(uint type, DeviceId id)
		{
			foreach (var current in FenveZaDevices)
			{
				if (string.CompareOrdinal(current.Value.DeviceIdentification.Id, id.ToString()) == 0 && current.Key.DeviceType == type)
					return current.Value.DeviceInfo.Name;
			}

			return string.Empty;
		}

		//note that this is hardcoded on the fw side too in conFieldbus.c.
		public static bool IsCommsOptionId(int id)
		{
			// Options 430 and 433 are comms options. For these no module lookup is done, and the
			// option id is converted straight to a hex device number.
			if (id == 430 || id == 433)
			{
				return true;
			}

			return false;
		}

		public static string LookupModuleName(int id)
		{
			string name = "Unknown";
			switch (id)
			{
				case 105:
					name = "SI-Encoder";
					break;
				case 106:
					name = "SI- Universal Encoder";
					break;
				case 209:
					name = "SI-I/O";
					break;
				case 310:
					name = "MCi 210";
					break;
				case 311:
					name = "MCi 200";
					break;
				case 430:
					name = "SI-Factory Fitted Ethernet";
					break;
				case 431:
					name = "SI-EtherCAT";
					break;
				case 432:
					name = "SI-PROFINET";
					break;
				case 433:
					name = "SI-Ethernet";
					break;
				case 434:
					name = "SI-PROFINET V2";
					break;
				case 443:
					name = "SI-PROFIBUS";
					break;
				case 447:
					name = "SI-DeviceNet";
					break;
				case 448:
					name = "SI-CANopen";
					break;
				case 502:
					name = "SI-Network Systems Safety";
					break;
			}
			return name;
		}

		public static bool SupportsAutoCacheAllocation(IDeviceObject device)
		{
			bool autoAllocation = false;

			if (device != null) 
			{
				CTDeviceExtendedFeatures extFeatures = DeviceInterpreter.GetCTDeviceExtendedFeatures(device.DeviceInfo);
				if (extFeatures.HasExtendedFeatures && extFeatures.SupportsAutoCacheAllocation)
				{
					if (extFeatures.SupportsManualCacheAllocation)
						autoAllocation = device.FindObjectBelow<IPerformanceCacheManager>() == null;
					else
						autoAllocation = true;
				}
				else
				{
					autoAllocation = false;
				}
			}

			return autoAllocation;
		}

		public static bool SupportsAutoCacheAllocation(Guid deviceId)
		{
			// The device is read from the primary project only. An unknown guid gives null, and
			// the method then returns false.
			return SupportsAutoCacheAllocation(ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle, deviceId)?.Object as IDeviceObject);
		}
	}
}
