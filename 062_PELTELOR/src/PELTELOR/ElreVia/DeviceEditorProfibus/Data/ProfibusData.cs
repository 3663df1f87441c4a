/*
 * Reads Profibus DP configuration out of the device tree and writes selected settings back.
 * Loading runs from a master's DP master connectors to each child slave device (LoadSlaves, then
 * LoadSlaveConfig), and from a slave's module-master connectors to each module (LoadModules, then
 * LoadModuleConfig). Slave and module connectors count only when an adapter holds a non-empty
 * module GUID in its first slot. Values are read through ParameterSetAdapter and the Util
 * parameter wrappers. The write methods that take a project handle call GetObjectToModify, change
 * connector parameters, and then call SetObject in a finally block with a flag that is true only
 * when every step succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceEditorProfibus.Util;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Data
{
	internal class ProfibusData
	{
		/// <summary>
		/// Adds one entry per child device under each DP master connector of the master. The list
		/// can contain null entries, because LoadSlaveConfig returns null for a child that has no
		/// used DP slave connector.
		/// </summary>
		public List<SlaveConfig> LoadSlaves(IDeviceObject master, bool loadModules)
		{
			List<SlaveConfig> slaves = new List<SlaveConfig>();
			foreach (IConnector item in APEnvironment.DeviceMgr.CreateInfo(master).FindConnectors(ModuleTypeIds.DpMaster, ConnectorRole.Parent))
			{
				foreach (IDeviceManagerInfo childDevice in APEnvironment.DeviceMgr.GetChildDevices(item))
				{
					SlaveConfig slaveConfig = LoadSlaveConfig(childDevice, loadModules);
					slaves.Add(slaveConfig);
				}
			}
			return slaves;
		}
		/// <summary>
		/// Uses the first DP slave connector that has a used slot and returns its config.
		/// Connectors with no used slot are skipped, and null is returned when none qualifies.
		/// </summary>
		internal SlaveConfig LoadSlaveConfig(IDeviceManagerInfo slaveInfo, bool loadModules)
		{
			IDeviceObject device = slaveInfo.Object as IDeviceObject;
			foreach (IConnector item in slaveInfo.FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
			{
				bool slotUsed = false;
				foreach (IAdapter adapter in item.Adapters)
				{
					// A slot is used when any adapter's first module entry is a real GUID. An
					// empty Modules array or Guid.Empty leaves the slot unused.
					if (adapter.Modules.Length >= 1 && adapter.Modules[0] != Guid.Empty)
					{
						slotUsed = true;
					}
				}
				if (!slotUsed)
				{
					continue;
				}
				SlaveConfig slaveConfig = new SlaveConfig();
				slaveConfig.guid = slaveInfo.ObjectGuid;
				slaveConfig.name = slaveInfo.Object.MetaObject.Name;
				// When the object is not a device object, enabled keeps whatever a new SlaveConfig
				// holds.
				if (device != null)
				{
					slaveConfig.enabled = !device.Disable;
				}
				// Communication parameters, slave parameter data and modules are loaded only when
				// the connector carries the slave parameter record. Otherwise the config holds
				// just guid, name and enabled.
				if (item.HostParameterSet.GetParameter(SlaveParams.SlavePrmData.Id) != null)
				{
					slaveConfig.comParameters.Load(item);
					slaveConfig.slavePrmData = SlavePrmData.Load(item);
					if (loadModules)
					{
						slaveConfig.modules = LoadModules(slaveInfo);
					}
				}
				return slaveConfig;
			}
			return null;
		}
		/// <summary>
		/// Builds the device-manager info for the slave object and passes it to the overload below.
		/// </summary>
		internal List<ModuleDevice> LoadModules(IDeviceObject slaveDevice)
		{
			return LoadModules(APEnvironment.DeviceMgr.CreateInfo(slaveDevice));
		}
		/// <summary>
		/// Walks the slave's module-master connectors, their child devices, and each child's used
		/// module-slave connectors. It adds one ModuleDevice per used connector, so a child with
		/// two used connectors yields two entries.
		/// </summary>
		internal List<ModuleDevice> LoadModules(IDeviceManagerInfo slaveInfo)
		{
			List<ModuleDevice> modules = new List<ModuleDevice>();
			foreach (IConnector item in slaveInfo.FindConnectors(ModuleTypeIds.DpModuleMaster, ConnectorRole.Parent))
			{
				foreach (IDeviceManagerInfo childDevice in APEnvironment.DeviceMgr.GetChildDevices(item))
				{
					foreach (IConnector moduleCon in childDevice.FindConnectors(ModuleTypeIds.DpModuleSlave, ConnectorRole.Child))
					{
						bool slotUsed = false;
						foreach (IAdapter adapter in moduleCon.Adapters)
						{
							if (adapter.Modules.Length >= 1 && adapter.Modules[0] != Guid.Empty)
							{
								slotUsed = true;
							}
						}
						if (!slotUsed)
						{
							continue;
						}
						ModuleDevice moduleDevice = new ModuleDevice();
						moduleDevice.name = childDevice.Object.MetaObject.Name;
						moduleDevice.guid = childDevice.Object.MetaObject.ObjectGuid;
						// moduleID is filled only when the child is a device object whose
						// identification is a module identification.
						if (childDevice.Object is IDeviceObject)
						{
							if (((IDeviceObject)childDevice.Object).DeviceIdentification is IModuleIdentification)
							{
								moduleDevice.moduleID = ((IModuleIdentification)((IDeviceObject)childDevice.Object).DeviceIdentification).ModuleId;
							}
						}
						// module is null when the connector lacks the module index parameter.
						moduleDevice.module = LoadModuleConfig(moduleCon);
						modules.Add(moduleDevice);
					}
				}
			}
			return modules;
		}
		/// <summary>
		/// Returns null unless the connector has a module index parameter. Otherwise it reads the
		/// I/O counts, the configuration bytes and the optional extended parameter bytes, then sums
		/// the I/O bit sizes.
		/// </summary>
		internal static ModuleConfig LoadModuleConfig(IConnector moduleCon)
		{
			IParameterSet2 parameterSet = moduleCon.HostParameterSet as IParameterSet2;
			if (moduleCon.HostParameterSet.GetParameter(ModuleParams.ModuleIndex.Id) != null)
			{
				ModuleConfig moduleConfig = new ModuleConfig();
				ParameterSetAdapter parameterSetAdapter = new ParameterSetAdapter(parameterSet);
				moduleConfig.inputCount = (int)parameterSetAdapter.ReadNumber<int>(ModuleParams.NumberOfInputs.Id);
				moduleConfig.outputCount = (int)parameterSetAdapter.ReadNumber<int>(ModuleParams.NumberOfOutputs.Id);
				moduleConfig.ioConfig = parameterSetAdapter.ReadArray<byte>(ModuleParams.ConfigData.Id);
				StructParameter structParameter = parameterSetAdapter.ReadStruct(ModuleParams.ExtPrmData.Id);
				// userParam and fParam stay unset when the extended record or its component is
				// absent.
				if (structParameter.Exists)
				{
					ArrayParameter<byte> userParameters = structParameter.ReadArray<byte>(UsrPrmDataComponents.userParameter.Name);
					if (userParameters.Exists)
					{
						moduleConfig.userParam = userParameters.ArrayElements;
					}
					ArrayParameter<byte> fParameters = structParameter.ReadArray<byte>(UsrPrmDataComponents.FParameter.Name);
					if (fParameters.Exists)
					{
						moduleConfig.fParam = fParameters.ArrayElements;
					}
				}
				long inputBitSize = 0L;
				// Input parameters sit at consecutive ids starting at Input.Id. With inputCount 3,
				// the sizes at Input.Id, Input.Id+1 and Input.Id+2 are summed, and a missing id
				// adds nothing.
				for (int i = 0; i < moduleConfig.inputCount; i++)
				{
					long inputId = ModuleParams.Input.Id + i;
					IParameter inputParameter = parameterSet.GetParameter(inputId);
					if (inputParameter != null)
					{
						inputBitSize += inputParameter.GetBitSize();
					}
				}
				long outputBitSize = 0L;
				for (int j = 0; j < moduleConfig.outputCount; j++)
				{
					long outputId = ModuleParams.Output.Id + j;
					IParameter outputParameter = parameterSet.GetParameter(outputId);
					if (outputParameter != null)
					{
						outputBitSize += outputParameter.GetBitSize();
					}
				}
				// Only the low 32 bits of each total are kept, so a sum of 0x1_0000_0010 bits
				// would be stored as 16.
				moduleConfig.inputSize = (uint)((ulong)inputBitSize & (ulong)uint.MaxValue);
				moduleConfig.outputSize = (uint)((ulong)outputBitSize & (ulong)uint.MaxValue);
				return moduleConfig;
			}
			return null;
		}
		/// <summary>
		/// Returns a new set filled by DPBusParameterSet.Load from the given connector.
		/// </summary>
		internal DPBusParameterSet LoadBusParameters(IConnector con)
		{
			DPBusParameterSet busParameters = new DPBusParameterSet();
			busParameters.Load(con);
			return busParameters;
		}
		/// <summary>
		/// Returns the first DP slave connector that has a used slot, by the same rule as
		/// LoadSlaveConfig, or null.
		/// </summary>
		private IConnector GetProfibusSlaveConnector(IMetaObject meta)
		{
			foreach (IConnector item in APEnvironment.DeviceMgr.CreateInfo(meta.Object).FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
			{
				foreach (IAdapter adapter in item.Adapters)
				{
					if (adapter.Modules.Length >= 1 && adapter.Modules[0] != Guid.Empty)
					{
						return item;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Opens the slave for modification and applies the watchdog time and the station address,
		/// each only when it is nonzero. It then marks the device initialized and hands the object
		/// back through SetObject.
		/// </summary>
		internal void InitSlave(int projectHandle, Guid guid, int stationAddress, uint defaultWatchdogTime)
		{
			IMetaObject metaObject = null;
			bool modified = false;
			// Any failure is swallowed; the object is still handed back, with modified false so the
			// change is not committed.
			try
			{
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
				IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(metaObject.Object);
				if (defaultWatchdogTime > 0)
				{
					// On each DP slave connector that has the slave parameter record, the whole
					// slave configuration model is loaded, one value is changed, and the model is
					// saved back.
					foreach (IConnector item in deviceInfo.FindConnectors(ModuleTypeIds.DpSlave))
					{
						if (item.HostParameterSet.GetParameter(SlaveParams.SlavePrmData.Id) != null)
						{
							SlaveConfigModel slaveConfigModel = new SlaveConfigModel();
							slaveConfigModel.LoadData(item);
							slaveConfigModel.WatchdogTime = defaultWatchdogTime;
							slaveConfigModel.SaveData(item);
						}
					}
				}
				if (stationAddress != 0)
				{
					// The address is stored as decimal text, so 5 becomes "5". It is written on
					// every connector that both contains the station address parameter and returns
					// it.
					foreach (IConnector connector in ((IDeviceObject)metaObject.Object).Connectors)
					{
						if (connector.HostParameterSet.Contains(SlaveParams.StationAddress.Id))
						{
							IParameter parameter = connector.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
							if (parameter != null)
							{
								parameter.Value = stationAddress.ToString();
							}
						}
					}
				}
				// Marking comes before setting modified, so a failure while marking leaves the
				// change uncommitted.
				DeviceInitStatus.MarkInitialized(metaObject);
				modified = true;
			}
			catch
			{
			}
			finally
			{
				// Every object obtained by GetObjectToModify is handed back here, whether
				// committed or not. If GetObjectToModify itself failed, nothing is handed back.
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, modified, null);
				}
			}
		}
		private byte GetUnusedNodeId(IDeviceObject slavedevice)
		{
			try
			{
				ProfibusHelper.GetMaster(slavedevice);
			}
			catch
			{
			}
			return 0;
		}
		/// <summary>
		/// Looks up the master's baudrate and its table of default slave watchdog times per
		/// baudrate. It returns the table entry for that baudrate, or 0 when the baudrate value is
		/// 0 or the table has no entry for it.
		/// </summary>
		internal uint GetDefaultWatchdogTime(IDeviceObject master)
		{
			Dictionary<BaudrateType, int> watchdogTimes = new Dictionary<BaudrateType, int>();
			BaudrateType baudrateType = BaudrateType.Invalid;
			foreach (IConnector item in APEnvironment.DeviceMgr.CreateInfo(master).FindConnectors(ModuleTypeIds.DpMaster))
			{
				IParameter parameter = item.HostParameterSet.GetParameter(MasterParams.MasterPrmSet.Id);
				if (parameter != null)
				{
					// The baudrate component is read as a number and mapped through BaudrateData
					// to BaudrateType.
					int numeric = (int)ParameterUtil.GetNumeric(parameter[MasterPrmComponents.baudrate.Name].Value);
					baudrateType = GsdDefaultsUtility.ConvertBaudrateData((BaudrateData)Enum.ToObject(typeof(BaudrateData), numeric));
				}
				IParameter watchdogTimesParameter = item.HostParameterSet.GetParameter(MasterParams.DefaultSlaveWatchdogTime.Id);
				if (watchdogTimesParameter != null)
				{
					watchdogTimes = GsdDefaultsUtility.GetBaudrateDefaults(watchdogTimesParameter);
					// The search stops at the first connector that has a watchdog table. The
					// baudrate used is the last one read up to that point, which comes from the
					// same connector when that connector also has the master parameter set.
					break;
				}
			}
			if (baudrateType != 0)
			{
				int value = 0;
				if (watchdogTimes.TryGetValue(baudrateType, out value))
				{
					return (uint)value;
				}
			}
			return 0;
		}
		/// <summary>
		/// Sets or clears bit 3 (mask 8) of the third user parameter byte on each used DP slave
		/// connector, then commits the object.
		/// </summary>
		internal void UpdateSlavePrmStruct(int projectHandle, Guid slaveGuid, bool prmStructure)
		{
			IMetaObject metaObject = null;
			bool modified = false;
			try
			{
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, slaveGuid);
				foreach (IConnector item in APEnvironment.DeviceMgr.CreateInfo(metaObject.Object).FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
				{
					if (ConfigManager.CheckChildConnectorUsed(item))
					{
						ParameterSetAdapter parameterSetAdapter = new ParameterSetAdapter(item.HostParameterSet as IParameterSet2);
						StructParameter structParameter = parameterSetAdapter.ReadStruct(SlaveParams.SlavePrmData.Id);
						if (structParameter.Exists)
						{
							StructParameter userPrmData = structParameter.ReadStruct(SlavePrmDataComponents.userPrmData.Name);
							if (userPrmData.Exists)
							{
								byte[] userParameters = userPrmData.ReadArray<byte>(UsrPrmDataComponents.userParameter.Name);
								// Arrays shorter than three bytes are left unchanged.
								if (userParameters.Length >= 3)
								{
									if (prmStructure)
									{
										// Setting turns 0x05 into 0x0D. Clearing turns 0x0D back
										// into 0x05, because 247 is 0xF7, the complement of 8 in a
										// byte.
										userParameters[2] |= 8;
									}
									else
									{
										userParameters[2] &= 247;
									}
									// The edited bytes are written back as an IEC array literal.
									userPrmData.Write(UsrPrmDataComponents.userParameter.Name, ParamUtil.CreateIECArray(userParameters));
								}
							}
						}
					}
				}
				// modified is set after the loop even when no connector was changed, so the object
				// is committed whenever no exception occurred.
				modified = true;
			}
			catch
			{
			}
			finally
			{
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, modified, null);
				}
			}
		}
		/// <summary>
		/// Opens the slave by the config's guid and writes station status and group into each used
		/// DP slave connector. The object is committed unless an exception occurred.
		/// </summary>
		internal void UpdateGroupAndStationStatus(int projectHandle, SlaveConfig slaveConfig)
		{
			IMetaObject metaObject = null;
			bool modified = false;
			try
			{
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, slaveConfig.guid);
				foreach (IConnector item in APEnvironment.DeviceMgr.CreateInfo(metaObject.Object).FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
				{
					if (ConfigManager.CheckChildConnectorUsed(item))
					{
						UpdateGroupAndStationStatus(item, slaveConfig);
					}
				}
				modified = true;
			}
			catch
			{
			}
			finally
			{
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, modified, null);
				}
			}
		}
		/// <summary>
		/// Copies stationStatus and group from the config's slave parameter data into the
		/// connector's slave parameter record as invariant-culture text. Nothing is written when
		/// the record is absent.
		/// </summary>
		internal void UpdateGroupAndStationStatus(IConnector slaveCon, SlaveConfig slaveConfig)
		{
			ParameterSetAdapter parameterSetAdapter = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
			StructParameter structParameter = parameterSetAdapter.ReadStruct(SlaveParams.SlavePrmData.Id);
			if (structParameter.Exists)
			{
				structParameter.Write(SlavePrmDataComponents.stationStatus.Name, (IConvertible)slaveConfig.slavePrmData.stationStatus);
				structParameter.Write(SlavePrmDataComponents.group.Name, (IConvertible)slaveConfig.slavePrmData.group);
			}
		}
	}
}
