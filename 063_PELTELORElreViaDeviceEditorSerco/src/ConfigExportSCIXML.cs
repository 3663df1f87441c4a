/*
 * Builds a Sercos III configuration document from a project's device tree, writes it as XML, and
 * can also report where one module parameter sits in the cyclic data. Export finds the master and
 * reads its ring settings. It then collects one Sercos3SlaveData per enabled slave by walking its
 * modules and laying out inputs and outputs bit by bit, and finally turns that data into slave
 * entries, connections and cross-communication links. The instance fields carry state between
 * these steps: master cycle time, topology mode, running process-image bit counters and the
 * gathered slaves. The steps must run in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3 {
	internal partial class ConfigExportSCIXML {

		/// <summary>
		/// Counts the slaves read by GetSlaveData so far. Each slave takes this count times two as
		/// its connection base before the count is incremented. ExportAllSlaves exports exactly
		/// this many entries of _arSlaveData.
		/// </summary>
		private int _iNumerOfSlaves;

		/// <summary>
		/// Running bit position in the master's input process image across all slaves. Export
		/// resets it; slave and module reading advances and aligns it; ExportAllSlaves turns it
		/// into a byte size at the end.
		/// </summary>
		private int _iInputBitCounter;

		/// <summary>
		/// Output-side twin of _iInputBitCounter, tracking the master's output process image the
		/// same way.
		/// </summary>
		private int _iOutputBitCounter;

		/// <summary>
		/// Master communication cycle time read by GetMasterSettings. Every producer cycle time is
		/// this value times a slave's cycle factor, and oversampling data is computed from it, so
		/// it must be loaded before slaves are read or exported.
		/// </summary>
		private long _lMasterCycleTime;

		/// <summary>
		/// Set from the master's cross-communication parameter only when the adaption layer
		/// supports it. ExportCCSettings adds nothing while it is false.
		/// </summary>
		private bool _bCCEnabled;

		/// <summary>
		/// Chosen by GetMasterSettings. When true, GetSlaveData derives each slave's topological
		/// address from its index instead of reading the parameter.
		/// </summary>
		private bool _bTopoloyByIndex;

		/// <summary>
		/// Cross-communication links loaded from the master connector. It is assigned only when
		/// _bCCEnabled is true, and ExportCCSettings reads it to build producer and consumer
		/// connections.
		/// </summary>
		private List<CrossCommunication> _liCrossComm;

		/// <summary>
		/// Holds one Sercos3SlaveData per enabled slave, in the order they were found.
		/// ExportAllSlaves, ExportCCSettings and GetParameterData all read from it.
		/// </summary>
		private ArrayList _arSlaveData = new ArrayList();

		/// <summary>
		/// Resolves the master from the current selection in the primary project. Returns null when
		/// no project is open, when zero or several nodes are selected, or when the node is not a
		/// qualifying device. A device qualifies by having the master type or a parent-role
		/// connector with the common Sercos III master interface. A selected slave is not followed
		/// up to its master here, unlike the overload taking a GUID.
		/// </summary>
		public static IDeviceObject GetMasterDevice() {
			_3S.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null) {
				return null;
			}
			ISVNode[] selectedNodes = project.SelectedSVNodes;
			if (selectedNodes == null || selectedNodes.Length == 0) {
				return null;
			}
			// An ambiguous selection is refused rather than picking one of the nodes.
			if (selectedNodes.Length > 1) {
				return null;
			}
			// The stub's object type is checked first, so only device objects are loaded for
			// reading.
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType)) {
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
				if (metaObject != null) {
					IDeviceObject device = (IDeviceObject)metaObject.Object;
					if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE) {
						return device;
					}
					foreach (IConnector connector in device.Connectors) {
						if (connector.ConnectorRole == ConnectorRole.Parent && connector.Interface == Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MASTER) {
							return device;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Walks from the given object up its parent chain until a device qualifies as a master. It
		/// uses the same two tests as the static overload, in the opposite order. The walk ends
		/// with null once the parent GUID becomes Guid.Empty, and also when the starting object is
		/// not a device.
		/// </summary>
		public IDeviceObject GetMasterDevice(Guid slaveGuid) {
			_3S.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null) {
				return null;
			}
			int nProjectHandle = project.Handle;
			Guid objectGuid = slaveGuid;
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType)) {
				do {
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
					if (metaObject != null) {
						IDeviceObject device = (IDeviceObject)metaObject.Object;
						foreach (IConnector connector in device.Connectors) {
							if (connector.ConnectorRole == ConnectorRole.Parent && connector.Interface == Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MASTER) {
								return device;
							}
						}
						if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE) {
							return device;
						}
						// Moving to the parent lets a module or slave GUID lead to the master that
						// owns it, for example module, then slave, then master.
						objectGuid = metaObject.ParentObjectGuid;
					}
				} while (objectGuid != Guid.Empty);
			}
			return null;
		}

		/// <summary>
		/// Version of the assembly whose code reads this property, written into the engineering
		/// tool entry of the exported file. It stays empty only when no calling assembly is found.
		/// </summary>
		public string ProductVersion {
			get {
				string stVersion = string.Empty;
				Assembly assembly = Assembly.GetCallingAssembly();
				if (assembly != null) {
					stVersion = assembly.GetName().Version.ToString();
				}
				return stVersion;
			}
		}

		/// <summary>
		/// Turns each cross-communication link into one SCI connection with one producer and one
		/// consumer per consumer setting, appended after the connections already in the master.
		/// Slaves are matched by topological address. If none matches, the producer keeps its
		/// defaults and a cycle factor of 1. Setup flags and the IDN list depend on whether the
		/// producer slave has a fixed SCP configuration, connects by length, or is a drive.
		/// </summary>
		private void ExportCCSettings(SCI.masterType master) {
			if (_bCCEnabled) {
				foreach (CrossCommunication crossComm in _liCrossComm) {
					bool bFixCfg = false;
					uint uiCycleFactor = 1u;
					SCI.connection connection = new SCI.connection();
					bool bByLength = false;
					bool bDrive = false;
					// If several slaves share the topological address, the last match sets
					// address, cycle factor and length mode. The fixed-configuration flag stays
					// true once any match sets it.
					foreach (Sercos3SlaveData slavedata in _arSlaveData) {
						if (slavedata.usTopologicalAddress == crossComm.Producer.usTopologicalAddress) {
							connection.producer.SERCOSaddress = slavedata.stSercosAddress;
							uiCycleFactor = slavedata.uiCycleFactor;
							foreach (uint uiScpType in slavedata.scptypes) {
								if ((uiScpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG) {
									bFixCfg = true;
								}
							}
							bByLength = slavedata.bConnectionByLength;
							bDrive = (slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE;
						}
					}
					// An explicit link cycle time wins. Otherwise the producer runs at the master
					// cycle times the slave factor, e.g. 500000 with factor 4 gives 2000000; the
					// product is computed in uint.
					if (crossComm.uiCycleTime != 0u) {
						connection.producer.producerCycleTime = crossComm.uiCycleTime;
					} else {
						connection.producer.producerCycleTime = (uint)_lMasterCycleTime * uiCycleFactor;
					}
					connection.producer.connectionInstance = 0;
					// Fixed-configuration producers get neither the base setup value nor an IDN
					// list. By-length connections carry no IDN list either, so only a variable
					// configuration by IDN lists the producer IDN.
					if (!bFixCfg) {
						connection.producer.setup = 32768u;
						if (!bByLength) {
							connection.producer.idnList.idnCollection.Add(crossComm.Producer.IDN.ToString());
						}
					}
					// The length and non-drive flags are ORed on top, so they also reach
					// fixed-configuration producers, whose setup otherwise keeps its default.
					if (bByLength) {
						connection.producer.setup |= 16u;
					}
					if (!bDrive) {
						connection.producer.setup |= 10u;
					}
					// Consumers reuse the producer's length and drive decisions but work out their
					// own address and fixed-configuration state from their own slave.
					foreach (CCSetting consumerSetting in crossComm.Consumer) {
						SCI.consumer consumer = new SCI.consumer();
						bFixCfg = false;
						foreach (Sercos3SlaveData slavedata in _arSlaveData) {
							if (slavedata.usTopologicalAddress == consumerSetting.usTopologicalAddress) {
								consumer.SERCOSaddress = slavedata.stSercosAddress;
								foreach (uint uiScpType in slavedata.scptypes) {
									if ((uiScpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG) {
										bFixCfg = true;
									}
								}
							}
						}
						consumer.allowedDataLosses = 5u;
						// Consumer instances are numbered from 1, in the order they are added to
						// this connection.
						consumer.connectionInstance = (byte)(connection.consumerCollection.Count + 1);
						if (!bFixCfg) {
							if (!bByLength) {
								consumer.idnList.idnCollection.Add(consumerSetting.IDN.ToString());
							}
							consumer.setup = 32768u;
						}
						if (bByLength) {
							consumer.setup |= 16u;
						}
						if (!bDrive) {
							consumer.setup |= 10u;
						}
						connection.consumerCollection.Add(consumer);
					}
					// Connection numbers continue from the master's current connection count, so
					// this must run after ExportAllSlaves. With 3 slaves that each produced AT and
					// MDT connections, the first link gets number 7.
					connection.connectionNumber = (uint)(master.connectionCollection.Count + 1);
					master.connectionCollection.Add(connection);
				}
			}
		}

		/// <summary>
		/// Writes the configuration file and returns false only when the file cannot be opened. The
		/// bit counters are reset, then the master is taken from masterGuid if that object exists,
		/// else from the current selection. Master settings come before slaves (cycle time,
		/// topology mode), slaves before export, and slave export before cross-communication
		/// numbering. Without a master nothing is serialized. Exceptions are reported as an export
		/// error, and true is still returned.
		/// </summary>
		public bool Export(string stFilePath, bool bCompressed, int nProjectHandle, Guid masterGuid) {
			_iInputBitCounter = 0;
			_iOutputBitCounter = 0;
			Stream stream = null;
			stream = AuthFile.Open(stFilePath, FileMode.Create);
			if (stream != null) {
				// The writer encodes text as ISO-8859-1 and declares that encoding in the XML
				// header.
				Encoding encoding = Encoding.GetEncoding("ISO8859-1");
				XmlTextWriter writer = new XmlTextWriter(stream, encoding);
				writer.Formatting = Formatting.Indented;
				try {
					XmlSerializer serializer = new XmlSerializer(typeof(SCI.SIIICfg));
					SCI.SIIICfg cfg = new SCI.SIIICfg();
					cfg.engTool.name = "ElreVia";
					cfg.engTool.version = ProductVersion;
					SCI.masterType master = new SCI.masterType();
					cfg.master = master;
					IDeviceObject masterDevice = null;
					if (masterGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, masterGuid)) {
						masterDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, masterGuid).Object as IDeviceObject;
					} else {
						masterDevice = GetMasterDevice();
					}
					if (masterDevice != null) {
						GetMasterSettings(masterDevice, master);
						GetAllSlaveSettings(masterDevice);
						ExportAllSlaves(master);
						ExportCCSettings(master);
						// A fresh version element is set just before serializing; its content
						// comes from the SCI type's defaults.
						cfg.SIIIcfg_Version = new SCI.SIIIcfg_VersionType();
						serializer.Serialize(writer, cfg);
					}
				} catch {
					APEnvironment.MessageService.Error(strings.ErrorExportingXML, "ErrorExportingXML");
				}
				// Reached on both the success and the error path, because the catch block absorbs
				// the exception.
				stream.Close();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds master and slave data for the master above ObjectGuid and returns where one
		/// parameter of that module sits in the cyclic data. The module must be in a slave's module
		/// list and the parameter ID must be present; the last match wins. When uiSubIndex is not
		/// uint.MaxValue, it selects a subelement by position. Each missing piece raises
		/// ArgumentException. Calling it also fills the instance's slave list and counters.
		/// </summary>
		public Sercos3ExportParameterData GetParameterData(Guid ObjectGuid, uint uiParameterID, uint uiSubIndex) {
			// This SCI master only serves as a sink for GetMasterSettings; it is neither returned
			// nor written.
			SCI.masterType master = new SCI.masterType();
			IDeviceObject masterDevice = this.GetMasterDevice(ObjectGuid);
			if (masterDevice == null) {
				throw new ArgumentException("Master for given ObjectGuid not found");
			}
			GetMasterSettings(masterDevice, master);
			GetAllSlaveSettings(masterDevice);
			Sercos3ModuleData moduledata = null;
			Sercos3ExportParameterData paramData;
			foreach (Sercos3SlaveData slavedata in _arSlaveData) {
				// The break leaves only the inner module loop; the outer loop keeps scanning the
				// remaining slaves.
				foreach (Sercos3ModuleData module in slavedata.moduleList) {
					if (module.ObjectGuid == ObjectGuid) {
						moduledata = module;
						break;
					}
				}
			}
			if (moduledata == null) {
				throw new ArgumentException("ObjectGuid not found");
			}
			paramData = null;
			foreach (Sercos3ExportParameterData item in moduledata.paramlist) {
				if (item.uiParameterId == uiParameterID) {
					paramData = item;
				}
			}
			if (paramData == null) {
				throw new ArgumentException("ParameterID not found");
			}
			// uint.MaxValue asks for the whole parameter. Any other value indexes the subelements
			// recorded by AddVariable, e.g. 2 returns the third one if at least three exist.
			if (uiSubIndex != uint.MaxValue) {
				if (paramData.subelements.Count > uiSubIndex) {
					return paramData.subelements[(int)uiSubIndex];
				}
				throw new ArgumentException("SubIndex not found");
			}
			return paramData;
		}

		/// <summary>
		/// Clamps a connection's data length first to 6..260 bytes. If the device description has a
		/// sub-device SCP whose messaging-protocol container list reaches index uiConnectionCount,
		/// it then clamps to that container's minimum and maximum plus 2 bytes. A length of 300
		/// becomes 260, and with a container maximum of 100 it then becomes 102. Only the first SCP
		/// type entry is examined.
		/// </summary>
		internal void CheckConnectionSize(SCI.connection connection, uint uiConnectionCount, Sercos3XMLFileHelper filehelper) {
			if (connection.actualDataLength > 260u) {
				connection.actualDataLength = 260u;
			}
			if (connection.actualDataLength < 6u) {
				connection.actualDataLength = 6u;
			}
			if (filehelper.SCPType != null && filehelper.SCPType.Length != 0) {
				SDDML.SCPType scpType = filehelper.SCPType[0];
				if (scpType != null && scpType is SDDML.SubDeviceTypeSCP) {
					SDDML.SubDeviceTypeSCP subDeviceScp = scpType as SDDML.SubDeviceTypeSCP;
					if (subDeviceScp.Classes != null && subDeviceScp.Classes.SercosMessagingProtocol != null && subDeviceScp.Classes.SercosMessagingProtocol.Container.Length > uiConnectionCount) {
						SDDML.SCP_SMP_StructureTypeContainer container = subDeviceScp.Classes.SercosMessagingProtocol.Container[(int)uiConnectionCount];
						if (connection.actualDataLength > container.MaxLengthOfContainer + 2u) {
							connection.actualDataLength = container.MaxLengthOfContainer + 2u;
						}
						if (connection.actualDataLength < container.MinLengthOfContainer + 2u) {
							connection.actualDataLength = container.MinLengthOfContainer + 2u;
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates one slave's cyclic connections and adds them to its connection list. An AT
		/// connection produced by the slave exists when ATList has entries; an MDT connection
		/// consumed by it exists when MDTList has entries. With bWithSafety, a file helper and IEC
		/// module IDs, it adds one safety output and one safety input connection shared by all
		/// those modules. Connection numbers are the slave base plus 1, 2, 3 and 5.
		/// </summary>
		internal void GenerateSlaveConnections(Sercos3SlaveData slavedata, bool bFixCfg, bool bWithSafety, Sercos3XMLFileHelper filehelper) {
			if (slavedata.ATList.Count > 0) {
				SCI.connection atConnection = new SCI.connection();
				if (bWithSafety) {
					// Lengths are whole 16-bit words counted in bytes: 20 bits give (20 + 15) / 16
					// = 2 words, so 4 bytes, or 6 bytes with the 2 safety bytes.
					atConnection.actualDataLength = (slavedata.uiATBitSize + 15u) / 16u * 2u + 2u;
				} else {
					atConnection.actualDataLength = (slavedata.uiATBitSize + 15u) / 16u * 2u;
				}
				atConnection.connectionNumber = slavedata.uiConnectionNumber + 1u;
				atConnection.producer.SERCOSaddress = slavedata.stSercosAddress;
				atConnection.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
				atConnection.producer.setup = 49152u;
				// IDN lists are emitted only for variable configurations; by-length and
				// fixed-configuration slaves are described by data length alone.
				if (!bFixCfg && !slavedata.bConnectionByLength) {
					atConnection.producer.idnList.idnCollection.AddRange(slavedata.ATList);
				}
				// The length-mode flag and the connection-check flags are added only for I/O
				// profile slaves; Sync adds no bits.
				if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO) {
					if (slavedata.bConnectionByLength | bFixCfg) {
						atConnection.producer.setup |= 16u;
					}
					switch (slavedata.ConnectionCheck) {
					case ConnectionCheck.Async:
						atConnection.producer.setup |= 2u;
						break;
					case ConnectionCheck.Async_WD:
						atConnection.producer.setup |= 1u;
						break;
					case ConnectionCheck.Sync:
						atConnection.producer.setup |= 0u;
						break;
					}
				}
				atConnection.producer.connectionInstance = 0;
				atConnection.producer.assignedConnectionCapability = 65535u;
				SCI.consumer atConsumer = new SCI.consumer();
				// The end of each connection that is not the slave gets the fixed address "65535";
				// the slave's own address sits on the opposite end.
				atConsumer.SERCOSaddress = "65535";
				atConsumer.allowedDataLosses = 5u;
				// Drive-profile slaves get a two-byte write to S-0-0015.0.0 whose first byte is 7,
				// attached to the connection as its telegram type. The MDT connection below gets
				// the same block.
				if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE) {
					atConnection.telegramType = new SCI.parameterType();
					atConnection.telegramType.idn = "S-0-0015.0.0";
					atConnection.telegramType.data = new byte[2];
					atConnection.telegramType.data[0] = 7;
					atConnection.telegramType.byteSize = (uint)atConnection.telegramType.data.Length;
					atConnection.telegramType.action = SCI.actionType.WR;
				}
				atConsumer.assignedConnectionCapability = 65535u;
				atConnection.consumerCollection.Add(atConsumer);
				slavedata.connections.Add(atConnection);
			}
			if (slavedata.MDTList.Count > 0) {
				SCI.connection mdtConnection = new SCI.connection();
				if (bWithSafety) {
					mdtConnection.actualDataLength = (slavedata.uiMDTBitSize + 15u) / 16u * 2u + 2u;
				} else {
					mdtConnection.actualDataLength = (slavedata.uiMDTBitSize + 15u) / 16u * 2u;
				}
				// The MDT sits one number after the AT, e.g. slave base 2 gives AT 3 and MDT 4.
				mdtConnection.connectionNumber = slavedata.uiConnectionNumber + 2u;
				mdtConnection.producer.SERCOSaddress = "65535";
				mdtConnection.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
				mdtConnection.producer.assignedConnectionCapability = 65535u;
				SCI.consumer mdtConsumer = new SCI.consumer();
				mdtConsumer.SERCOSaddress = slavedata.stSercosAddress;
				mdtConsumer.setup = 32768u;
				if (!bFixCfg && !slavedata.bConnectionByLength) {
					mdtConsumer.idnList.idnCollection.AddRange(slavedata.MDTList);
				}
				if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO) {
					if (slavedata.bConnectionByLength | bFixCfg) {
						mdtConsumer.setup |= 16u;
					}
					switch (slavedata.ConnectionCheck) {
					case ConnectionCheck.Async:
						mdtConsumer.setup |= 2u;
						break;
					case ConnectionCheck.Async_WD:
						mdtConsumer.setup |= 1u;
						break;
					case ConnectionCheck.Sync:
						mdtConsumer.setup |= 0u;
						break;
					}
				}
				mdtConsumer.connectionInstance = 1;
				mdtConsumer.allowedDataLosses = 5u;
				mdtConsumer.assignedConnectionCapability = 65535u;
				if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE) {
					mdtConnection.telegramType = new SCI.parameterType();
					mdtConnection.telegramType.idn = "S-0-0015.0.0";
					mdtConnection.telegramType.data = new byte[2];
					mdtConnection.telegramType.data[0] = 7;
					mdtConnection.telegramType.byteSize = (byte)mdtConnection.telegramType.data.Length;
					mdtConnection.telegramType.action = SCI.actionType.WR;
				}
				mdtConnection.consumerCollection.Add(mdtConsumer);
				slavedata.connections.Add(mdtConnection);
			}
			// Safety connections are built once and grown per IEC module. The same output and
			// input objects are reused, and only the first module adds them to the slave. Each
			// module adds its SMP group's channel width times count over 8 bytes, or 4 bytes
			// without a group, on top of a 2-byte base. Two modules, one with a 16-bit by
			// 2-channel group and one without, give 2 + 4 + 4 = 10 bytes before
			// CheckConnectionSize clamps the length.
			if (bWithSafety && filehelper != null && slavedata.liIecModIds.Count > 0) {
				EIDN containerEidn = new EIDN();
				containerEidn.Parse("S-0-1101.0.1");
				ushort usSessionId = 0;
				SCI.connection safetyOutConnection = new SCI.connection();
				SCI.connection safetyInConnection = new SCI.connection();
				SCI.consumer safetyOutConsumer = new SCI.consumer();
				SCI.consumer safetyInConsumer = new SCI.consumer();
				// Each pass sets the container EIDN's SI to 1. When an SMP group is registered for
				// the module ID, the EIDN's binary value is replaced by that group's output EIDN.
				for (uint uiModule = 0u; uiModule < slavedata.liIecModIds.Count; uiModule++) {
					containerEidn.uiSI = 1u;
					SafetyConnectionSMP safetyConnection = new SafetyConnectionSMP();
					slavedata.liSafetyConnection.Add(safetyConnection);
					safetyConnection.uiIecModId = slavedata.liIecModIds[(int)uiModule];
					FunctionGroupItem smpGroup;
					// smpGroup stays null when the module ID has no SMP group, which selects the
					// 4-byte default below.
					if (slavedata.dictSMPGroups.TryGetValue(safetyConnection.uiIecModId, out smpGroup)) {
						containerEidn.Bin = smpGroup.PDOut.EIDN.Bin;
					}
					safetyOutConnection.connectionNumber = slavedata.uiConnectionNumber + 3u;
					if (safetyOutConnection.actualDataLength == 0u) {
						safetyOutConnection.actualDataLength += 2u;
					}
					if (smpGroup != null) {
						safetyOutConnection.actualDataLength += (uint)(smpGroup.PDOut.uiChannelWidth * smpGroup.PDOut.uiChannelNbr) / 8u;
					} else {
						safetyOutConnection.actualDataLength += 4u;
					}
					safetyOutConnection.producer.SERCOSaddress = "65535";
					safetyOutConnection.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
					safetyOutConsumer.SERCOSaddress = slavedata.stSercosAddress;
					safetyOutConsumer.setup = 32770u;
					safetyOutConsumer.connectionInstance = 1;
					safetyOutConsumer.allowedDataLosses = 5u;
					if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE) {
						safetyOutConsumer.assignedConnectionCapability = 4u;
					} else {
						safetyOutConsumer.assignedConnectionCapability = 65535u;
					}
					// Cyclic and acyclic channels of one module use consecutive session IDs, e.g.
					// 0 and 1. The counter moves on by 2 per module only when the slave has no SMP
					// I/O group; otherwise every module shares 0 and 1.
					safetyConnection.CyclicOut.uiSessionId = usSessionId;
					safetyConnection.CyclicOut.uiContainerIDN = containerEidn.Bin;
					safetyConnection.AcyclicOut.uiSessionId = (ushort)(usSessionId + 1);
					safetyConnection.AcyclicOut.uiContainerIDN = containerEidn.Bin;
					// A container IDN is listed only once, even when several modules resolve to
					// the same one.
					if (!safetyOutConsumer.idnList.idnCollection.Contains(containerEidn.ToString())) {
						safetyOutConsumer.idnList.idnCollection.Add(containerEidn.ToString());
					}
					containerEidn.uiSI = 0u;
					if (uiModule == 0u) {
						safetyOutConnection.consumerCollection.Add(safetyOutConsumer);
						slavedata.connections.Add(safetyOutConnection);
					}
					// The input side takes the SMP group's input EIDN when a group exists for this
					// module.
					if (slavedata.dictSMPGroups.ContainsKey(safetyConnection.uiIecModId)) {
						containerEidn.Bin = smpGroup.PDIn.EIDN.Bin;
					}
					safetyInConnection.connectionNumber = slavedata.uiConnectionNumber + 5u;
					if (safetyInConnection.actualDataLength == 0u) {
						safetyInConnection.actualDataLength += 2u;
					}
					if (smpGroup != null) {
						safetyInConnection.actualDataLength += (uint)(smpGroup.PDIn.uiChannelWidth * smpGroup.PDIn.uiChannelNbr) / 8u;
					} else {
						safetyInConnection.actualDataLength += 4u;
					}
					safetyInConnection.producer.SERCOSaddress = slavedata.stSercosAddress;
					safetyInConnection.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
					safetyConnection.CyclicIn.uiSessionId = usSessionId;
					safetyConnection.CyclicIn.uiContainerIDN = containerEidn.Bin;
					safetyConnection.AcyclicIn.uiSessionId = (ushort)(usSessionId + 1);
					safetyConnection.AcyclicIn.uiContainerIDN = containerEidn.Bin;
					if (!safetyInConnection.producer.idnList.idnCollection.Contains(containerEidn.ToString())) {
						safetyInConnection.producer.idnList.idnCollection.Add(containerEidn.ToString());
					}
					containerEidn.uiSI++;
					safetyInConnection.producer.setup = 49154u;
					safetyInConsumer.SERCOSaddress = "65535";
					safetyInConsumer.allowedDataLosses = 5u;
					if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE) {
						safetyInConnection.producer.assignedConnectionCapability = 5u;
					} else {
						safetyInConnection.producer.assignedConnectionCapability = 65535u;
					}
					if (uiModule == 0u) {
						slavedata.connections.Add(safetyInConnection);
						safetyInConnection.consumerCollection.Add(safetyInConsumer);
					}
					if (!slavedata.bSmpIO) {
						usSessionId += 2;
					}
				}
				// The output connection is checked against container index 0 and the input
				// connection against index 1 of the device description.
				CheckConnectionSize(safetyOutConnection, 0u, filehelper);
				CheckConnectionSize(safetyInConnection, 1u, filehelper);
			}
		}

		/// <summary>
		/// Turns each gathered slave into an SCI slave entry: mandatory CP2 parameters, SCP
		/// classifications, startup parameters and electronic label. Its process variables go into
		/// the master's mapping and its AT and MDT connections into the master. The loop runs over
		/// _iNumerOfSlaves entries of _arSlaveData. At the end the process-image sizes are the bit
		/// counters rounded up to whole bytes.
		/// </summary>
		private void ExportAllSlaves(SCI.masterType master) {
			for (int iSlave = 0; iSlave < _iNumerOfSlaves; iSlave++) {
				Sercos3SlaveData slavedata = _arSlaveData[iSlave] as Sercos3SlaveData;
				SCI.slave slave = new SCI.slave();
				// A slave counts as fixed configuration if any of its SCP types has the FIXCFG
				// profile in its masked bits.
				bool bFixCfg = false;
				foreach (uint uiScpType in slavedata.scptypes) {
					if ((uiScpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG) {
						bFixCfg = true;
					}
				}
				slave.optional = slavedata.bOptional;
				slave.SERCOSaddress = slavedata.stSercosAddress;
				slave.cp2.mandatoryParameters.allowedMstLosses = 3u;
				if (slavedata.functionGroups.Count > 0) {
					slave.cp2.mandatoryParameters.functionGroups.idnCollection.AddRange(slavedata.functionGroups);
				}
				if (slavedata.moduleTypeCodes.Count > 0) {
					slave.cp2.mandatoryParameters.moduleTypeCodes.dataCollection.AddRange(slavedata.moduleTypeCodes);
				}
				foreach (uint uiScpType in slavedata.scptypes) {
					SCI.SCPclassification classification = new SCI.SCPclassification();
					// Each SCP type word splits into a profile ID (the masked bits shifted down by
					// 8) and a version (all remaining bits).
					classification.ProfileID = (byte)((uiScpType & Sercos3Constants.SCP_MASK) >> 8);
					classification.version = uiScpType & ~Sercos3Constants.SCP_MASK;
					slave.cp2.mandatoryParameters.SCPclassificationCollection.Add(classification);
				}
				// Without any SCP type, the slave is classified as the variable-configuration
				// profile, version 1.
				if (slavedata.scptypes.Count == 0) {
					SCI.SCPclassification classification = new SCI.SCPclassification();
					classification.ProfileID = (byte)((Sercos3Constants.SCP_VARCFG & Sercos3Constants.SCP_MASK) >> 8);
					classification.version = 1u;
					slave.cp2.mandatoryParameters.SCPclassificationCollection.Add(classification);
				}
				// When function groups are replaced, three things go into CP2 ahead of the startup
				// parameters. First a write of IDN 1500 element 11 holding the replacing EIDN
				// list, then an EXEC on element 12, then one 4-byte write per replace-parameter
				// entry.
				if (slavedata.liRegplacedFgEidn.Count > 0) {
					SCI.parameterType parameter = new SCI.parameterType();
					EIDN eidn = new EIDN();
					eidn.uiIDN = 1500u;
					eidn.uiSE = 11u;
					parameter.idn = eidn.ToString();
					parameter.action = SCI.actionType.WR;
					// The list has a 4-byte header of two 2-byte length fields, both set to the
					// payload size, followed by one 4-byte value per EIDN. With 3 EIDNs the buffer
					// is 16 bytes and each length field holds 12.
					byte[] data = new byte[slavedata.liRegplacedFgEidn.Count * 4 + 4];
					PrmDataUtil.SetValue(data, 0L, new DataType("", 2, false), (long)(slavedata.liRegplacedFgEidn.Count * 4));
					PrmDataUtil.SetValue(data, 2L, new DataType("", 2, false), (long)(slavedata.liRegplacedFgEidn.Count * 4));
					for (int i = 0; i < slavedata.liRegplacedFgEidn.Count; i++) {
						PrmDataUtil.SetValue(data, (long)(i * 4 + 4), new DataType("", 4, false), (long)slavedata.liRegplacedFgEidn[i]);
					}
					parameter.byteSize = (uint)data.Length;
					parameter.data = data;
					slave.cp2.parameterCollection.Add(parameter);
					parameter = new SCI.parameterType();
					eidn = new EIDN();
					eidn.uiIDN = 1500u;
					eidn.uiSE = 12u;
					parameter.idn = eidn.ToString();
					parameter.action = SCI.actionType.EXEC;
					slave.cp2.parameterCollection.Add(parameter);
					foreach (ReplaceFgParam replaceParam in slavedata.liReplaceFgParam) {
						parameter = new SCI.parameterType();
						eidn = new EIDN();
						eidn.Bin = replaceParam.uiEidn;
						parameter.idn = eidn.ToString();
						parameter.action = SCI.actionType.WR;
						data = new byte[4];
						PrmDataUtil.SetValue(data, 0L, new DataType("", 4, false), (long)replaceParam.uiParam);
						parameter.byteSize = (uint)data.Length;
						parameter.data = data;
						slave.cp2.parameterCollection.Add(parameter);
					}
				}
				// Jump targets in the slave's CP2 startup parameters count from the start of their
				// own list. Shifting each positive target by the number of CP2 parameters already
				// placed, such as the replace entries above, keeps it pointing at the same entry
				// once appended.
				foreach (SCI.parameterType parameter in slavedata.cp2params) {
					if (parameter.gotoIfError > 0) {
						parameter.gotoIfError += slave.cp2.parameterCollection.Count;
					}
				}
				if (slavedata.cp2params.Count > 0) {
					slave.cp2.parameterCollection.AddRange(slavedata.cp2params);
				}
				if (slavedata.cp3params.Count > 0) {
					slave.cp3.parameterCollection.AddRange(slavedata.cp3params);
				}
				if (slavedata.cp4params.Count > 0) {
					slave.cp4.parameterCollection.AddRange(slavedata.cp4params);
				}
				// Label fields are written only when GetSlaveData found the matching label-check
				// bit; single quotes are stripped from the device ID.
				if (slavedata.bVendorCheck) {
					slave.electronicLabel.vendorCode = slavedata.iVendorCode.ToString();
				}
				if (slavedata.bDeviceIdCheck) {
					slave.electronicLabel.deviceID = slavedata.stDeviceID.Replace("'", "");
				}
				if (slavedata.inputvariables.Count > 0) {
					master.processMapping.inputs.variableCollection.AddRange(slavedata.inputvariables);
				}
				if (slavedata.outputvariables.Count > 0) {
					master.processMapping.outputs.variableCollection.AddRange(slavedata.outputvariables);
				}
				// Connections are generated without safety, so only AT and MDT connections appear.
				// They reach the master in slave order, right after the slave's lists are
				// complete.
				GenerateSlaveConnections(slavedata, bFixCfg, false, null);
				master.connectionCollection.AddRange(slavedata.connections);
				master.slaveCollection.Add(slave);
			}
			// Byte sizes round up, e.g. 37 bits give (37 + 7) / 8 = 5 bytes.
			master.processMapping.inputs.byteSize = (_iInputBitCounter + 7) / 8;
			master.processMapping.outputs.byteSize = (_iOutputBitCounter + 7) / 8;
		}

		/// <summary>
		/// Reads one slave device into a Sercos3SlaveData: IEC module IDs of mapped devices, SCP
		/// types, connector parameters, I/O control words, per-module layout, diagnosis bits and
		/// startup parameters. It advances the shared bit counters and the slave count, so calling
		/// order decides connection numbers and offsets. bWithChannels controls whether process and
		/// diagnosis variables are produced. Returns null for a null slave.
		/// </summary>
		internal Sercos3SlaveData GetSlaveData(IDeviceObject slave, bool bWithChannels) {
			if (slave != null) {
				IParameter param;
				Sercos3SlaveData slavedata = new Sercos3SlaveData();
				ILogicalDevice logicalDevice = slave as ILogicalDevice;
				// Only mapped devices contribute. The first value of parameter 0x70000018 on any
				// of their connectors is added to the slave's IEC module ID list.
				if (logicalDevice.MappedDevices != null) {
					foreach (IMappedDevice mappedDevice in logicalDevice.MappedDevices) {
						if (mappedDevice.IsMapped) {
							IMetaObject mappedObject = APEnvironment.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, mappedDevice.GetMappedDevice);
							if (mappedObject.Object is IDeviceObject) {
								foreach (IConnector mappedConnector in (mappedObject.Object as IDeviceObject).Connectors) {
									if (mappedConnector.HostParameterSet.Contains(0x70000018L)) {
										IParameter modIdParam = mappedConnector.HostParameterSet.GetParameter(0x70000018L);
										if (!string.IsNullOrEmpty(modIdParam.Value)) {
											uint[] values = Sercos3ConfigHelper.GetArrayValues(modIdParam.Value);
											if (values.Length != 0) {
												slavedata.liIecModIds.Add(values[0]);
											}
										}
									}
								}
							}
						}
					}
				}
				// The SCP type list is an array literal. Brackets are removed and each
				// comma-separated item is converted as an IEC integer literal, so a two-item list
				// yields two entries.
				foreach (IConnector connector in slave.Connectors) {
					if (connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SCPTYPELIST)) {
						param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SCPTYPELIST);
						if (!string.IsNullOrEmpty(param.Value)) {
							string stScpTypes = param.Value;
							uint uiScpType;
							_3S.ElreVia.Core.LanguageModel.IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
							stScpTypes = stScpTypes.Replace("[", "");
							stScpTypes = stScpTypes.Replace("]", "");
							_3S.ElreVia.Core.LanguageModel.TypeClass typeClass;
							object value;
							char[] separators = new char[] { ',' };
							foreach (string stItem in stScpTypes.Split(separators)) {
								converter.GetInteger(stItem, out value, out typeClass);
								uiScpType = (uint)(ulong)value;
								slavedata.scptypes.Add(uiScpType);
							}
						}
					}
				}
				// Without an SCP list parameter, the types come from the device description
				// through the file helper.
				if (slavedata.scptypes.Count == 0) {
					Sercos3XMLFileHelper filehelper = new Sercos3XMLFileHelper(slave);
					slavedata.scptypes = filehelper.ScpTypes;
				}
				// The connection base is twice the slave's position: the first slave gets 0 and
				// thus connections 1 and 2; the second gets 2 and connections 3 and 4.
				slavedata.uiConnectionNumber = (uint)(_iNumerOfSlaves * 2);
				_iNumerOfSlaves++;
				foreach (IConnector connector in slave.Connectors) {
					if (connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE) {
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEOPTIONAL)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL);
							if (!string.IsNullOrEmpty(param.Value)) {
								slavedata.bOptional = string.Compare(param.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS);
							if (!string.IsNullOrEmpty(param.Value)) {
								slavedata.stSercosAddress = param.Value;
							}
						}
						// In index mode the parameter is ignored. Otherwise the address is parsed
						// from the parameter and becomes 0 if parsing fails.
						if (_bTopoloyByIndex) {
							slavedata.usTopologicalAddress = Sercos3ConfigHelper.GetTopologyAddressByIndex(slave);
						} else if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
							if (!string.IsNullOrEmpty(param.Value)) {
								ushort.TryParse(param.Value, out slavedata.usTopologicalAddress);
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEVENDORCODE)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEVENDORCODE);
							if (!string.IsNullOrEmpty(param.Value)) {
								int.TryParse(param.Value, out slavedata.iVendorCode);
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICEID)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICEID);
							if (!string.IsNullOrEmpty(param.Value)) {
								slavedata.stDeviceID = param.Value;
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEFSPTYPE)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE);
							if (!string.IsNullOrEmpty(param.Value)) {
								// FSP values in IEC hex notation are parsed after the "16#"
								// prefix, e.g. "16#0102" gives 0x102; others are read as decimal.
								// A failed parse sets the field to 0.
								if (param.Value.StartsWith("16#")) {
									uint.TryParse(param.Value.Substring(3), NumberStyles.HexNumber, null, out slavedata.uiFSP);
								} else {
									uint.TryParse(param.Value, out slavedata.uiFSP);
								}
							}
						}
						// Bit 0 of the label-check value enables the vendor code check and bit 1
						// the device ID check; 3 enables both.
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVELABELCHECK)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK);
							if (!string.IsNullOrEmpty(param.Value)) {
								uint uiLabelCheck = 0u;
								uint.TryParse(param.Value, out uiLabelCheck);
								slavedata.bVendorCheck = (uiLabelCheck & 1u) != 0u;
								slavedata.bDeviceIdCheck = (uiLabelCheck & 2u) != 0u;
							}
						}
						// An explicit connection configuration is used unless the default flag is
						// set: value 0 means by length, any other value by IDN list. If the
						// default flag is set or no configuration parameter exists, I/O slaves
						// connect by length. That happens when the adaption supports the
						// configuration parameter or any SCP type is fixed configuration.
						bool bConfigDefault = false;
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT);
							if (!string.IsNullOrEmpty(param.Value)) {
								bool.TryParse(param.Value, out bConfigDefault);
							}
						}
						if (!bConfigDefault && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIG)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
							if (!string.IsNullOrEmpty(param.Value)) {
								int iConnectionConfig = 0;
								int.TryParse(param.Value, out iConnectionConfig);
								slavedata.bConnectionByLength = iConnectionConfig == 0;
							}
						} else if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO) {
							if (SercosIIIAdaption.SupportConfigurationParameter) {
								slavedata.bConnectionByLength = true;
							}
							foreach (uint uiScpType in slavedata.scptypes) {
								if ((uiScpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG) {
									slavedata.bConnectionByLength = true;
								}
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR);
							if (!string.IsNullOrEmpty(param.Value)) {
								uint.TryParse(param.Value, out slavedata.uiCycleFactor);
							}
						}
						// The byte is cast straight to the enum, which later picks the setup flags
						// in GenerateSlaveConnections.
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
							if (!string.IsNullOrEmpty(param.Value)) {
								byte byConnectionCheck;
								byte.TryParse(param.Value, out byConnectionCheck);
								slavedata.ConnectionCheck = (ConnectionCheck)byConnectionCheck;
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MODULEDIAGNOSIS)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS);
							if (!string.IsNullOrEmpty(param.Value)) {
								bool.TryParse(param.Value, out slavedata.bModuleDiagnosis);
							}
						}
					}
				}
				// I/O slaves reserve a 16-bit status word in the input image and a control word in
				// the output image before any module data. Each counter is first rounded up to a
				// byte, e.g. 13 becomes 16. AddIoControl also grows the slave's AT and MDT sizes
				// by 16, with the word placed at bit 0 of its connection.
				if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO) {
					if (_iInputBitCounter % 8 > 0) {
						_iInputBitCounter = (_iInputBitCounter + 7) / 8 * 8;
					}
					AddIoControl(false, slavedata, slavedata.inputvariables, 0u, slavedata.uiConnectionNumber + 1u, 0u, 0u);
					_iInputBitCounter += 16;
					if (_iOutputBitCounter % 8 > 0) {
						_iOutputBitCounter = (_iOutputBitCounter + 7) / 8 * 8;
					}
					AddIoControl(true, slavedata, slavedata.outputvariables, 0u, slavedata.uiConnectionNumber + 2u, 0u, 0u);
					_iOutputBitCounter += 16;
				}
				// Modules must be read before the diagnosis block. GetModuleSettings counts one
				// diagnosis bit per module and extends uiATBitSize, after which the diagnosis data
				// starts.
				GetAllModuleSettings(slave, slavedata, bWithChannels);
				foreach (IConnector connector in slave.Connectors) {
					if (connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE) {
						// Diagnosis variables start right after the module inputs in the AT. The
						// diagnosis bits are then added to the global input counter and to the AT
						// size, each rounded up to 16 bits, e.g. 40 + 3 = 43 becomes 48.
						if (slavedata.bModuleDiagnosis & bWithChannels) {
							uint uiStartBit = slavedata.uiATBitSize;
							foreach (IParameter diagParam in connector.HostParameterSet) {
								if (diagParam.ChannelType == ChannelType.Input) {
									bool bAlwaysMapping = false;
									if (connector is IConnector6) {
										bAlwaysMapping = (connector as IConnector6).AlwaysMapping;
									}
									if (diagParam is IParameter5) {
										bAlwaysMapping |= (diagParam as IParameter5).AlwaysMapping;
									}
									AddModuleDiagnosis(diagParam as IDataElement2, null, slavedata, slavedata.inputvariables, uiStartBit, slavedata.uiConnectionNumber + 1u, 0u, 0u, bAlwaysMapping);
									uiStartBit += (uint)diagParam.GetBitSize();
								}
							}
							_iInputBitCounter += (int)slavedata.uiNumberDiagnosisBits;
							if (_iInputBitCounter % 16 > 0) {
								_iInputBitCounter = (_iInputBitCounter + 15) / 16 * 16;
							}
							slavedata.uiATBitSize += slavedata.uiNumberDiagnosisBits;
							if (slavedata.uiATBitSize % 16u > 0u) {
								slavedata.uiATBitSize = (slavedata.uiATBitSize + 15u) / 16u * 16u;
							}
						}
						// Startup parameters are read after the modules, because
						// FillStartupParameters splices in the module parameters collected by
						// GetModuleSettings.
						StartupParameters(connector, slavedata);
					}
				}
				// Each slave ends on a 16-bit boundary in both images, so the next slave starts
				// word-aligned.
				if (_iInputBitCounter % 16 > 0) {
					_iInputBitCounter = (_iInputBitCounter + 15) / 16 * 16;
				}
				if (_iOutputBitCounter % 16 > 0) {
					_iOutputBitCounter = (_iOutputBitCounter + 15) / 16 * 16;
				}
				return slavedata;
			}
			return null;
		}

		private static bool IsExcludedFromBuild(IMetaObject metaObject) {
			return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		/// <summary>
		/// Gathers a slave only if it is not excluded, disabled or excluded from the build. Skipped
		/// slaves do not consume a connection number.
		/// </summary>
		private void GetSlaveSettings(IDeviceObject slave) {
			if (slave.Exclude || slave.Disable) {
				return;
			}
			if (IsExcludedFromBuild(slave.MetaObject)) {
				return;
			}
			Sercos3SlaveData slavedata = GetSlaveData(slave, true);
			if (slavedata != null) {
				_arSlaveData.Add(slavedata);
			}
		}

		/// <summary>
		/// Assigns final export positions. Items before the module parameters get 1, 2, 3 and so
		/// on; items after them continue past the module parameters. For A (before), B (after) and
		/// C (before) with 3 module parameters: A = 1, C = 2, B = 3 + 3 = 6.
		/// </summary>
		private void CalcExportLine(ArrayList arPhase, int iNbrModuleParams) {
			uint uiLine = 1u;
			foreach (IDNITEM item in arPhase) {
				if (!item.bAfterModuleParams) {
					item.uiExportLine = uiLine++;
				}
			}
			foreach (IDNITEM item in arPhase) {
				if (item.bAfterModuleParams) {
					item.uiExportLine = (uint)iNbrModuleParams + uiLine++;
				}
			}
		}

		private int GetItemOffset(IDNITEM item, ArrayList arPhase) {
			if (item.bJumpLineWhenError) {
				foreach (IDNITEM other in arPhase) {
					if (item.uiJumpLine == other.uiLine) {
						return (int)(other.uiExportLine - item.uiJumpLine);
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Builds one phase's parameter list in export order: phase items placed before module
		/// parameters, then the module parameters, then the remaining phase items. Export lines are
		/// computed first so jump offsets can be resolved. Each module parameter's positive jump
		/// target is shifted by the list length at the moment it is appended. With two leading
		/// items, the first module parameter shifts by 2, the second by 3.
		/// </summary>
		private void FillStartupParameters(ArrayList arPhase, ArrayList arParams, ArrayList arModuleParams) {
			CalcExportLine(arPhase, arModuleParams.Count);
			foreach (IDNITEM item in arPhase) {
				if (!item.bAfterModuleParams) {
					ConvertParameter(item, arParams, GetItemOffset(item, arPhase));
				}
			}
			foreach (SCI.parameterType parameter in arModuleParams) {
				if (parameter.gotoIfError > 0) {
					parameter.gotoIfError += arParams.Count;
				}
				arParams.Add(parameter);
			}
			foreach (IDNITEM item in arPhase) {
				if (item.bAfterModuleParams) {
					ConvertParameter(item, arParams, GetItemOffset(item, arPhase));
				}
			}
		}

		/// <summary>
		/// Reads the slave connector's startup parameters for phases 2 to 4. A phase that returns
		/// null is skipped, and that phase's list stays unchanged.
		/// </summary>
		private void StartupParameters(IConnector con, Sercos3SlaveData slavedata) {
			Sercos3ConfigHelper configHelper = new Sercos3ConfigHelper(con);
			ArrayList phase2 = configHelper.GetParametersPhase2();
			ArrayList phase3 = configHelper.GetParametersPhase3();
			ArrayList phase4 = configHelper.GetParametersPhase4();
			if (phase2 != null) {
				FillStartupParameters(phase2, slavedata.cp2params, slavedata.cp2ModuleParams);
			}
			if (phase3 != null) {
				FillStartupParameters(phase3, slavedata.cp3params, slavedata.cp3ModuleParams);
			}
			if (phase4 != null) {
				FillStartupParameters(phase4, slavedata.cp4params, slavedata.cp4ModuleParams);
			}
		}

		/// <summary>
		/// Reads one module: its ObjectGuid, IEC module ID, type code, startup parameters and
		/// function groups. It then lays out the module's input and output parameters bit by bit
		/// into the slave's AT and MDT, adding variables, IDN list entries and oversampling data.
		/// Offsets come from the shared counters, so modules must be read in telegram order.
		/// Excluded, disabled or build-excluded modules leave no trace, not even a diagnosis bit.
		/// </summary>
		private void GetModuleSettings(IDeviceObject module, Sercos3SlaveData slavedata, bool bWithChannels) {
			if (module.Exclude || module.Disable) {
				return;
			}
			if (IsExcludedFromBuild(module.MetaObject)) {
				return;
			}
			bool bFixCfg = false;
			foreach (uint uiScpType in slavedata.scptypes) {
				if ((uiScpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG) {
					bFixCfg = true;
				}
			}
			if (module != null) {
				IParameter param;
				Sercos3ModuleData moduledata = new Sercos3ModuleData();
				moduledata.ObjectGuid = module.MetaObject.ObjectGuid;
				// The module is listed before its variables are made, so moduleList.Count inside
				// AddVariable is this module's 1-based position.
				slavedata.moduleList.Add(moduledata);
				ILogicalDevice logicalDevice = module as ILogicalDevice;
				uint uiIecModId = 0u;
				if (logicalDevice.MappedDevices != null) {
					foreach (IMappedDevice mappedDevice in logicalDevice.MappedDevices) {
						if (mappedDevice.IsMapped) {
							IMetaObject mappedObject = APEnvironment.ObjectMgr.GetObjectToRead(module.MetaObject.ProjectHandle, mappedDevice.GetMappedDevice);
							if (mappedObject.Object is IDeviceObject) {
								foreach (IConnector mappedConnector in (mappedObject.Object as IDeviceObject).Connectors) {
									if (mappedConnector.HostParameterSet.Contains(0x70000018L)) {
										IParameter modIdParam = mappedConnector.HostParameterSet.GetParameter(0x70000018L);
										if (!string.IsNullOrEmpty(modIdParam.Value)) {
											uint[] values = Sercos3ConfigHelper.GetArrayValues(modIdParam.Value);
											if (values.Length != 0) {
												uiIecModId = values[0];
												slavedata.liIecModIds.Add(uiIecModId);
											}
										}
									}
								}
							}
						}
					}
				}
				// With module diagnosis on, one diagnosis bit is counted per module; GetSlaveData
				// uses the total after all modules are read.
				if (slavedata.bModuleDiagnosis) {
					slavedata.uiNumberDiagnosisBits++;
				}
				foreach (IConnector connector in module.Connectors) {
					if (connector.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE) {
						// Type codes are collected only for I/O slaves, and only when the value is
						// marked for download and is non-zero. They are written as 16 uppercase
						// hex digits, e.g. 255 gives "00000000000000FF".
						if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO && connector.HostParameterSet.Contains(Sercos3Constants.MODULTYPECODESOLL)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.MODULTYPECODESOLL);
							if (!string.IsNullOrEmpty(param.Value) && param.Download) {
								ulong ulTypeCode = 0ul;
								if (ulong.TryParse(param.Value, out ulTypeCode) && ulTypeCode != 0ul) {
									slavedata.moduleTypeCodes.Add(ulTypeCode.ToString("X").PadLeft(16, '0'));
								}
							}
						}
						Sercos3ConfigHelper configHelper = new Sercos3ConfigHelper(connector);
						ArrayList phase2 = configHelper.GetParametersPhase2();
						ArrayList phase3 = configHelper.GetParametersPhase3();
						ArrayList phase4 = configHelper.GetParametersPhase4();
						// Module startup parameters are converted with no jump offset;
						// FillStartupParameters later places them between the slave's own items.
						if (phase2 != null) {
							foreach (IDNITEM item in phase2) {
								ConvertParameter(item, slavedata.cp2ModuleParams, 0);
							}
						}
						if (phase3 != null) {
							foreach (IDNITEM item in phase3) {
								ConvertParameter(item, slavedata.cp3ModuleParams, 0);
							}
						}
						if (phase4 != null) {
							foreach (IDNITEM item in phase4) {
								ConvertParameter(item, slavedata.cp4ModuleParams, 0);
							}
						}
						// These three values serve as loop bounds below: number of output
						// parameters, number of input parameters and number of function groups.
						// Each stays 0 when missing or unparsable.
						int iOutputCount = 0;
						int iInputCount = 0;
						int iFunctionGroupCount = 0;
						if (connector.HostParameterSet.Contains(Sercos3Constants.OUTPUTSTARTADDRESS)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.OUTPUTSTARTADDRESS);
							if (!string.IsNullOrEmpty(param.Value)) {
								int.TryParse(param.Value, out iOutputCount);
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.INPUTSTARTADDRESS)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.INPUTSTARTADDRESS);
							if (!string.IsNullOrEmpty(param.Value)) {
								int.TryParse(param.Value, out iInputCount);
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.FUNCTIONGROUPSTARTID)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.FUNCTIONGROUPSTARTID);
							if (!string.IsNullOrEmpty(param.Value)) {
								int.TryParse(param.Value, out iFunctionGroupCount);
							}
						}
						Sercos3ConfigHelper fgHelper = new Sercos3ConfigHelper(connector);
						ArrayList functionGroups = fgHelper.GetFunctionGroups();
						// Each group's I/O monitoring starts disabled. It is switched on only when
						// phase 2 holds the group's configuration element (SE 2, compared without
						// SI) with the 4 bit set in its first byte. A group with IDN 1517 on a
						// module with a non-zero IEC ID becomes the module's SMP group and marks
						// the slave as SMP I/O. A second such group for the same ID makes
						// Dictionary.Add throw.
						foreach (FunctionGroupItem fg in functionGroups) {
							fg.IoMonitoring.bEnabled = false;
							if (fg.EIDN.uiIDN == Sercos3Constants.IDN1517 && uiIecModId > 0u) {
								slavedata.dictSMPGroups.Add(uiIecModId, fg);
								slavedata.bSmpIO = true;
							}
							EIDN configEidn = new EIDN();
							configEidn.Bin = fg.EIDN.Bin;
							configEidn.uiSE = 2u;
							for (int i = 0; phase2 != null && i < phase2.Count; i++) {
								IDNITEM item = phase2[i] as IDNITEM;
								if (item.EIDN.CompareWithoutSI(configEidn)) {
									byte[] value = SercosPropritaryParameterSet.ConvertStringToArray(item.stValue, item.ulSize);
									if (value != null && value.Length != 0 && (value[0] & 4) != 0) {
										fg.IoMonitoring.bEnabled = true;
									}
									break;
								}
							}
						}
						// I/O slaves list each group's input EIDN with its structure element
						// cleared. IDN 1500 is listed only once; any other EIDN is listed every
						// time it occurs.
						if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO) {
							int iGroupWidth, iGroupNumber;
							uint uiGroupEidn;
							for (int iGroup = 1; iGroup <= iFunctionGroupCount; iGroup++) {
								if (GetFunctionGroupIn(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && uiGroupEidn != 0u) {
									EIDN groupEidn = new EIDN();
									groupEidn.Bin = uiGroupEidn;
									groupEidn.uiSE = 0u;
									if (groupEidn.uiIDN != 1500u || !slavedata.functionGroups.Contains(groupEidn.ToString())) {
										slavedata.functionGroups.Add(groupEidn.ToString());
									}
								}
							}
						}
						// Replaced function-group EIDNs and their replacement parameters
						// accumulate on the slave. Pairs are built up to the shorter of the two
						// arrays.
						if (connector.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGEIDN)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGEIDN);
							if (!string.IsNullOrEmpty(param.Value)) {
								slavedata.liRegplacedFgEidn.AddRange(Sercos3ConfigHelper.GetArrayValues(param.Value));
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGPARAM) && connector.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGPARAMEIDN)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAMEIDN);
							uint[] eidns = Sercos3ConfigHelper.GetArrayValues(param.Value);
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAM);
							uint[] paramValues = Sercos3ConfigHelper.GetArrayValues(param.Value);
							for (int i = 0; i < eidns.Length && i < paramValues.Length; i++) {
								ReplaceFgParam replaceParam = new ReplaceFgParam();
								replaceParam.uiEidn = eidns[i];
								replaceParam.uiParam = paramValues[i];
								slavedata.liReplaceFgParam.Add(replaceParam);
							}
						}

						// Input layout. For each input parameter a state machine picks the next
						// block with bits to fill. State 0 moves to the next group and tries its
						// diagnosis inputs, state 1 its process inputs, 2 its monitoring inputs, 3
						// its monitoring outputs, and 4 wraps back to 0. A block sets
						// iRemainingBits to width times channels and parameters consume it; at 0
						// the counter is aligned. The search stops once the group number passes
						// the count.
						int iFunctionGroup = 0;
						int iBitCounter = _iInputBitCounter;
						int iRemainingBits = 0;
						uint uiChannel = 0u;
						int iWidth = 0;
						int iChannelNbr = 0;
						uint uiFuncIDN = 0u;
						bool bDiagOut = false;
						uint uiState = 0u;
						for (int iInput = 0; iInput < iInputCount; iInput++) {
							while (iRemainingBits == 0 && iFunctionGroup <= iFunctionGroupCount) {
								switch (uiState) {
								case 0u:
									uiState++;
									if (iFunctionGroup <= iFunctionGroupCount) {
										iFunctionGroup++;
										if (GetFunctionGroupDiagIn(functionGroups, iFunctionGroup, out iWidth, out iChannelNbr, out uiFuncIDN)) {
											iRemainingBits = iWidth * iChannelNbr;
										}
									}
									break;
								case 1u:
									uiState++;
									if (GetFunctionGroupIn(functionGroups, iFunctionGroup, out iWidth, out iChannelNbr, out uiFuncIDN)) {
										iRemainingBits = iWidth * iChannelNbr;
									}
									break;
								case 2u:
									uiState++;
									if (GetFunctionGroupIoMonitoringIn(functionGroups, iFunctionGroup, out iWidth, out iChannelNbr, out uiFuncIDN)) {
										iRemainingBits = iWidth * iChannelNbr;
									}
									break;
								case 3u:
									uiState++;
									if (GetFunctionGroupIoMonitoringOut(functionGroups, iFunctionGroup, out iWidth, out iChannelNbr, out uiFuncIDN)) {
										iRemainingBits = iWidth * iChannelNbr;
									}
									break;
								case 4u:
									uiState = 0u;
									break;
								}
							}
							if (iRemainingBits > 0) {
								long lParameterId = Sercos3Constants.INPUTSTARTADDRESS + iInput + 1;
								if (connector.HostParameterSet.Contains(lParameterId)) {
									param = connector.HostParameterSet.GetParameter(lParameterId);
									int iBitSize = (int)param.GetBitSize();
									bool bAlwaysMapping = false;
									if (connector is IConnector6) {
										bAlwaysMapping = (connector as IConnector6).AlwaysMapping;
									}
									if (param is IParameter5) {
										bAlwaysMapping |= (param as IParameter5).AlwaysMapping;
									}
									// The start bit is relative to the slave's AT: its size so far
									// plus the bits this module has already placed. An AT of 16
									// bits with 5 module bits placed gives 21.
									long lStartBit = slavedata.uiATBitSize + iBitCounter - _iInputBitCounter;
									if (bWithChannels) {
										AddVariable(param as IDataElement2, null, slavedata.inputvariables, slavedata, moduledata, uiFuncIDN, (uint)lStartBit, slavedata.uiConnectionNumber + 1u, uiChannel, bAlwaysMapping, true, iWidth, iChannelNbr);
									}
									iBitCounter += iBitSize;
									iRemainingBits -= iBitSize;
									// The channel is the number of whole channels already filled:
									// 8 one-bit channels after 3 bits gives (8 − 5) / 1 = 3.
									uiChannel = (uint)((iWidth * iChannelNbr - iRemainingBits) / iWidth);
								}
							}
							// Block-end alignment. For IDNs 1500 to 1516 (low 16 bits), the
							// counter rounds to a byte when the IDN is 1500 or the slave is fixed
							// or by-length, else to 16 bits. Other IDNs use bits 16 to 18 of the
							// group's input attribute: 0 gives 8, 1 gives 16, 2 gives 32, 3 gives
							// 64 bits; 13 bits with value 2 becomes 32. Other attribute values
							// leave it unaligned.
							if (iRemainingBits <= 0) {
								iRemainingBits = 0;
								if ((uiFuncIDN & 65535u) >= 1500u && (uiFuncIDN & 65535u) <= 1516u) {
									if ((uiFuncIDN & 65535u) == 1500u | bFixCfg || slavedata.bConnectionByLength) {
										if (iBitCounter % 8 > 0) {
											iBitCounter = (iBitCounter + 7) / 8 * 8;
										}
									} else if (iBitCounter % 16 > 0) {
										iBitCounter = (iBitCounter + 15) / 16 * 16;
									}
								} else {
									uint uiAttribute;
									if (GetFunctionGroupInAttribute(functionGroups, iFunctionGroup, out uiAttribute)) {
										uiAttribute = uiAttribute >> 16 & 7u;
										switch (uiAttribute) {
										case 0u:
											iBitCounter = (iBitCounter + 7) / 8 * 8;
											break;
										case 1u:
											iBitCounter = (iBitCounter + 15) / 16 * 16;
											break;
										case 2u:
											iBitCounter = (iBitCounter + 31) / 32 * 32;
											break;
										case 3u:
											iBitCounter = (iBitCounter + 63) / 64 * 64;
											break;
										}
									}
								}
							}
						}
						// The module's input span, padding included, is added to the slave's AT
						// size and becomes the new global input position.
						slavedata.uiATBitSize += (uint)(iBitCounter - _iInputBitCounter);
						_iInputBitCounter = iBitCounter;

						// Output layout follows the same alignment rules with a simpler walk. Each
						// group offers its diagnosis outputs first, if any, then its process
						// outputs, toggled by bDiagOut. The walk stops once the group number
						// exceeds the count.
						iFunctionGroup = 0;
						iBitCounter = _iOutputBitCounter;
						iRemainingBits = 0;
						uiChannel = 0u;
						uiFuncIDN = 0u;
						int iOutWidth = 0;
						int iOutChannelNbr = 0;
						bDiagOut = false;
						for (int iOutput = 0; iOutput < iOutputCount; iOutput++) {
							while (iRemainingBits == 0) {
								if (!bDiagOut) {
									if (iFunctionGroup > iFunctionGroupCount) {
										break;
									}
									iFunctionGroup++;
									if (GetFunctionGroupDiagOut(functionGroups, iFunctionGroup, out iOutWidth, out iOutChannelNbr, out uiFuncIDN) && iOutWidth > 0 && iOutChannelNbr > 0) {
										iRemainingBits = iOutWidth * iOutChannelNbr;
										bDiagOut = true;
									}
								} else {
									bDiagOut = false;
								}
								if (iRemainingBits == 0 && GetFunctionGroupOut(functionGroups, iFunctionGroup, out iOutWidth, out iOutChannelNbr, out uiFuncIDN)) {
									iRemainingBits = iOutWidth * iOutChannelNbr;
								}
							}
							if (iRemainingBits > 0) {
								long lParameterId = Sercos3Constants.OUTPUTSTARTADDRESS + iOutput + 1;
								if (connector.HostParameterSet.Contains(lParameterId)) {
									param = connector.HostParameterSet.GetParameter(lParameterId);
									int iBitSize = (int)param.GetBitSize();
									bool bAlwaysMapping = false;
									if (connector is IConnector6) {
										bAlwaysMapping = (connector as IConnector6).AlwaysMapping;
									}
									if (param is IParameter5) {
										bAlwaysMapping |= (param as IParameter5).AlwaysMapping;
									}
									long lStartBit = slavedata.uiMDTBitSize + iBitCounter - _iOutputBitCounter;
									if (bWithChannels) {
										AddVariable(param as IDataElement2, null, slavedata.outputvariables, slavedata, moduledata, uiFuncIDN, (uint)lStartBit, slavedata.uiConnectionNumber + 2u, uiChannel, bAlwaysMapping, false, iOutWidth, iOutChannelNbr);
									}
									iBitCounter += iBitSize;
									iRemainingBits -= iBitSize;
									uiChannel = (uint)((iOutWidth * iOutChannelNbr - iRemainingBits) / iOutWidth);
								}
							}
							if (iRemainingBits <= 0) {
								iRemainingBits = 0;
								if ((uiFuncIDN & 65535u) >= 1500u && (uiFuncIDN & 65535u) <= 1516u) {
									if ((uiFuncIDN & 65535u) == 1500u | bFixCfg || slavedata.bConnectionByLength) {
										if (iBitCounter % 8 > 0) {
											iBitCounter = (iBitCounter + 7) / 8 * 8;
										}
									} else if (iBitCounter % 16 > 0) {
										iBitCounter = (iBitCounter + 15) / 16 * 16;
									}
								} else {
									uint uiAttribute;
									if (GetFunctionGroupOutAttribute(functionGroups, iFunctionGroup, out uiAttribute)) {
										uiAttribute = uiAttribute >> 16 & 7u;
										switch (uiAttribute) {
										case 0u:
											iBitCounter = (iBitCounter + 7) / 8 * 8;
											break;
										case 1u:
											iBitCounter = (iBitCounter + 15) / 16 * 16;
											break;
										case 2u:
											iBitCounter = (iBitCounter + 31) / 32 * 32;
											break;
										case 3u:
											iBitCounter = (iBitCounter + 63) / 64 * 64;
											break;
										}
									}
								}
							}
						}
						slavedata.uiMDTBitSize += (uint)(iBitCounter - _iOutputBitCounter);
						_iOutputBitCounter = iBitCounter;

						// For modules with inputs, the AT list gets, per group, the diagnosis
						// input (SE set to 17 when blank in the 1500 to 1516 range) and the
						// process input (SE 9 in that range). It also gets enabled monitoring
						// inputs and outputs. Hitting a duplicate IDN 1500 entry or monitoring
						// entry continues with the next group, so that group's later blocks are
						// not added.
						if (iInputCount > 0) {
							for (int iGroup = 1; iGroup <= iFunctionGroupCount; iGroup++) {
								int iGroupWidth, iGroupNumber;
								uint uiGroupEidn;
								if (GetFunctionGroupDiagIn(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && iGroupWidth > 0 && iGroupNumber > 0) {
									EIDN diagEidn = new EIDN();
									diagEidn.Bin = uiGroupEidn;
									if (diagEidn.uiIDN >= 1500u && diagEidn.uiIDN <= 1516u && diagEidn.uiSE == 0u) {
										diagEidn.uiSE = 17u;
									}
									if (diagEidn.uiIDN == 1500u && slavedata.ATList.Contains(diagEidn.ToString())) {
										continue;
									}
									slavedata.ATList.Add(diagEidn.ToString());
								}
								if (GetFunctionGroupIn(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && iGroupWidth > 0 && iGroupNumber > 0) {
									EIDN inEidn = new EIDN();
									inEidn.Bin = uiGroupEidn;
									if (inEidn.uiIDN >= 1500u && inEidn.uiIDN <= 1516u) {
										inEidn.uiSE = 9u;
									}
									if (inEidn.uiIDN == 1500u && slavedata.ATList.Contains(inEidn.ToString())) {
										continue;
									}
									slavedata.ATList.Add(inEidn.ToString());
								}
								if (GetFunctionGroupIoMonitoringIn(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && iGroupWidth > 0 && iGroupNumber > 0) {
									EIDN monitorInEidn = new EIDN();
									monitorInEidn.Bin = uiGroupEidn;
									if (slavedata.ATList.Contains(monitorInEidn.ToString())) {
										continue;
									}
									slavedata.ATList.Add(monitorInEidn.ToString());
								}
								if (GetFunctionGroupIoMonitoringOut(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && iGroupWidth > 0 && iGroupNumber > 0) {
									EIDN monitorOutEidn = new EIDN();
									monitorOutEidn.Bin = uiGroupEidn;
									if (!slavedata.ATList.Contains(monitorOutEidn.ToString())) {
										slavedata.ATList.Add(monitorOutEidn.ToString());
									}
								}
							}
						}
						// The MDT list likewise gets diagnosis outputs (SE 13 when blank) and
						// process outputs (SE 5), with IDN 1500 listed once.
						if (iOutputCount > 0) {
							for (int iGroup = 1; iGroup <= iFunctionGroupCount; iGroup++) {
								int iGroupWidth, iGroupNumber;
								uint uiGroupEidn;
								if (GetFunctionGroupDiagOut(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && iGroupWidth > 0 && iGroupNumber > 0) {
									EIDN diagEidn = new EIDN();
									diagEidn.Bin = uiGroupEidn;
									if (diagEidn.uiIDN >= 1500u && diagEidn.uiIDN <= 1516u && diagEidn.uiSE == 0u) {
										diagEidn.uiSE = 13u;
									}
									if (diagEidn.uiIDN == 1500u && slavedata.MDTList.Contains(diagEidn.ToString())) {
										continue;
									}
									slavedata.MDTList.Add(diagEidn.ToString());
								}
								if (GetFunctionGroupOut(functionGroups, iGroup, out iGroupWidth, out iGroupNumber, out uiGroupEidn) && iGroupWidth > 0 && iGroupNumber > 0) {
									EIDN outEidn = new EIDN();
									outEidn.Bin = uiGroupEidn;
									if (outEidn.uiIDN >= 1500u && outEidn.uiIDN <= 1516u) {
										outEidn.uiSE = 5u;
									}
									if (outEidn.uiIDN != 1500u || !slavedata.MDTList.Contains(outEidn.ToString())) {
										slavedata.MDTList.Add(outEidn.ToString());
									}
								}
							}
						}
						// Oversampling domains add their sample data to the slave. Each domain
						// takes the next instance number, even when it has no samples. For checked
						// signals, length times samples is added per direction and rounded to a
						// byte after each signal, e.g. 12 bits by 4 samples gives 48. The domain
						// gets IDN 1150 items on elements 6, 7, 8 and 10 in its instance. Its
						// element 3 goes to the AT or MDT list according to the last checked
						// signal's direction.
						Sercos3XMLFileHelper filehelper = new Sercos3XMLFileHelper(module);
						if (filehelper.Oversampling != null) {
							OversamplingData ovsData = SercosOversamplingHelper.OVSData(connector, filehelper, _lMasterCycleTime);
							if (ovsData.DomainList.Count > 0) {
								foreach (OVSDomainData domain in ovsData.DomainList) {
									uint uiInstance = slavedata.uiOVSInstanceCounter++;
									if (domain.NumberOfSamples > 0) {
										uint uiMDTBits = 0u;
										uint uiATBits = 0u;
										bool bAnySignal = false;
										bool bIsInput = false;
										LList<uint> liIdns = new LList<uint>();
										LList<ushort> liOffsets = new LList<ushort>();
										LList<ushort> liLengths = new LList<ushort>();
										foreach (OVSSignalData signal in domain.Signals) {
											if (signal.Checked) {
												liIdns.Add(signal.IDN.Bin);
												liOffsets.Add(signal.Offset);
												liLengths.Add(signal.Length);
												bIsInput = signal.IsInput;
												if (bIsInput) {
													uiATBits += (uint)signal.Length * (uint)domain.NumberOfSamples;
													uiATBits = (uiATBits + 7u) / 8u * 8u;
												} else {
													uiMDTBits += (uint)signal.Length * (uint)domain.NumberOfSamples;
													uiMDTBits = (uiMDTBits + 7u) / 8u * 8u;
												}
												bAnySignal = true;
											}
										}
										if (bAnySignal) {
											slavedata.uiATBitSize += (uiATBits + 7u) / 8u * 8u;
											slavedata.uiMDTBitSize += (uiMDTBits + 7u) / 8u * 8u;
											EIDN configEidn = new EIDN();
											configEidn.uiIDN = Sercos3Constants.IDN1150;
											configEidn.uiSI = uiInstance;
											configEidn.uiSE = 6u;
											uint uiLength;
											string stValue = CreateIDNList(liIdns, out uiLength);
											slavedata.liOvsParams.Add(Sercos3Notification.AddIDNItem(Sercos3Constants.IDN1150, uiInstance, 6u, uiLength, configEidn.ToString() + " Configuration List OVS - IDNS", stValue));
											stValue = CreateIDNList(liOffsets, out uiLength);
											configEidn.uiSE = 7u;
											slavedata.liOvsParams.Add(Sercos3Notification.AddIDNItem(Sercos3Constants.IDN1150, uiInstance, 7u, uiLength, configEidn.ToString() + " Configuration List OVS - Offset", stValue));
											stValue = CreateIDNList(liLengths, out uiLength);
											configEidn.uiSE = 8u;
											slavedata.liOvsParams.Add(Sercos3Notification.AddIDNItem(Sercos3Constants.IDN1150, uiInstance, 8u, uiLength, configEidn.ToString() + " Configuration List OVS - Length", stValue));
											stValue = SercosPropritaryParameterSet.ConvertArrayToString(BitConverter.GetBytes(domain.NumberOfSamples), _3S.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
											configEidn.uiSE = 10u;
											slavedata.liOvsParams.Add(Sercos3Notification.AddIDNItem(Sercos3Constants.IDN1150, uiInstance, 10u, 2u, configEidn.ToString() + " Number of Samples", stValue));
											EIDN dataEidn = new EIDN();
											dataEidn.uiIDN = Sercos3Constants.IDN1150;
											dataEidn.uiSE = 3u;
											dataEidn.uiSI = uiInstance;
											if (bIsInput) {
												slavedata.ATList.Add(dataEidn.ToString());
											} else {
												slavedata.MDTList.Add(dataEidn.ToString());
											}
											// With control and status enabled, element 1 goes to
											// the MDT and element 2 to the AT, each adding a
											// 16-bit word to the slave's sizes.
											if (domain.ControlStatus) {
												EIDN controlEidn = new EIDN();
												controlEidn.uiIDN = Sercos3Constants.IDN1150;
												controlEidn.uiSI = uiInstance;
												controlEidn.uiSE = 1u;
												slavedata.MDTList.Add(controlEidn.ToString());
												EIDN statusEidn = new EIDN();
												statusEidn.uiIDN = Sercos3Constants.IDN1150;
												statusEidn.uiSI = uiInstance;
												statusEidn.uiSE = 2u;
												slavedata.ATList.Add(statusEidn.ToString());
												slavedata.uiMDTBitSize += 16u;
												slavedata.uiATBitSize += 16u;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Packs 16-bit values behind a 4-byte header whose two 2-byte fields both hold the payload
		/// length, in the machine's byte order, and returns the bytes as hex text. uiArrayLength
		/// receives the total byte count. Three values give 10 bytes with header fields of 6.
		/// </summary>
		internal static string CreateIDNList(LList<ushort> liValues, out uint uiArrayLength) {
			byte[] data = new byte[liValues.Count * 2 + 4];
			uiArrayLength = (uint)data.Length;
			byte[] header = BitConverter.GetBytes((ushort)liValues.Count * 2);
			header.CopyTo(data, 0);
			header.CopyTo(data, 2);
			int iOffset = 4;
			foreach (ushort usValue in liValues) {
				BitConverter.GetBytes(usValue).CopyTo(data, iOffset);
				iOffset += 2;
			}
			return SercosPropritaryParameterSet.ConvertArrayToString(data, _3S.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
		}

		/// <summary>
		/// Same layout as the 16-bit overload, with 4-byte entries: 2 IDNs give 12 bytes and header
		/// fields of 8.
		/// </summary>
		internal static string CreateIDNList(LList<uint> liValues, out uint uiArrayLength) {
			byte[] data = new byte[liValues.Count * 4 + 4];
			uiArrayLength = (uint)data.Length;
			byte[] header = BitConverter.GetBytes((ushort)liValues.Count * 4);
			header.CopyTo(data, 0);
			header.CopyTo(data, 2);
			int iOffset = 4;
			foreach (uint uiValue in liValues) {
				BitConverter.GetBytes(uiValue).CopyTo(data, iOffset);
				iOffset += 4;
			}
			return SercosPropritaryParameterSet.ConvertArrayToString(data, _3S.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
		}

		/// <summary>
		/// Emits one process variable for a data element that is mapped or always mapped, records
		/// its position, then recurses into subelements with the same start bit and root. A root
		/// element gets uiStartBit as its offset and a new parameter entry. A subelement is offset
		/// by its IEC bit address minus the root's and is attached under every root entry with the
		/// same parameter ID.
		/// </summary>
		private void AddVariable(IDataElement2 dataelement, IDataElement2 rootdataelement, ArrayList variablelist, Sercos3SlaveData slavedata, Sercos3ModuleData moduledata, uint uiEIDN, uint uiStartBit, uint uiConnectionNumber, uint uiChannel, bool bAlwaysMapping, bool bIsInput, int iWidth, int iChannelNbr) {
			// The | binds tighter than &&, so the null checks always apply and bAlwaysMapping only
			// relaxes the count test.
			if (dataelement.IoMapping != null && dataelement.IoMapping.VariableMappings != null && dataelement.IoMapping.VariableMappings.Count > 0 | bAlwaysMapping) {
				string stName = string.Empty;
				if (dataelement.IoMapping.VariableMappings.Count > 0) {
					stName = dataelement.IoMapping.VariableMappings[0].Variable;
				} else {
					// Unmapped names combine the slave address, the module's 1-based position, the
					// parameter index relative to the start address and, for subelements, the
					// subelement identifier, e.g. "Temp_5_2_3" or "Temp_5_2_3_1".
					long lIndex = 0L;
					string stIdentifier = string.Empty;
					if (rootdataelement != null) {
						stIdentifier = rootdataelement.Identifier;
					} else {
						stIdentifier = dataelement.Identifier;
					}
					long.TryParse(stIdentifier, out lIndex);
					if (bIsInput) {
						lIndex -= Sercos3Constants.INPUTSTARTADDRESS;
					} else {
						lIndex -= Sercos3Constants.OUTPUTSTARTADDRESS;
					}
					if (rootdataelement != null) {
						stName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + lIndex.ToString() + "_" + dataelement.Identifier;
					} else {
						stName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + lIndex.ToString();
					}
				}
				SCI.variableType variable = new SCI.variableType();
				if (dataelement.HasBaseType) {
					variable.dataType = dataelement.BaseType;
				}
				variable.name = stName;
				if (!string.IsNullOrEmpty(dataelement.Description)) {
					variable.comment = dataelement.Description;
				}
				EIDN eidn = new EIDN();
				eidn.Bin = uiEIDN;
				// A blank structure element in the 1500 to 1516 range defaults to 9 for inputs and
				// 5 for outputs, the same elements GetModuleSettings puts into the AT and MDT
				// lists.
				if ((uiEIDN & 65535u) >= 1500u && (uiEIDN & 65535u) <= 1516u && eidn.uiSE == 0u) {
					eidn.uiSE = (uint)(bIsInput ? 9 : 5);
				}
				variable.physicalMapping.SERCOSaddress = slavedata.stSercosAddress;
				variable.physicalMapping.IDN = eidn.ToString();
				variable.connectionMapping.connectionNumber = uiConnectionNumber;
				variable.connectionMapping.bitSize = (uint)dataelement.GetBitSize();
				if (rootdataelement == null) {
					variable.connectionMapping.bitOffset = uiStartBit;
					Sercos3ExportParameterData paramData = new Sercos3ExportParameterData();
					uint.TryParse(dataelement.Identifier, out paramData.uiParameterId);
					paramData.uiBitOffset = variable.connectionMapping.bitOffset;
					paramData.uiBitSize = variable.connectionMapping.bitSize;
					paramData.uiConnectionNumber = uiConnectionNumber;
					moduledata.paramlist.Add(paramData);
				} else {
					uint uiBitOffset = GetIecBitAdress(dataelement.IoMapping.IecAddress) - GetIecBitAdress(rootdataelement.IoMapping.IecAddress);
					variable.connectionMapping.bitOffset = uiStartBit + uiBitOffset;
					Sercos3ExportParameterData subData = new Sercos3ExportParameterData();
					uint.TryParse(dataelement.Identifier, out subData.uiParameterId);
					subData.uiBitOffset = variable.connectionMapping.bitOffset;
					subData.uiBitSize = variable.connectionMapping.bitSize;
					subData.uiConnectionNumber = uiConnectionNumber;
					uint uiRootParameterId;
					uint.TryParse(rootdataelement.Identifier, out uiRootParameterId);
					foreach (Sercos3ExportParameterData paramData in moduledata.paramlist) {
						if (paramData.uiParameterId == uiRootParameterId) {
							paramData.subelements.Add(subData);
						}
					}
				}
				// I/O profile variables also carry the channel, a module number taken from the
				// EIDN's SI, and a diagnosis flag set for elements 13 and 17.
				if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO) {
					variable.physicalMapping.FSP_IO.channel = uiChannel;
					variable.physicalMapping.FSP_IO.moduleNumber = eidn.uiSI;
					if (eidn.uiSE == 13u || eidn.uiSE == 17u) {
						variable.physicalMapping.FSP_IO.isDiag = true;
					} else {
						variable.physicalMapping.FSP_IO.isDiag = false;
					}
				}
				// The custom memoryMapping element stores the element's bit size and its IEC bit
				// address as a small XML fragment loaded into a DOM element; %IX2.3 gives
				// bitOffset 19.
				StringWriter stringWriter = new StringWriter();
				XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented };
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("memoryMapping");
				xmlWriter.WriteStartElement("bitSize");
				xmlWriter.WriteValue((long)(uint)dataelement.GetBitSize());
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("bitOffset");
				xmlWriter.WriteValue((long)GetIecBitAdress(dataelement.IoMapping.IecAddress));
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				XmlDocument document = new XmlDocument();
				document.LoadXml(stringWriter.ToString());
				variable.custom.Any = document.DocumentElement;
				variablelist.Add(variable);
			}
			if (dataelement.HasSubElements) {
				if (rootdataelement == null) {
					rootdataelement = dataelement;
				}
				// Subelements move the channel forward as their bits are used. With width 8, 4
				// channels and a start at channel 1, 24 bits remain; after an 8-bit subelement 16
				// remain and the channel becomes (32 − 16) / 8 = 2.
				int iRemainingBits = iWidth * iChannelNbr - (int)uiChannel * iWidth;
				foreach (IDataElement2 subelement in dataelement.SubElements) {
					AddVariable(subelement, rootdataelement, variablelist, slavedata, moduledata, uiEIDN, uiStartBit, uiConnectionNumber, uiChannel, bAlwaysMapping, bIsInput, iWidth, iChannelNbr);
					iRemainingBits -= (int)subelement.GetBitSize();
					uiChannel = (uint)((iWidth * iChannelNbr - iRemainingBits) / iWidth);
				}
			}
		}

		/// <summary>
		/// Adds the 16-bit WORD status word (AT) or control word (MDT) of an I/O slave, named
		/// "Status_" or "Control_" plus the Sercos address. It grows the matching slave size by 16
		/// bits, adds IDN 1500 to the function groups once, and lists element 2 in the AT or
		/// element 1 in the MDT.
		/// </summary>
		private void AddIoControl(bool bIsMDT, Sercos3SlaveData slavedata, ArrayList variablelist, uint uiStartBit, uint uiConnectionNumber, uint uiChannel, uint uiModule) {
			string stName = string.Empty;
			string stAddress = slavedata.stSercosAddress;
			if (bIsMDT) {
				stName = "Control_" + stAddress;
			} else {
				stName = "Status_" + stAddress;
			}
			SCI.variableType variable = new SCI.variableType();
			variable.dataType = "WORD";
			variable.name = stName;
			EIDN eidn = new EIDN();
			eidn.Bin = 1500u;
			if (bIsMDT) {
				slavedata.uiMDTBitSize += 16u;
			} else {
				slavedata.uiATBitSize += 16u;
			}
			if (!slavedata.functionGroups.Contains(eidn.ToString()) && eidn.Bin != 0u) {
				slavedata.functionGroups.Add(eidn.ToString());
			}
			if (bIsMDT) {
				eidn.uiSE = 1u;
				slavedata.MDTList.Add(eidn.ToString());
			} else {
				eidn.uiSE = 2u;
				slavedata.ATList.Add(eidn.ToString());
			}
			variable.physicalMapping.SERCOSaddress = stAddress;
			variable.physicalMapping.IDN = eidn.ToString();
			variable.connectionMapping.connectionNumber = uiConnectionNumber;
			variable.connectionMapping.bitSize = 16u;
			variable.connectionMapping.bitOffset = uiStartBit;
			variable.physicalMapping.FSP_IO.channel = uiChannel;
			variable.physicalMapping.FSP_IO.moduleNumber = uiModule;
			variable.physicalMapping.FSP_IO.isDiag = false;
			variablelist.Add(variable);
		}

		/// <summary>
		/// Diagnosis counterpart of AddVariable for the slave connector's input parameters. Every
		/// variable maps to IDN 1500 element 31, which joins the AT list once, and no parameter
		/// entries are recorded. Subelement offsets come from IEC address differences, as in
		/// AddVariable.
		/// </summary>
		private void AddModuleDiagnosis(IDataElement2 dataElement, IDataElement2 rootdataelement, Sercos3SlaveData slavedata, ArrayList variablelist, uint uiStartBit, uint uiConnectionNumber, uint uiChannel, uint uiModule, bool bAlwaysMapping) {
			if (dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings != null && dataElement.IoMapping.VariableMappings.Count > 0 | bAlwaysMapping) {
				string stAddress = slavedata.stSercosAddress;
				string stName = string.Empty;
				if (dataElement.IoMapping.VariableMappings.Count > 0) {
					stName = dataElement.IoMapping.VariableMappings[0].Variable;
				} else {
					long lIndex = 0L;
					string stIdentifier = string.Empty;
					if (rootdataelement != null) {
						stIdentifier = rootdataelement.Identifier;
					} else {
						stIdentifier = dataElement.Identifier;
					}
					long.TryParse(stIdentifier, out lIndex);
					lIndex -= Sercos3Constants.INPUTSTARTADDRESS;
					if (rootdataelement != null) {
						stName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + lIndex.ToString() + "_" + dataElement.Identifier;
					} else {
						stName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + lIndex.ToString();
					}
				}
				SCI.variableType variable = new SCI.variableType();
				variable.name = stName;
				if (dataElement.HasBaseType) {
					variable.dataType = dataElement.BaseType;
				}
				EIDN eidn = new EIDN();
				eidn.Bin = 1500u;
				eidn.uiSE = 31u;
				if (!slavedata.ATList.Contains(eidn.ToString())) {
					slavedata.ATList.Add(eidn.ToString());
				}
				variable.physicalMapping.SERCOSaddress = stAddress;
				variable.physicalMapping.IDN = eidn.ToString();
				variable.connectionMapping.connectionNumber = uiConnectionNumber;
				variable.connectionMapping.bitSize = (uint)dataElement.GetBitSize();
				if (rootdataelement == null) {
					variable.connectionMapping.bitOffset = uiStartBit;
				} else {
					uint uiBitOffset = GetIecBitAdress(dataElement.IoMapping.IecAddress) - GetIecBitAdress(rootdataelement.IoMapping.IecAddress);
					variable.connectionMapping.bitOffset = uiStartBit + uiBitOffset;
				}
				variable.physicalMapping.FSP_IO.channel = uiChannel;
				variable.physicalMapping.FSP_IO.moduleNumber = uiModule;
				variable.physicalMapping.FSP_IO.isDiag = false;
				StringWriter stringWriter = new StringWriter();
				XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented };
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("memoryMapping");
				xmlWriter.WriteStartElement("bitSize");
				xmlWriter.WriteValue((long)(uint)dataElement.GetBitSize());
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("bitOffset");
				xmlWriter.WriteValue((long)GetIecBitAdress(dataElement.IoMapping.IecAddress));
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				XmlDocument document = new XmlDocument();
				document.LoadXml(stringWriter.ToString());
				variable.custom.Any = document.DocumentElement;
				variablelist.Add(variable);
			}
			if (dataElement.HasSubElements) {
				if (rootdataelement == null) {
					rootdataelement = dataElement;
				}
				// Here the channel advances by bits rather than whole channels: a 16-bit element
				// starting at 0 moves to 4 after a 4-bit subelement.
				long lBitSize = dataElement.GetBitSize();
				int iRemainingBits = (int)lBitSize - (int)uiChannel;
				foreach (IDataElement2 subelement in dataElement.SubElements) {
					AddModuleDiagnosis(subelement, rootdataelement, slavedata, variablelist, uiStartBit, uiConnectionNumber, uiChannel, uiModule, bAlwaysMapping);
					iRemainingBits -= (int)subelement.GetBitSize();
					uiChannel = (uint)(lBitSize - iRemainingBits);
				}
			}
		}

		/// <summary>
		/// Converts an IEC direct address into a bit address: the last component times the element
		/// size, or byte × 8 + bit for bit addresses. %IW4 gives 64, %QD2 gives 64, %IX2.3 gives
		/// 19. Returns 0 when the text does not begin with a direct variable or the variable is
		/// incomplete.
		/// </summary>
		private uint GetIecBitAdress(string stIecAddress) {
			uint uiBitAddress = 0u;
			_3S.ElreVia.Core.LanguageModel.IToken token;
			_3S.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIecAddress, false, false, false, false);
			if (scanner.Match(_3S.ElreVia.Core.LanguageModel.TokenType.DirectVariable, true, out token) > 0) {
				_3S.ElreVia.Core.LanguageModel.DirectVariableLocation location;
				_3S.ElreVia.Core.LanguageModel.DirectVariableSize size;
				int[] components;
				bool bIncomplete;
				scanner.GetDirectVariable(token, out location, out size, out components, out bIncomplete);
				if (!bIncomplete) {
					switch (size) {
					case _3S.ElreVia.Core.LanguageModel.DirectVariableSize.Byte:
						uiBitAddress = (uint)(components[components.Length - 1] * 8);
						break;
					case _3S.ElreVia.Core.LanguageModel.DirectVariableSize.Word:
						uiBitAddress = (uint)(components[components.Length - 1] * 16);
						break;
					case _3S.ElreVia.Core.LanguageModel.DirectVariableSize.DWord:
						uiBitAddress = (uint)(components[components.Length - 1] * 32);
						break;
					case _3S.ElreVia.Core.LanguageModel.DirectVariableSize.LWord:
						uiBitAddress = (uint)(components[components.Length - 1] * 64);
						break;
					case _3S.ElreVia.Core.LanguageModel.DirectVariableSize.Bit:
						uiBitAddress = (uint)(components[components.Length - 2] * 8 + components[components.Length - 1]);
						break;
					}
				}
			}
			return uiBitAddress;
		}

		/// <summary>
		/// Returns the output attribute of the group with the given number, or false and 0 when no
		/// group has that number. The input version below works the same way.
		/// </summary>
		private bool GetFunctionGroupOutAttribute(ArrayList functiongroups, int iFunctionGroupNbr, out uint uiAttribute) {
			uiAttribute = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.uiFunctionGroupNumber == iFunctionGroupNbr) {
					uiAttribute = fg.PDOut.ulSercosAttribute;
					return true;
				}
			}
			return false;
		}

		private bool GetFunctionGroupInAttribute(ArrayList functiongroups, int iFunctionGroupNbr, out uint uiAttribute) {
			uiAttribute = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.uiFunctionGroupNumber == iFunctionGroupNbr) {
					uiAttribute = fg.PDIn.ulSercosAttribute;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Finds the group by number and reports its output channel width, count and EIDN. If
		/// outputs are disabled in its configuration or the output EIDN is 0, it still returns true
		/// but with the group's own EIDN. Disabled outputs also leave width and count at 0, so the
		/// caller gets no bits to fill.
		/// </summary>
		private bool GetFunctionGroupOut(ArrayList functiongroups, int iFunctionGroupNbr, out int iOutWidth, out int iOutNumber, out uint uiFuncIDN) {
			iOutWidth = 0;
			iOutNumber = 0;
			uiFuncIDN = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.uiFunctionGroupNumber == iFunctionGroupNbr) {
					if ((fg.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0) {
						iOutNumber = fg.PDOut.uiChannelNbr;
						iOutWidth = fg.PDOut.uiChannelWidth;
						if (fg.PDOut.EIDN.Bin != 0u) {
							uiFuncIDN = fg.PDOut.EIDN.Bin;
							return true;
						}
					}
					uiFuncIDN = fg.EIDN.Bin;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Input counterpart of GetFunctionGroupOut, governed by the disable-inputs flag.
		/// </summary>
		private bool GetFunctionGroupIn(ArrayList functiongroups, int iFunctionGroupNbr, out int iInWidth, out int iInNumber, out uint uiFuncIDN) {
			iInWidth = 0;
			iInNumber = 0;
			uiFuncIDN = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.uiFunctionGroupNumber == iFunctionGroupNbr) {
					if ((fg.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0) {
						iInNumber = fg.PDIn.uiChannelNbr;
						iInWidth = fg.PDIn.uiChannelWidth;
						if (fg.PDIn.EIDN.Bin != 0u) {
							uiFuncIDN = fg.PDIn.EIDN.Bin;
							return true;
						}
					}
					uiFuncIDN = fg.EIDN.Bin;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Succeeds only for a group whose diagnosis input width and count are both above zero.
		/// </summary>
		private bool GetFunctionGroupDiagIn(ArrayList functiongroups, int iFunctionGroupNbr, out int iInWidth, out int iInNumber, out uint uiFuncIDN) {
			iInWidth = 0;
			iInNumber = 0;
			uiFuncIDN = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.uiFunctionGroupNumber == iFunctionGroupNbr && fg.DiagIn.uiChannelNbr > 0 && fg.DiagIn.uiChannelWidth > 0) {
					iInNumber = fg.DiagIn.uiChannelNbr;
					iInWidth = fg.DiagIn.uiChannelWidth;
					uiFuncIDN = fg.DiagIn.EIDN.Bin;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Output counterpart of GetFunctionGroupDiagIn, using the diagnosis output block.
		/// </summary>
		private bool GetFunctionGroupDiagOut(ArrayList functiongroups, int iFunctionGroupNbr, out int iOutWidth, out int iOutNumber, out uint uiFuncIDN) {
			iOutWidth = 0;
			iOutNumber = 0;
			uiFuncIDN = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.uiFunctionGroupNumber == iFunctionGroupNbr && fg.DiagOut.uiChannelNbr > 0 && fg.DiagOut.uiChannelWidth > 0) {
					iOutNumber = fg.DiagOut.uiChannelNbr;
					iOutWidth = fg.DiagOut.uiChannelWidth;
					uiFuncIDN = fg.DiagOut.EIDN.Bin;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A monitoring block exists only when monitoring was enabled for the group and it has
		/// process inputs. Each input channel gets one monitoring bit, so 8 channels yield 8 bits.
		/// </summary>
		private bool GetFunctionGroupIoMonitoringIn(ArrayList functiongroups, int iFunctionGroupNbr, out int iInWidth, out int iInNumber, out uint uiFuncIDN) {
			iInWidth = 0;
			iInNumber = 0;
			uiFuncIDN = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.IoMonitoring.bEnabled && fg.uiFunctionGroupNumber == iFunctionGroupNbr && fg.PDIn.uiChannelNbr > 0 && fg.PDIn.uiChannelWidth > 0) {
					iInNumber = fg.PDIn.uiChannelNbr;
					iInWidth = 1;
					uiFuncIDN = fg.IoMonitoring.EIDN_IN.Bin;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Output side: one monitoring bit per output channel, reported under the monitoring output
		/// EIDN.
		/// </summary>
		private bool GetFunctionGroupIoMonitoringOut(ArrayList functiongroups, int iFunctionGroupNbr, out int iOutWidth, out int iOutNumber, out uint uiFuncIDN) {
			iOutWidth = 0;
			iOutNumber = 0;
			uiFuncIDN = 0u;
			foreach (FunctionGroupItem fg in functiongroups) {
				if (fg.IoMonitoring.bEnabled && fg.uiFunctionGroupNumber == iFunctionGroupNbr && fg.PDOut.uiChannelNbr > 0 && fg.PDOut.uiChannelWidth > 0) {
					iOutNumber = fg.PDOut.uiChannelNbr;
					iOutWidth = 1;
					uiFuncIDN = fg.IoMonitoring.EIDN_OUT.Bin;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns a decimal string into iSize little-endian bytes. Negative values are taken in
		/// two's complement, e.g. "-2" with size 2 gives FE FF. Unparsable text gives zeros, as do
		/// bytes past the eighth.
		/// </summary>
		private byte[] ConvertToByteArray(string stValue, int iSize) {
			ulong ulValue = 0ul;
			if (!ulong.TryParse(stValue, out ulValue)) {
				long lValue;
				long.TryParse(stValue, out lValue);
				ulValue = (ulong)lValue;
			}
			byte[] data = new byte[iSize];
			for (int i = 0; i < iSize; i++) {
				data[i] = (byte)(ulValue & 255ul);
				ulValue >>= 8;
			}
			return data;
		}

		/// <summary>
		/// Visits every module on the slave's non-child connectors and reads those of slave or
		/// module type in adapter order, which is the order their data is laid out.
		/// </summary>
		private void GetAllModuleSettings(IDeviceObject slave, Sercos3SlaveData slavedata, bool bWithChannels) {
			if (slave.MetaObject != null && slave.MetaObject.SubObjectGuids.Length != 0) {
				foreach (IConnector connector in slave.Connectors) {
					if (connector.ConnectorRole != ConnectorRole.Child) {
						foreach (IAdapter adapter in connector.Adapters) {
							for (int i = 0; i < adapter.Modules.Length; i++) {
								IDeviceObject module = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, adapter.Modules[i]).Object;
								if (module.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE || module.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE) {
									GetModuleSettings(module, slavedata, bWithChannels);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The same walk on the master: every slave-type device under its non-child connectors is
		/// gathered in adapter order, which fixes slave positions and connection numbers.
		/// </summary>
		private void GetAllSlaveSettings(IDeviceObject master) {
			if (master.MetaObject != null && master.MetaObject.SubObjectGuids.Length != 0) {
				foreach (IConnector connector in master.Connectors) {
					if (connector.ConnectorRole != ConnectorRole.Child) {
						foreach (IAdapter adapter in connector.Adapters) {
							for (int i = 0; i < adapter.Modules.Length; i++) {
								IDeviceObject slave = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(master.MetaObject.ProjectHandle, adapter.Modules[i]).Object;
								if (slave.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE) {
									GetSlaveSettings(slave);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the master connector parameters into the SCI master: IP address and netmask as
		/// dotted quads, hot-plug (false when absent), timing method (1 when absent), cycle time
		/// into _lMasterCycleTime, and the cross-communication setup when supported. Every
		/// connector with parameters is visited, so a later connector overrides an earlier one.
		/// </summary>
		internal void GetMasterSettings(IDeviceObject masterdevice, SCI.masterType master) {
			if (masterdevice != null) {
				IParameter param = null;
				_bTopoloyByIndex = Sercos3ConfigHelper.TopologyAddressByIndex(masterdevice);
				foreach (IConnector connector in masterdevice.Connectors) {
					if (connector.HostParameterSet.Count > 0) {
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPADDRESS)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERIPADDRESS);
							if (!string.IsNullOrEmpty(param.Value)) {
								byte[] address = SercosPropritaryParameterSet.ConvertStringToArray(param.Value, 4u);
								if (address != null && address.Length == 4) {
									string stAddress = string.Empty;
									// The four bytes become four decimal parts joined by dots, in
									// array order.
									for (int i = 0; i < 4; i++) {
										stAddress += address[i].ToString();
										if (i < 3) {
											stAddress += ".";
										}
									}
									master.config.ipConfig.ipAddress = stAddress;
								}
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERSUBNETMASK)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERSUBNETMASK);
							if (!string.IsNullOrEmpty(param.Value)) {
								byte[] netmask = SercosPropritaryParameterSet.ConvertStringToArray(param.Value, 4u);
								if (netmask != null && netmask.Length == 4) {
									string stNetmask = string.Empty;
									for (int i = 0; i < 4; i++) {
										stNetmask += netmask[i].ToString();
										if (i < 3) {
											stNetmask += ".";
										}
									}
									master.config.ipConfig.netmask = stNetmask;
								}
							}
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE);
							if (!string.IsNullOrEmpty(param.Value)) {
								master.config.hotplugEnable = string.Compare(param.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
							}
						} else {
							master.config.hotplugEnable = false;
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD);
							if (!string.IsNullOrEmpty(param.Value)) {
								byte byTimingMethod;
								byte.TryParse(param.Value, out byTimingMethod);
								master.config.timingMethod = byTimingMethod;
							}
						} else {
							master.config.timingMethod = 1;
						}
						if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCYCLETIME);
							// An empty or unparsable cycle time sets the field to 0, which makes
							// every computed producer cycle time 0.
							long.TryParse(param.Value, out _lMasterCycleTime);
							master.mandatoryRingParameters.commCycleTime = (uint)_lMasterCycleTime;
						}
						if (SercosIIIAdaption.IsCCSupported && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SUPPORTSCC)) {
							param = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SUPPORTSCC);
							if (!string.IsNullOrEmpty(param.Value)) {
								bool.TryParse(param.Value, out _bCCEnabled);
							}
							// The link list is loaded only when cross-communication is enabled;
							// otherwise _liCrossComm keeps whatever it held before.
							if (_bCCEnabled) {
								_liCrossComm = Sercos3CrossConfigHelper.LoadConfig(connector);
							}
						}
					}
				}
			}
		}
	}
}
