/*
 * Watches the primary project for Sercos master, slave and module device objects and keeps their
 * configuration consistent. Once all system instances exist, it hooks the object added, modified
 * and removing events and the before-compile event. An added slave gets the lowest free Sercos and
 * topological addresses. A modified object drops its cached slave data and triggers a re-check of
 * its master. The check walks a master's child objects, collects each slave's addresses into
 * hashtables that persist between calls, and reports duplicates as warnings. Module changes queue
 * device guids, whose connection, safety SMP and phase-2 parameters are regenerated either at once
 * or when the current compound, undo or redo action ends.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	#region ISercos3Notification
	/// <summary>
	/// This class has two functions:
	/// 1. To check data integrity. This is done while compiling.
	/// 2. It is informed when a module is changed. The parent of the module then gets informed that its data might have changed.
	///    This is relevant for Module Mode (without Master).
	/// </summary>
	[TypeGuid("{FD7AAA9C-BE87-44ee-B36F-DF6BECF27733}")]
	[SystemInterface("PELTELOR.ElreVia.DeviceEditorSercos3.ISercos3Notification")]
	public class Sercos3Notification : ISercos3Notification, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Same guid as the TypeGuid attribute; AddMessage and ClearMessages pass it as the source
		/// key when the device manager stores messages itself.
		/// </summary>
		private static Guid TypeGuid = new Guid("{FD7AAA9C-BE87-44ee-B36F-DF6BECF27733}");
		#region private Data

		/// <summary>
		/// Cache of SercosSlaveData keyed by slave object guid. GetSlaveData fills it, and only
		/// OnObjectModified removes an entry, so a slave's parameters are read once and then reused
		/// until that slave is modified.
		/// </summary>
		private System.Collections.Hashtable _htSercosData = new System.Collections.Hashtable();
		/// <summary>
		/// Maps a topological address used more than once under one master to the comma-joined
		/// names of every device using it; cleared and rebuilt on each GetSlaveData call.
		/// </summary>
		private System.Collections.Hashtable _htDoubleTopologicalAddress = new System.Collections.Hashtable();
		/// <summary>
		/// For each duplicated topological address, the guid of the child that first repeated it
		/// (the second user), which becomes the object of the warning message.
		/// </summary>
		private System.Collections.Hashtable _htDoubleTopologicalObjectGuid = new System.Collections.Hashtable();
		/// <summary>
		/// Every topological address seen in the last GetSlaveData call, mapped to the name of its
		/// first user; GetUnusedTopologicalAddress searches its keys for a gap.
		/// </summary>
		private System.Collections.Hashtable _htTopologicalAddress = new System.Collections.Hashtable();
		/// <summary>
		/// Sercos-address counterpart of _htDoubleTopologicalAddress: duplicated address mapped to
		/// the comma-joined names of all its users.
		/// </summary>
		private System.Collections.Hashtable _htDoubleSercosAddress = new System.Collections.Hashtable();
		/// <summary>
		/// For each duplicated Sercos address, the guid of the second child found using it.
		/// </summary>
		private System.Collections.Hashtable _htDoubleSercosObjectGuid = new System.Collections.Hashtable();
		/// <summary>
		/// Every Sercos address seen in the last GetSlaveData call, mapped to its first user's
		/// name; GetUnusedSercosAddress searches its keys.
		/// </summary>
		private System.Collections.Hashtable _htSercosAddress = new System.Collections.Hashtable();

		/// <summary>
		/// Queue of device guids whose connections must be regenerated, each mapped to its project
		/// handle. SetEndCompound fills it and EndActions drains it; the sorted keys keep each guid
		/// queued once.
		/// </summary>
		private SortedList<Guid, int> _guidList = new SortedList<Guid, int>();

		/// <summary>
		/// When Masterdevice is in classic address mode, do not check for topological addresses.
		/// </summary>
		bool _bClassicAddressMode = false; 
		#endregion Data

		#region miscellaneous

		/// <summary>
		/// Hooks the object manager and compile events. No check, addressing or regeneration in
		/// this class runs from events before this has been called.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectModified	+= new _3S.ElreVia.Core.Objects.ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectAdded += new _3S.ElreVia.Core.Objects.ObjectEventHandler(this.ObjectMgr_ObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoving += new _3S.ElreVia.Core.Objects.ObjectCancelEventHandler(this.ObjectMgr_ObjectRemoving);
			APEnvironment.LanguageModelMgr.BeforeCompile += new _3S.ElreVia.Core.LanguageModel.CompileEventHandler(OnCompile);
		}
		#endregion miscellaneous

		/// <summary>
		/// Re-checks one changed object outside undo and redo. For a master it clears its messages,
		/// rebuilds the address tables, reports duplicates and runs the oversampling and
		/// cross-config checks. For a slave it first re-checks the parent. It then visits each
		/// module listed in the slave's parent-role adapters whose config helper passes
		/// CheckInstance: a module not open in an editor gets the new instance saved into its
		/// stored object, and an open one has its editor reloaded.
		/// </summary>
		private void CheckData(int iProjectHandle, Guid ObjectGuid)
		{
			IUndoManager objectMgrUndoManager = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle);
			if (objectMgrUndoManager != null)
			{ 
				// While history is being replayed, the object state comes from the undo manager,
				// so no re-check or modification is started.
				if (objectMgrUndoManager.InRedo || objectMgrUndoManager.InUndo)
					return;
			}
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid);
			// The stub is tested first so that objects which are not devices are never loaded.
			if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
			{
				// Both flags start true and CheckDeviceProperties only overwrites them when it
				// finds a device or connector property, so a device with neither is treated as
				// both master and slave here.
				bool bIsTypeMaster = true, bIsTypeSlave = true;
				CheckDeviceProperties(mos, ref bIsTypeMaster, Sercos3Constants.SERCOSMASTER_TYPE);
				CheckDeviceProperties(mos, ref bIsTypeSlave, Sercos3Constants.SERCOSSLAVE_TYPE);
				if (bIsTypeMaster | bIsTypeSlave)
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, ObjectGuid);
					Guid parentGuid = Guid.Empty;
					if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
					{
						IDeviceObject device = (IDeviceObject)mo.Object;
						// clear messages
						
						if (bIsTypeSlave)
						{
							// A slave's messages are kept under its master, so the master's entry
							// is cleared; when no master is found above the slave, nothing is
							// cleared.
							IDeviceObject master = GetMasterDevice(device);
							if (master != null)
								ClearMessages(master.MetaObject.ObjectGuid);
						}
						else
						{
							// Any device not flagged as a slave clears the messages filed under
							// its own guid.
							ClearMessages(ObjectGuid);
						}

						// The flags came from stub properties; these checks use the loaded
						// object's identification, so a device flagged only by a connector
						// property of another type skips both branches.
						if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
						{
							// GetSlaveData must run before ShowErrors, which only reports what
							// GetSlaveData left in the duplicate tables.
							GetSlaveData(device);

							ShowErrors(mo.ObjectGuid);

							// CheckOVSSettings must be called in every case to delete existing telegram length warnings and messages in the message category 
							SercosOversamplingHelper.CheckOVSSettings(device);
							// check cross config
							Sercos3CrossConfigHelper.CheckCCSettings(device);
						}
						// When the parent is a master, re-checking it rebuilds the duplicate
						// address check, which picks up this slave's new values because
						// OnObjectModified evicted its cache entry first.
						if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
						{
							// check the parent for changes
							CheckData(iProjectHandle, mo.ParentObjectGuid);

							// Only the parent-role connector's adapters list the guids of the
							// modules plugged into this slave.
							foreach (IConnector con in device.Connectors)
							{
								if (con.ConnectorRole == _3S.ElreVia.DeviceObject.ConnectorRole.Parent)
								{
									// The editor list is fetched once, and each module guid is
									// matched against it to see whether the module is open.
									IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
									foreach (IAdapter ad in con.Adapters)
									{
										for (int i = 0; i < ad.Modules.Length; i++)
										{
											Guid guid = ad.Modules[i];
											// An empty guid marks an unused module slot in the
											// adapter.
											if (guid == Guid.Empty)
												continue;
											bool bFound = false;
											IEditor foundedit = null;
											// The loop does not stop at a match, so when several
											// editors show the same guid the last one is used.
											foreach (IEditor e in editors)
											{
												if (e.ObjectGuid == guid)
												{
													bFound = true;
													foundedit = e;
												}
											}
											// A module that is not open in an editor is read from
											// the object manager, and its stored object is updated
											// only when CheckInstance reports true.
											if (!bFound)
											{
												IDeviceObject newSlaveDevice = null;
												try
												{
													IMetaObject slaveMo = null;
													// ExistsObject guards the read; any exception while
													// reading leaves newSlaveDevice null and the module
													// is skipped.
													if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, guid))
														slaveMo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
													if (slaveMo != null && slaveMo.Object is IDeviceObject)
														newSlaveDevice = (IDeviceObject)slaveMo.Object;
												}
												catch
												{ }
												if (newSlaveDevice != null)
												{
													try
													{
														// Connectors[0] is taken as the module's own
														// connector; exceptions from building or checking
														// the helper are swallowed.
														Sercos3ConfigHelper helper = new Sercos3ConfigHelper(newSlaveDevice.Connectors[0]);
														if (helper.CheckInstance())
														{
															// module is not in memory
															//save may cause a conflict with a new slave from a scan
															IMetaObject modifymo = null;
															try
															{
																modifymo = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, ad.Modules[i]);
																if (modifymo != null && modifymo.Object is IDeviceObject)
																{
																	IDeviceObject modifySlave = (IDeviceObject)modifymo.Object;
																	helper.SaveNewInstance(modifySlave.Connectors[0]);
																}
															}
															catch
															{
															}
															finally
															{
																// The finally block hands an object opened for
																// modification back through SetObject, whether or
																// not SaveNewInstance threw.
																if (modifymo != null && modifymo.IsToModify)
																	APEnvironment.ObjectMgr.SetObject(modifymo, true, null);
															}
														}
													}
													catch
													{ }
												}
											}
											else
											{
												// A module that is open in an editor is read through
												// that editor, and the editor is reloaded instead of
												// the stored object being modified.
												IDeviceObject newSlaveDevice = null;
												try
												{
													IMetaObject slaveMo = null;
													if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, guid))
														slaveMo = foundedit.GetObjectToRead();
													if (slaveMo != null && slaveMo.Object is IDeviceObject)
														newSlaveDevice = (IDeviceObject)slaveMo.Object;
												}
												catch
												{ }
												if (newSlaveDevice != null)
												{
													Sercos3ConfigHelper helper = new Sercos3ConfigHelper(newSlaveDevice.Connectors[0]);
													if (helper.CheckInstance())
													{
														try
														{
															foundedit.Reload();
														}
														catch
														{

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
				}
			}
		}

		/// <summary>
		/// Checks whether the object described by the stub is a slave or a master
		/// </summary>
		/// <param name="mos">the meta object stub to be checked</param>
		/// <param name="bIsType">if the type of the object matches iType bIsType is set to true. If the type of the object
		/// does not match bIsType is set to false</param>
		/// <param name="iType">Sercos3Constants.SERCOSMASTER_TYPE or Sercos3Constants.SERCOSSLAVE_TYPE constants</param>
		/// <returns>true if a device or connector property was found, false otherwise</returns>
		public static bool CheckDeviceProperties(IMetaObjectStub mos, ref bool bIsType, int iType)
		{
			// Stops at the first property that is either a device property with an identification
			// or an explicit connector property; later properties are not examined. For example, a
			// first matching connector property whose ModuleType equals the slave type gives true
			// in a slave check and false in a master check.
			foreach (IObjectProperty objprop in mos.Properties)
			{
				if (objprop is IDeviceProperty && (objprop as IDeviceProperty).DeviceIdentification != null)
				{
					bIsType = (objprop as IDeviceProperty).DeviceIdentification.Type == iType;
					return true;
				}
				else if (objprop is IExplicitConProperty)
				{
					bIsType = (objprop as IExplicitConProperty).ModuleType == iType;
					return true;
				}
			}
			// With no matching property, bIsType keeps the caller's initial value, which every
			// caller in this class sets to true.
			return false;
		}

		/// <summary>
		/// Follows ParentObjectGuid links until an object with no parent is reached, and returns
		/// that root's stub. For a slave under a master under a root device, two parent steps reach
		/// the root. Returns null for an empty guid or one that does not exist.
		/// </summary>
		internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
		{
			if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				while (mos.ParentObjectGuid != Guid.Empty)
				{
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
				}
				return mos;
			}
			else
				return null;
		}

		/// <summary>
		/// Full check run before compile. For every device in the primary project whose root
		/// matches the application's root, masters get their messages cleared, duplicate addresses
		/// reported, the bus task cycle compared with the master cycle, and the oversampling and
		/// cross-config checks run.
		/// </summary>
		public void CheckData(Guid applicationGuid)
		{
			int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// Only a non-negative project handle is processed; otherwise nothing is checked or
			// cleared.
			if (iHandle >= 0)
			{
				IMetaObjectStub application = GetHostStub(iHandle, applicationGuid);
				
				foreach (Guid ObjectGuid in APEnvironment.ObjectMgr.GetAllObjects(iHandle))
				{
					bool bIsTypeMaster = true;
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iHandle, ObjectGuid);
					if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
					{
						IMetaObjectStub moshost = GetHostStub(iHandle, ObjectGuid);
						// Devices under a different root are skipped, and so is every device when
						// the application guid has no root.
						if (moshost == null || application == null || moshost.ObjectGuid != application.ObjectGuid)
							continue;
						// Only the master type is tested here; a device without any device or
						// connector property keeps the flag true and is filtered by the
						// identification check below.
						CheckDeviceProperties(mos, ref bIsTypeMaster, Sercos3Constants.SERCOSMASTER_TYPE);
						if (bIsTypeMaster)
						{
							// clear messages
							ClearMessages(ObjectGuid);

							IMetaObject rootmo = APEnvironment.ObjectMgr.GetObjectToRead(iHandle, ObjectGuid);
							if (typeof(IDeviceObject).IsAssignableFrom(rootmo.Object.GetType()))
							{
								IDeviceObject deviceobject = (IDeviceObject)rootmo.Object;

								if (deviceobject.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
								{
									GetSlaveData(deviceobject);

									ShowErrors(rootmo.ObjectGuid);

									long lMasterCycleTime = SercosOversamplingHelper.GetMasterCycleTime(deviceobject);
									// The cycle comparison runs only when the device offers the
									// generic function GetBusTaskCycleTime and the adaption does
									// not suppress the warning.
									if (deviceobject is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)deviceobject).IsFunctionAvailable("GetBusTaskCycleTime") && !SercosIIIAdaption.SuppressBusCycleWarning)
									{
										// The function is called with an XML document whose root
										// is an empty Input element, and its answer's root text is
										// parsed as an integer.
										XmlDocument doc = new XmlDocument();
										doc.AppendChild(doc.CreateElement("Input"));
										// The returned integer is multiplied by 1000 before it is
										// compared with lMasterCycleTime.
										long lBusCycleTime = XmlConvert.ToInt32(((IGenericInterfaceExtensionProvider)deviceobject).CallFunction("GetBusTaskCycleTime", doc).DocumentElement.InnerText) * 1000;
										// A warning is raised when the bus cycle is longer than
										// the master cycle, or when both are nonzero and the
										// master cycle is not a whole multiple of the bus cycle.
										// Example: a returned 2 gives 2000; a master cycle of 4000
										// passes, 5000 warns (5000 % 2000 = 1000), and 1000 warns
										// because it is shorter.
										bool bHasWarning = false;
										if (lBusCycleTime > lMasterCycleTime)
											bHasWarning = true;
										else if (lBusCycleTime != 0 && lMasterCycleTime != 0 && (lMasterCycleTime % lBusCycleTime) != 0)
											bHasWarning = true;
										if (bHasWarning)
										{	// Warning message
											Sercos3Message message = new Sercos3Message(strings.ErrorMasterCycleTime, _3S.ElreVia.Core.Messages.Severity.Warning, ObjectGuid, 0);
											AddMessage(rootmo.ObjectGuid, message);
										}
									}
									// Runs whether or not a cycle warning was added.
									SercosOversamplingHelper.CheckOVSSettings(deviceobject);

									// check cross config
									Sercos3CrossConfigHelper.CheckCCSettings(deviceobject);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the address tables for one master. It reads the master's com version to set
		/// classic mode, clears the six address tables, and then walks the master's direct
		/// children. For each child it uses the cached SercosSlaveData or reads the child's host
		/// parameters, records the Sercos address, and records the topological address unless
		/// classic mode, hidden topology or index-based topology applies.
		/// </summary>
		private void GetSlaveData(IDeviceObject masterdevice)
		{
			bool bUseTopologicalAddress = false;
			// For a device that is not a master, every table keeps its previous content, so the
			// GetUnused methods then search the data of the last master processed.
			if (masterdevice.DeviceIdentification.Type != Sercos3Constants.SERCOSMASTER_TYPE)
			{
				return;
			}
			int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (iHandle >= 0)
			{
				bUseTopologicalAddress = Sercos3ConfigHelper.TopologyAddressByIndex(masterdevice);
				foreach (IConnector connector in masterdevice.Connectors)
				{
					// A com version of 0 selects classic address mode and any other parsable
					// number clears it. An unparsable value leaves the previous mode unchanged,
					// and when several connectors carry the parameter the last one decides.
					if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
					{
						string strDeviceNameValue = ((IDataElement)connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION)).Value;
						try
						{
							if (ulong.Parse(strDeviceNameValue) == 0)
							{
								_bClassicAddressMode = true;
							}
							else
							{
								_bClassicAddressMode = false;
							}
						}

						catch { }
					}
				}

				// _htSercosData is not cleared here; only the per-call address tables are.
				_htDoubleTopologicalAddress.Clear();
				_htTopologicalAddress.Clear();
				_htDoubleSercosAddress.Clear();
				_htSercosAddress.Clear();
				_htDoubleTopologicalObjectGuid.Clear();
				_htDoubleSercosObjectGuid.Clear();
				// guids of slave objects
				foreach (Guid childGuid in ((IObject)masterdevice).MetaObject.SubObjectGuids)
				{
					// A cached slave is counted from its stored addresses without reading its
					// parameters again.
					if (_htSercosData.ContainsKey(childGuid))
					{
						SercosSlaveData slavedata = (SercosSlaveData)_htSercosData[childGuid];
						uint uiValue = slavedata.uiSercosAddress;

						// The first user of an address claims it. The second user creates a
						// duplicate entry that starts with the first user's name and records its
						// own guid, and every later user is appended. Example: slaves A, B and C
						// all at 5 give "A, B, C" for key 5 and B's guid.
						if (!_htSercosAddress.Contains(uiValue))
						{
							_htSercosAddress.Add(uiValue, slavedata.stDeviceName);
						}
						else
						{
							if (!_htDoubleSercosAddress.ContainsKey(uiValue))
							{
								_htDoubleSercosAddress.Add(uiValue, _htSercosAddress[uiValue]);
								_htDoubleSercosObjectGuid.Add(uiValue, childGuid);
							}
							_htDoubleSercosAddress[uiValue] = _htDoubleSercosAddress[uiValue] + ", " + slavedata.stDeviceName;
						}

						// Topological addresses are collected only outside classic mode, when the
						// adaption does not hide them and they are not assigned by index;
						// otherwise _htTopologicalAddress stays empty.
						if (!_bClassicAddressMode && !SercosIIIAdaption.HideTopologyAddress && !bUseTopologicalAddress)
						{
							uiValue = slavedata.uiTopologicalAddress;
							if (!_htTopologicalAddress.Contains(uiValue))
							{
								_htTopologicalAddress.Add(uiValue, slavedata.stDeviceName);
							}
							else
							{
								if (!_htDoubleTopologicalAddress.ContainsKey(uiValue))
								{
									_htDoubleTopologicalAddress.Add(uiValue, _htTopologicalAddress[uiValue]);
									_htDoubleTopologicalObjectGuid.Add(uiValue, childGuid);
								}
								_htDoubleTopologicalAddress[uiValue] = _htDoubleTopologicalAddress[uiValue] + ", " + slavedata.stDeviceName;
							}
						}
					}
					else
					{
						// An uncached child is read once: its name goes into a new cache entry,
						// and its Sercos and topological address parameters are parsed from the
						// first connector's host parameter set.
						IMetaObject mo = null;
						mo = APEnvironment.ObjectMgr.GetObjectToRead(iHandle, childGuid);
						if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
						{
							IDeviceObject slavedevice = (IDeviceObject)mo.Object;
							IConnector slaveconnector = slavedevice.Connectors[0];
							SercosSlaveData slavedata = new SercosSlaveData();
							slavedata.stDeviceName = mo.Name;
							// The entry is cached before its parameters are parsed, so a child's
							// parameters are read only once, until OnObjectModified evicts it.
							_htSercosData.Add(childGuid, slavedata);
							if (slavedevice != null && slavedevice.Connectors.Count > 0)
							{
								if (slaveconnector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
								{
									string strDeviceNameValue = ((IDataElement)slaveconnector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS)).Value;
									if (strDeviceNameValue != null && strDeviceNameValue != "")
									{
										try
										{
											uint uiValue = uint.Parse(strDeviceNameValue);
											slavedata.uiSercosAddress = uiValue;

											if (!_htSercosAddress.Contains(uiValue))
											{
												_htSercosAddress.Add(uiValue, mo.Name);
											}
											else
											{
												if (!_htDoubleSercosAddress.ContainsKey(uiValue))
												{
													_htDoubleSercosAddress.Add(uiValue, _htSercosAddress[uiValue]);
													_htDoubleSercosObjectGuid.Add(uiValue, childGuid);
												}
												_htDoubleSercosAddress[uiValue] = _htDoubleSercosAddress[uiValue] + ", " + mo.Name;
											}
										}

										catch { }
									}
								}
								// Same gate as for cached slaves, with the additional requirement
								// that the connector carries a topological address parameter.
								// Empty or non-numeric text adds nothing to the tables.
								if (!_bClassicAddressMode && !SercosIIIAdaption.HideTopologyAddress && !bUseTopologicalAddress && slaveconnector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
								{
									string strDeviceNameValue = ((IDataElement)slaveconnector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS)).Value;
									if (strDeviceNameValue != null && strDeviceNameValue != "")
									{
										try
										{
											uint uiValue = uint.Parse(strDeviceNameValue);
											slavedata.uiTopologicalAddress = uiValue;
											if (!_htTopologicalAddress.Contains(uiValue))
											{
												_htTopologicalAddress.Add(uiValue, mo.Name);
											}
											else
											{
												if (!_htDoubleTopologicalAddress.ContainsKey(uiValue))
												{
													_htDoubleTopologicalAddress.Add(uiValue, _htTopologicalAddress[uiValue]);
													_htDoubleTopologicalObjectGuid.Add(uiValue, childGuid);
												}
												_htDoubleTopologicalAddress[uiValue] = _htDoubleTopologicalAddress[uiValue] + ", " + mo.Name;
											}
										}

										catch { }
									}
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Resolves hostGuid's root device and returns the IoApplication from its driver info.
		/// Returns Guid.Empty when there is no primary project, no root, no IDeviceObject2 or no
		/// IDriverInfo5.
		/// </summary>
		internal static Guid GetIoApplication(Guid hostGuid)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				IMetaObjectStub mosHost = GetHostStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, hostGuid);
                if (mosHost != null)
                { 
					IMetaObject moHost = APEnvironment.ObjectMgr.GetObjectToRead(mosHost.ProjectHandle, mosHost.ObjectGuid);
					if (moHost != null && moHost.Object is IDeviceObject2)
					{
						IDriverInfo5 driverInfo = ((IDeviceObject2)moHost.Object).DriverInfo as IDriverInfo5;
						if (driverInfo != null)
							return driverInfo.IoApplication;
					}
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// When the device manager stores messages itself, the message is filed under the IO
		/// application, the host guid and this type's guid; otherwise it goes into the shared
		/// Sercos message category.
		/// </summary>
		internal static void AddMessage(Guid hostGuid, _3S.ElreVia.Core.Messages.IMessage message)
		{
		
			if(APEnvironment.DeviceMgr is _3S.ElreVia.DeviceObject.IDeviceManagerMessageStorage)
				(APEnvironment.DeviceMgr as _3S.ElreVia.DeviceObject.IDeviceManagerMessageStorage).AddMessage(GetIoApplication(hostGuid), hostGuid, TypeGuid, message);
			else
				APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, message);
		}

		/// <summary>
		/// In the fallback path the whole Sercos message category is cleared, not only the messages
		/// of one host.
		/// </summary>
		internal static void ClearMessages(Guid hostGuid)
		{
			if(APEnvironment.DeviceMgr is _3S.ElreVia.DeviceObject.IDeviceManagerMessageStorage)
				(APEnvironment.DeviceMgr as _3S.ElreVia.DeviceObject.IDeviceManagerMessageStorage).ClearMessages(GetIoApplication(hostGuid), hostGuid, TypeGuid);
			else
				APEnvironment.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);
		}

		/// <summary>
		/// Turns every entry of the two duplicate tables into a warning under the host. It clears
		/// only when both tables are empty; both CheckData variants clear the master's messages
		/// before calling it anyway.
		/// </summary>
		private void ShowErrors(Guid hostGuid)
		{
			if (_htDoubleTopologicalAddress.Count == 0 && _htDoubleSercosAddress.Count == 0)
			{
				ClearMessages(hostGuid);
			}

			if (_htDoubleTopologicalAddress.Count > 0)
			{
				foreach (DictionaryEntry DaEntry in _htDoubleTopologicalAddress)
				{
					try
					{
						// Keys were added as uint by GetSlaveData. A failure on one entry is
						// swallowed, so the remaining entries are still reported.
						uint key = (uint)DaEntry.Key;
						// The text is the formatted error for the address, then " : ", then the
						// comma-joined device names; for key 5 with A and B it ends in " : A, B".
						string strMessage = string.Format(strings.ErrorTopologicalAddressDouble, key) + " : " + DaEntry.Value;
						Guid slaveGuid = Guid.Empty;
						if (_htDoubleTopologicalObjectGuid.Contains(key))
							slaveGuid = (Guid)_htDoubleTopologicalObjectGuid[key];
						Sercos3Message message = new Sercos3Message(strMessage, _3S.ElreVia.Core.Messages.Severity.Warning, slaveGuid, 0);
						AddMessage(hostGuid, message);
					}
					catch { }
				}
			}

			if (_htDoubleSercosAddress.Count > 0)
			{
				foreach (DictionaryEntry DaEntry in _htDoubleSercosAddress)
				{
					try
					{
						uint key = (uint)DaEntry.Key;
						string strMessage = string.Format(strings.ErrorSercosAddressDouble, key) + " : " + DaEntry.Value;
						Guid slaveGuid = Guid.Empty;
						if (_htDoubleSercosObjectGuid.Contains(key))
							slaveGuid = (Guid)_htDoubleSercosObjectGuid[key];
						Sercos3Message message = new Sercos3Message(strMessage, _3S.ElreVia.Core.Messages.Severity.Warning, slaveGuid, 0);
						AddMessage(hostGuid, message);
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Walks up the parent chain from the slave. It returns the device of a parent explicit
		/// connector whose module type is the master type, a parent device of master type, or a
		/// parent device whose identification type is 0x1000. It returns null when a root is
		/// reached without a match or a parent cannot be read.
		/// </summary>
		public static IDeviceObject GetMasterDevice(IDeviceObject slavedevice)
		{
			IMetaObject mo = slavedevice.MetaObject;
			while (mo != null && mo.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject parentmo = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
				if (parentmo != null)
				{
					IDeviceObject parentDevice = null;
					// Exceptions while inspecting one parent are swallowed, and the walk continues
					// with that parent's own parent.
					try
					{
						if (parentmo.Object is IExplicitConnector)
						{
							IExplicitConnector parentConn = parentmo.Object as IExplicitConnector;
							if (parentConn != null && parentConn.ModuleType == Sercos3Constants.SERCOSMASTER_TYPE)
							{
								parentDevice = ((IConnector)parentConn).GetDeviceObject();
								return parentDevice;
							}
						}
						if (parentmo.Object is IDeviceObject)
						{
							parentDevice = parentmo.Object as IDeviceObject;
							if (parentDevice != null && parentDevice.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
							{
								return parentDevice;
							}
							// For identification type 0x1000 the device is returned whether or not
							// one of its connectors has the master module type.
							if (parentDevice != null && parentDevice.DeviceIdentification.Type == 0x1000)
							{
								foreach (IConnector conn in parentDevice.Connectors)
									if (conn.ModuleType == Sercos3Constants.SERCOSMASTER_TYPE)
										return parentDevice;
								
								return parentDevice;
							}

						}
					}
					catch { }
				}
				// When the parent could not be read, mo becomes null and the loop ends with a null
				// result.
				mo = parentmo;
			}

			return null;
		}

		/// <summary>
		/// Returns an unused Sercos address for a slave by checking all existing slaves
		/// </summary>
		/// <param name="slavedevice">The device to get the address for</param>
		/// <returns>An unused sercos address referring to the slave</returns>
		public uint GetUnusedSercosAddress(IDeviceObject slavedevice)
		{
			// Rebuilds the tables from the slave's master first; any failure, or a master that is
			// not of master type, leaves the tables from the previous call in place.
			try
			{
				IDeviceObject masterdev = GetMasterDevice(slavedevice);
				if (masterdev != null)
				{
					GetSlaveData(masterdev);
				}
			}
			catch { }

			// The lowest address from 1 to 65535 that no scanned slave (the new one included) uses;
			// 1 when no slave was scanned.
			if (_htSercosAddress.Count > 0)
			{	// try to get a free address
				// Example: with addresses 1, 2 and 4 in use the result is 3. If every value up to
				// 65535 is taken, the loop ends and 1 is returned.
				for (uint addr = 1; addr <= 65535; ++addr)
				{
					if (!_htSercosAddress.ContainsKey(addr))
					{
						return addr;
					}
				}
			}
			return 1; // no previous value or last is in use
		}

		/// <summary>
		/// Returns an unused Topological address for a slave by checking all existing slaves
		/// </summary>
		/// <param name="slavedevice">The device to get the address for</param>
		/// <returns>An unused topological address referring to the slave</returns>
		public uint GetUnusedTopologicalAddress(IDeviceObject slavedevice)
		{
			try
			{
				IDeviceObject masterdev = GetMasterDevice(slavedevice);
				if (masterdev != null)
				{
					GetSlaveData(masterdev);
				}
			}
			catch { }

			// Same search over topological addresses. When collection was skipped (classic mode,
			// hidden topology or index-based topology), the table is empty and the result is 1.
			if (_htTopologicalAddress.Count > 0)
			{	// try to get a free address
				for (uint addr = 1; addr <= 65535; ++addr)
				{
					if (!_htTopologicalAddress.ContainsKey(addr))
					{
						return addr;
					}
				}
			}
			return 1; // no previous value or last is in use
		}

		/// <summary>
		/// Handles an object added to the primary project. It first queues module changes. Then,
		/// outside undo and redo, it gives a new slave the lowest free Sercos and topological
		/// addresses, unless automatic addressing is suppressed or the slave was pasted or imported
		/// from PLCopen XML.
		/// </summary>
		private void ObjectMgr_ObjectAdded(object sender, _3S.ElreVia.Core.Objects.ObjectEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null ||
				e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;
			// CheckModuleChange runs before the undo check, so module changes are queued even
			// during undo and redo.
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid);
			try
			{
				IUndoManager objectMgrUndoManager = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle);
                if (objectMgrUndoManager != null)
				{
					if (objectMgrUndoManager.InRedo || objectMgrUndoManager.InUndo)
						return;
				}
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					bool bIsTypeSlave = true;
					CheckDeviceProperties(mos, ref bIsTypeSlave, Sercos3Constants.SERCOSSLAVE_TYPE);
					if (bIsTypeSlave)
					{
						// With automatic addressing suppressed, an added slave keeps whatever
						// addresses its parameters already hold.
						if (SercosIIIAdaption.SuppressAutomaticAddressing)
							return;

						// set sercos address automatically
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
						if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
						{
							IDeviceObject device = (IDeviceObject)mo.Object;
							if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
							{
								// Pasted objects and PLCopen XML imports keep the addresses they
								// bring along.
								if (e is ObjectAddedEventArgs && ((ObjectAddedEventArgs)e).PastedObject != null)
									return;
								if (APEnvironment.DeviceMgr.IsPLCOpenXMLImport)
									return;
							
								// When the master assigns topology addresses by index, no
								// topological address is written to the slave.
								bool bUseTopologicalAddress = Sercos3ConfigHelper.TopologyAddressByIndex(GetMasterDevice(device));

								// Both values are computed once, before any connector is touched,
								// so every connector written below receives the same pair.
								uint newTopAddr = GetUnusedTopologicalAddress(device);
								uint newSercosAddr = GetUnusedSercosAddress(device);
								foreach (IConnector connector in device.Connectors)
								{
									if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS)
										|| connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
									{
										IMetaObject modifymo = null;
										try
										{
											// The object is opened for modification once for each
											// connector of the read copy that has an address
											// parameter; each time, all connectors of the
											// modifiable copy are written.
											modifymo = APEnvironment.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
											if (modifymo != null && modifymo.IsToModify && modifymo.Object is IDeviceObject)
											{
												foreach (IConnector conn in ((IDeviceObject)modifymo.Object).Connectors)
												{
													IParameter modifyparam = null;
													if (conn.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
													{
														modifyparam = conn.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS);
														if (modifyparam != null)
															modifyparam.Value = newSercosAddr.ToString();
													}
													// The topological address is written only outside
													// classic mode and without index-based topology;
													// when the adaption hides topology addresses, the
													// parameter is removed instead.
													if (!_bClassicAddressMode && !bUseTopologicalAddress && conn.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
													{
														if (!SercosIIIAdaption.HideTopologyAddress)
														{
															modifyparam = conn.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
															if (modifyparam != null)
																modifyparam.Value = newTopAddr.ToString();
														}
														else
														{
															conn.HostParameterSet.RemoveParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
														}
													}
												}
											}
										}
										catch { }
										finally
										{
											// The object opened for modification is always handed
											// back through SetObject, also after an exception.
											if (modifymo != null && modifymo.IsToModify)
												APEnvironment.ObjectMgr.SetObject(modifymo, true, null);
										}
									}
								}
							}
						}
					}
				}
			}
			catch { }
		}
		
		/// <summary>
		/// For a modified object in the primary project, module changes are queued first. The
		/// object's cache entry is then evicted so that GetSlaveData reads fresh parameters during
		/// the re-check that follows.
		/// </summary>
		private void OnObjectModified(object sender, _3S.ElreVia.Core.Objects.ObjectModifiedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null ||
				e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid);
			// Without this eviction the re-check would report the slave's old addresses.
			if (_htSercosData.Contains(e.ObjectGuid))
				_htSercosData.Remove(e.ObjectGuid);
			CheckData(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Only queues module changes; CheckModuleChange acts only while ExistsObject still reports
		/// the object.
		/// </summary>
		private void ObjectMgr_ObjectRemoving(object sender, _3S.ElreVia.Core.Objects.ObjectCancelEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null ||
				e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;
			CheckModuleChange(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Decides which devices need their connections regenerated and queues them through
		/// SetEndCompound: the parent of a module, a standalone slave itself, or every direct child
		/// of a master.
		/// </summary>
		private void CheckModuleChange(int nProjectHandle, Guid ObjectGuid)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					bool bIsTypeMaster = true, bIsTypeModule = true, bIsTypeSlave = true;
					CheckDeviceProperties(mos, ref bIsTypeMaster, Sercos3Constants.SERCOSMASTER_TYPE);
					CheckDeviceProperties(mos, ref bIsTypeSlave, Sercos3Constants.SERCOSSLAVE_TYPE);
					CheckDeviceProperties(mos, ref bIsTypeMaster, Sercos3Constants.SERCOSMODUL_TYPE);

					if (bIsTypeMaster | bIsTypeSlave | bIsTypeModule)
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
						if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
						{
							IDeviceObject device = (IDeviceObject)mo.Object;
							// A module is either of module type or of slave type with a module
							// identification; its parent object is queued rather than the module
							// itself.
							if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE
								|| (device.DeviceIdentification is _3S.ElreVia.Core.Device.IModuleIdentification 
								   && device.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE))
							{
								SetEndCompound(nProjectHandle, mo.ParentObjectGuid);
							}
							else if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
							{
								SetEndCompound(nProjectHandle, mo.ObjectGuid);
							}
							else if (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
							{
								// A changed master queues all of its direct children, since each
								// child's connections are built from the master's settings.
								foreach (Guid childGuid in mo.SubObjectGuids)
								{
									SetEndCompound(nProjectHandle, childGuid);
								}
							}
						}
					}
				}
			}
		}

		#region compound action

		/// <summary>
		/// Undo manager of the project last passed to SetEndCompound; EndActions uses it for its
		/// compound action and to remove the event handlers.
		/// </summary>
		private IUndoManager2 _undoMgr;
		/// <summary>
		/// True while a deferred run waits on undo manager events or an immediate EndActions is
		/// running; it keeps the events from being hooked twice and blocks nested immediate runs.
		/// </summary>
		private bool _bUndoActive = false;
		/// <summary>
		/// Records whether the deferral began inside undo or redo; in that case EndActions does not
		/// open its own compound action.
		/// </summary>
		private bool _bIsInUndoRedo = false;

		/// <summary>
		/// Queues a guid for regeneration. During a compound action, undo or redo, the undo manager
		/// events are hooked once and the work is deferred until that action ends. Otherwise
		/// EndActions runs immediately, guarded by _bUndoActive.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid)
		{
			_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle) as IUndoManager2;
			// A guid already queued keeps the project handle recorded when it was first added.
			if (!_guidList.ContainsKey(ObjectGuid))
				_guidList.Add(ObjectGuid, iProjectHandle);
			// The undo manager is re-read on every call, so the one in use is always the one for
			// the last project handle passed in.
			if (_undoMgr != null && (_undoMgr.InCompoundAction || _undoMgr.InRedo || _undoMgr.InUndo))
			{
				_bIsInUndoRedo = _undoMgr.InUndo | _undoMgr.InRedo;
				if (!_bUndoActive)
				{
					_undoMgr.AfterEndCompoundAction += new EventHandler(_undoMgr_AfterEndCompoundAction);
					_undoMgr.ActionUndone += new UndoEventHandler(_undoMgr_ActionUndone);
					_undoMgr.ActionRedone += new UndoEventHandler(_undoMgr_ActionRedone);
				}
				_bUndoActive = true;
				return;
			}
			// When a run is already pending or in progress, the guid just stays queued and that
			// run handles it.
			if (!_bUndoActive)
			{
				_bUndoActive = true;
				try
				{
					EndActions();
				}
				finally
				{
					_bUndoActive = false;
				}
			}
		}

		private void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
		{
			EndActions();
		}

		private void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
		{
			EndActions();
		}

		private void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
		{
			EndActions();
		}

		/// <summary>
		/// Regenerates every queued device inside one compound action, except during undo and redo.
		/// A device not open in an editor is rebuilt only if CheckConnections reports a change, and
		/// the stored object is then replaced or regenerated and written back. A device open in an
		/// IDeviceEditorFrame is regenerated through the editor, which is then saved.
		/// </summary>
		private void EndActions()
		{
			// Read once into a local so that beginning and ending the compound action follow the
			// same decision.
			bool bIsInRedoUndo = _bIsInUndoRedo;
			try
			{
				if (_guidList.Count > 0)
				{
					// AfterEndCompoundAction is removed here only when something was queued; the
					// undone and redone handlers are removed at the end of every run.
					_undoMgr.AfterEndCompoundAction -= new EventHandler(_undoMgr_AfterEndCompoundAction);
					if (!bIsInRedoUndo)
					{
						// Groups all regenerations into one undo step named SercosEndAction.
						_undoMgr.BeginCompoundAction("SercosEndAction");
					}
					foreach (KeyValuePair<Guid, int> item in _guidList)
					{
						IMetaObject mo = null;
						bool bSuccess = true;
						IEditor[] editor = APEnvironment.Engine.EditorManager.GetEditors(item.Value, item.Key);
						IEditor e = null;
						// Only the first editor for the object is used.
						if (editor != null && editor.Length > 0)
						{
							e = editor[0];
						}
						if (e == null)
						{
							try
							{
								if (APEnvironment.ObjectMgr.ExistsObject(item.Value, item.Key))
								{
									mo = APEnvironment.ObjectMgr.GetObjectToRead(item.Value, item.Key);
									IDeviceObject newDevice;
									if (CheckConnections(mo.Object as IDeviceObject, out newDevice))
									{
										mo = APEnvironment.ObjectMgr.GetObjectToModify(item.Value, item.Key);
										if (mo != null)
										{
											// ReplaceObject installs the clone that
											// CheckConnections already regenerated; without
											// IMetaObject2, the modifiable object is regenerated
											// in place.
											if (mo is IMetaObject2)
												(mo as IMetaObject2).ReplaceObject(newDevice);
											else
												GenerateConnections(mo.Object as IDeviceObject);
										}
									}
								}
							}
							catch
							{
								// A failure makes SetObject receive false for the object opened
								// for modification.
								bSuccess = false;
							}
							finally
							{
								if (mo != null && mo.IsToModify)
									APEnvironment.ObjectMgr.SetObject(mo, bSuccess, e);
							}
						}
						else
						{
							if (e is IDeviceEditorFrame)
							{
								IDeviceObject newDevice = null;
								IDeviceObject device = ((IDeviceEditorFrame)e).GetDeviceObject(false);
								// The editor's device is first read without modification; only if
								// regeneration would change something is the modifiable device
								// fetched, regenerated and the editor saved.
								if (CheckConnections(device, out newDevice))
								{
									device = ((IDeviceEditorFrame)e).GetDeviceObject(true);
									if (device != null)
										GenerateConnections(device);
									e.Save(true);
								}
							}
						}
					}
				}
			}
			catch { }
			finally 
			{
				if (!bIsInRedoUndo)
				{
					// The compound action is ended even when the loop threw, because the exception
					// is swallowed before this finally block runs.
					_undoMgr.EndCompoundAction();
				}
			}
			// The queue is cleared only while _bUndoActive is set, which holds both for a deferred
			// run and for the immediate run started by SetEndCompound.
			if (_bUndoActive)
			{
				_guidList.Clear();
				_bUndoActive = false;
			}
			_undoMgr.ActionUndone -= new UndoEventHandler(_undoMgr_ActionUndone);
			_undoMgr.ActionRedone -= new UndoEventHandler(_undoMgr_ActionRedone);
		}

		/// <summary>
		/// Clones the slave's meta object, regenerates connections on the clone and compares host
		/// parameters connector by connector. It returns true on any difference in parameter count,
		/// identifier, bit size or value text, or on any exception. newDeviceObject is the
		/// regenerated clone, or null when the clone holds no device. Example: equal counts but a
		/// changed connection length value returns true.
		/// </summary>
		internal static bool CheckConnections(IDeviceObject slaveDevice, out IDeviceObject newDeviceObject)
		{
			bool bResult = false;
			newDeviceObject = null;
			// Regeneration works on the clone, so the original stays unchanged for the comparison.
			IMetaObject mo = (slaveDevice.MetaObject as ICloneable).Clone() as IMetaObject;
			if (mo != null && mo.Object is IDeviceObject)
			{
				newDeviceObject = mo.Object as IDeviceObject;
				GenerateConnections(newDeviceObject);

                try
				{
					for (int iConn = 0; iConn < slaveDevice.Connectors.Count; iConn++)
					{
						IConnector oldConn = slaveDevice.Connectors[iConn];
						IConnector newConn = newDeviceObject.Connectors[iConn];
						// A different parameter count on any connector counts as a change without
						// comparing single parameters.
						if (oldConn.HostParameterSet.Count == newConn.HostParameterSet.Count)
						{
							for (int iParam = 0; iParam < oldConn.HostParameterSet.Count; iParam++)
							{
								IDataElement je = oldConn.HostParameterSet[iParam];
								IDataElement mod = newConn.HostParameterSet[iParam];
								if (je.Identifier != mod.Identifier || je.GetBitSize() != mod.GetBitSize() || je.Value != mod.Value)
								{
									bResult = true;
									break;
								}
							}
						}
						else
						{
							bResult = true;
							break;
						}
					}
				}
				catch
				{
					bResult = true;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Rebuilds the connection-related host parameters of every slave-type connector from the
		/// SCI export data. This covers connection structs and lists, safety SMP connection
		/// parameters, the phase-2 IDN items for SMP containers (IDN 1101 and 1830), oversampling
		/// items (IDN 1150) and the module diagnosis IO mapping.
		/// </summary>
		internal static void GenerateConnections(IDeviceObject slaveDevice)
		{
			if (slaveDevice != null)
			{
				// A device with no slave-type connector is left unchanged.
				bool bSlaveOnly = true;
				foreach (IConnector con in slaveDevice.Connectors)
				{
					if (con.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
						bSlaveOnly = false;
				}
				if (bSlaveOnly)
					return;
				// The exporter locates the master of this device and reads its settings before the
				// slave's SCI data is gathered.
				ConfigExportSCIXML exporter = new ConfigExportSCIXML();
				IDeviceObject master = exporter.GetMasterDevice(slaveDevice.MetaObject.ObjectGuid);
				SCI.masterType master_mt = new PELTELOR.ElreVia.DeviceEditorSercos3.SCI.masterType();
				exporter.GetMasterSettings(master, master_mt);

				Sercos3SlaveData data = exporter.GetSlaveData(slaveDevice, false);
				bool bHasFixedConfig = false;
				// The slave has a fixed configuration when any SCP type, masked with SCP_MASK,
				// equals SCP_FIXCFG; the flag is passed on to GenerateSlaveConnections.
				foreach (uint scpType in data.scptypes)
				{
					if ((scpType & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
						bHasFixedConfig = true;
				}
				Sercos3XMLFileHelper xmlfilehelper = null;
				// The XML file helper is created only when the slave data lists IEC module ids.
				if (data.liIecModIds.Count > 0)
					xmlfilehelper = new Sercos3XMLFileHelper(slaveDevice);

				exporter.GenerateSlaveConnections(data, bHasFixedConfig, true, xmlfilehelper);
				foreach (IConnector connector in slaveDevice.Connectors)
				{
					if (connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
					{
						IParameterSet2 parameterSet = null;
						IStringTable stringTable = null;
						IParameter param = null;
						try
						{
							parameterSet = (IParameterSet2)connector.HostParameterSet;
							stringTable = parameterSet.StringTable;
						}
						catch
						{
						}
						// Every parameter created below goes into the "Connections" section, which
						// is created if it is missing.
						IParameterSection2 section = SectionHelper.GetOrCreateSection(parameterSet, null, "Connections");
						if (parameterSet.Contains(Sercos3Constants.NUMBEROFCONNECTIONS))
							param = parameterSet.GetParameter(Sercos3Constants.NUMBEROFCONNECTIONS);
						else
						{
							IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, "Number of Connections");
							IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
							param = parameterSet.AddParameter(Sercos3Constants.NUMBEROFCONNECTIONS, name, desc,
								AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD", section);
						}
						if (param != null)
						{
							uint currentNumberOfConnections;
							uint.TryParse(param.Value, out currentNumberOfConnections);

							// When fewer connections are needed than are stored, the entries from
							// the new count up to the old count are removed. Example: 5 stored and
							// 3 needed removes FIRSTCONNECTION+3 and +4 together with their list
							// parameters.
							if (currentNumberOfConnections > data.connections.Count)
							{
								for (uint iOldCon = (uint)data.connections.Count; iOldCon < currentNumberOfConnections; ++iOldCon)
								{
									if (parameterSet.Contains(Sercos3Constants.FIRSTCONNECTION + iOldCon))
										parameterSet.RemoveParameter(Sercos3Constants.FIRSTCONNECTION + iOldCon);
									if (parameterSet.Contains(Sercos3Constants.FIRSTCONNECTIONLIST + iOldCon))
										parameterSet.RemoveParameter(Sercos3Constants.FIRSTCONNECTIONLIST + iOldCon);
								}
							}

							// The connection count is stored as decimal text.
							param.Value = "" + data.connections.Count;
						}
						// The stored connections are read before the loop below overwrites them,
						// so the lengths of SMP containers that are already configured can be
						// reused.
						List<SMPConnection> liAlreadyConfigured = LoadConnections(connector);
						SCPType scptype = null;
						// An SCP type from the XML file is used only when safety connections exist
						// and the number of stored connections differs from the new count.
						if (data.liSafetyConnection.Count > 0 && liAlreadyConfigured.Count != data.connections.Count		// no safety connections wanted OR already safety connections exist OR module with ID
							&& xmlfilehelper.SCPType != null && xmlfilehelper.SCPType.Length > 0)
						{
							scptype = xmlfilehelper.SCPType[0];		// The scptype is only valid as long as we do not support special fixed cfg modules
						}
						int iConfigured = 0;
						int iconn = 0;
						List<IDNITEM> liSMPCyclics = new List<IDNITEM>();
						foreach (SCI.connection scp in data.connections)
						{
							bool bProducer = true;
							// A producer address text of "65535" marks a consumer connection; the
							// telegram type is then 1, and 2 for a producer.
							if (scp.producer.SERCOSaddress == "65535")
									bProducer = false;
							param = null;

							if (parameterSet.Contains(Sercos3Constants.FIRSTCONNECTION + (uint)iconn))
								param = (IParameter)parameterSet.GetParameter(Sercos3Constants.FIRSTCONNECTION + (uint)iconn);
							else
							{
								IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, "Connections " + (iconn + 1));
								IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
								try
								{
									param = parameterSet.AddParameter(Sercos3Constants.FIRSTCONNECTION + (uint)iconn, 
										name, desc, 
										AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "localTypes:StructConnection", section);
								}
								catch { }
							}

							if (param != null)
							{
								// Each sub element is written only when the connection struct type
								// defines it.
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_TELEGRAMTYPE))
								{
									string stValue;
									if (bProducer)
										stValue = "2";
									else
										stValue = "1";
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_TELEGRAMTYPE].Value = stValue;
								}
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNECTIONINSTANCE))
								{
									// The connection instance and the allowed data losses are
									// fixed at 16#FFFF; the connection number and the producer
									// cycle time are fixed at 0.
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNECTIONINSTANCE].Value = "16#FFFF";
                                }
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONSETUP))
								{
									// The setup is written as an IEC hex literal; a setup of
									// 0x8000 becomes "16#8000".
									string stValue;
									if (bProducer)
										stValue = "16#" + scp.producer.setup.ToString("X");// Producer
									else
										stValue = "16#" + scp.consumerCollection[0].setup.ToString("X");// Consumer
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONSETUP].Value = stValue;
								}
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNBR))
								{
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNBR].Value = "0";
								}
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH))
								{
                                        uint uiActualDataLength = scp.actualDataLength;
										SCI.idnListType idnlist = null;
										EIDN temp = new EIDN();
										// The producer's IDN list is used when it is non-empty,
										// otherwise the first consumer's list.
										if (scp.producer.idnList.Count > 0)
											idnlist = scp.producer.idnList;
										else
											idnlist = scp.consumerCollection[0].idnList;
										// A stored connection whose list holds the binary form of
										// an IDN 1101 entry of this connection gives its stored
										// length, which is also written back to scp. The break
										// leaves only the innermost loop, so a later match
										// overwrites an earlier one.
										bool bFound = false;
										foreach (SMPConnection smp in liAlreadyConfigured)
										{
											foreach (uint temb in smp.liConnections)
											foreach (string idn in idnlist)
											{
												temp.Parse(idn);
												if (temb == temp.Bin && temp.uiIDN == Sercos3Constants.IDN1101)
												{
													uiActualDataLength = smp.uiLengthOfConnection;
													scp.actualDataLength = uiActualDataLength;
													bFound = true;
													break;
												}

											}
										}
									// Without a stored match, the next container of the SCP type
									// gives the length MaxLengthOfContainer + 2. iConfigured
									// advances across connections, so consecutive SMP connections
									// use consecutive containers; a container maximum of 20 gives
									// 22.
									if (!bFound)
									{
										foreach (string idn in idnlist)
										{
											temp.Parse(idn);
											if (temp.uiIDN == Sercos3Constants.IDN1101 && scptype != null && scptype is SubDeviceTypeSCP)
											{
												SubDeviceTypeSCP scpt = scptype as SubDeviceTypeSCP;
												if (scpt.Classes != null && scpt.Classes.SercosMessagingProtocol != null && scpt.Classes.SercosMessagingProtocol.Container.Length > iConfigured)
												{
													SCP_SMP_StructureTypeContainer container = scpt.Classes.SercosMessagingProtocol.Container[iConfigured];
													uiActualDataLength = container.MaxLengthOfContainer + 2;	// 2 bytes control word
													scp.actualDataLength = uiActualDataLength;
													++iConfigured;
													break;
												}
											}
										}
									}
									// For the first IDN 1101 entry, an init table of uiSmpSize + 4
									// bytes is built, with the size in bytes 0-1 and again in
									// bytes 2-3, low byte first, and the rest zero. Example:
									// length 22 gives size 20 and 24 bytes starting 0x14, 0x00,
									// 0x14, 0x00.
									foreach (string idn in idnlist)
									{
										temp.Parse(idn);
										if (temp.uiIDN == Sercos3Constants.IDN1101)
										{
											uint uiSmpSize = scp.actualDataLength - 2;	// without size of control word
											byte[] inittab = new byte[uiSmpSize + 4];
											inittab[0] = (byte)uiSmpSize;
											inittab[1] = (byte)(uiSmpSize >> 8);
											// for C0, C1, C2, 0x83 (S0.1101 with EIDN encoding) this ist the inittab but needs not to be written to the module
											// for 0x87 it must be written to the module with 2x the size (=0x87) in the first bytes
											inittab[2] = (byte)uiSmpSize;
											inittab[3] = (byte)(uiSmpSize >> 8);

											string stInitTab = SercosPropritaryParameterSet.ConvertArrayToString(inittab, DisplayMode.Hexadecimal);

											// The item name carries the IDN's subindex, so each
											// SMP container gets its own entry.
											string name = string.Format("ListSmpContainer_S_0_1101_{0}_1", temp.uiSI);
											IDNITEM item = AddIDNItem(Sercos3Constants.IDN1101, temp.uiSI, 1, (uint)inittab.Length, name, stInitTab);
											liSMPCyclics.Add(item);

											break;
										}
									}


									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH].Value = uiActualDataLength.ToString();
                                }
								// A "ConLength" sub element, when present, receives
								// scp.actualDataLength, which the steps above may have updated.
								if (param.SubElements.Contains("ConLength"))
								{
									IDataElement varConLength = param.SubElements["ConLength"];
									varConLength.Value = scp.actualDataLength.ToString();
								}



								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_PRODUCERCYCLETIME))
								{
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_PRODUCERCYCLETIME].Value = "0";
								}
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ALLOWEDDATALOSSES))
								{
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ALLOWEDDATALOSSES].Value = "16#FFFF";
								}
								if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ASSIGNEDCONNECTION))
								{
									string stValue;
									if (bProducer)
										stValue = "16#" + scp.producer.assignedConnectionCapability.ToString("X");// Producer
									else
										stValue = "16#" + scp.consumerCollection[0].assignedConnectionCapability.ToString("X");// Consumer
									param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ASSIGNEDCONNECTION].Value = stValue;
								}
							}
							// The list parameter of this index is always removed first and
							// re-created below only when the setup bits qualify.
							param = null;
							if (parameterSet.Contains(Sercos3Constants.FIRSTCONNECTIONLIST + (uint)iconn))
								parameterSet.RemoveParameter(Sercos3Constants.FIRSTCONNECTIONLIST + (uint)iconn);
							// Because + binds tighter than &, the mask is 0x8010: a list is
							// written only when bit 15 is set and bit 4 is clear in the producer
							// setup or in the first consumer's setup. Example: 0x8000 qualifies,
							// 0x8010 does not.
							if ((scp.producer.setup & 0x0010 + 0x8000) == 0x8000 || (scp.consumerCollection.Count > 0 && (scp.consumerCollection[0].setup & 0x0010 + 0x8000) == 0x8000))
							{
								SCI.idnListType idnlist = null;
								if (scp.producer.idnList.Count > 0)
									idnlist = scp.producer.idnList;
								else
									idnlist = scp.consumerCollection[0].idnList;
								if (idnlist.Count > 0)
								{
									if (param == null)
									{
										// The array type matches the list length; three IDNs give
										// "std:ARRAY[0..2] OF DWORD".
										string stType = string.Format("std:ARRAY[0..{0}] OF DWORD", idnlist.Count > 0 ? idnlist.Count - 1 : 0);
										IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, "ConnectionList " + (iconn + 1));
										IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
										param = parameterSet.AddParameter(Sercos3Constants.FIRSTCONNECTIONLIST + (uint)iconn, name, desc,
											AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, stType, section);
									}
									if (param != null && idnlist.Count > 0)
									{
										// The value is a bracketed, comma-separated list of each
										// IDN's binary form as IEC hex literals.
										StringBuilder liIdn = new StringBuilder();
										liIdn.Append("[");
										bool bFirst = true;
										foreach (string idnstring in idnlist)
										{
											if (!bFirst)
												liIdn.Append(",");
											EIDN idn = new EIDN();
											idn.Parse(idnstring);
											liIdn.Append("16#" + idn.Bin.ToString("X"));
											bFirst = false;
										}
										liIdn.Append("]");
										param.Value = liIdn.ToString();
									}
								}
							}
							++iconn;
						}


						// An existing safety count parameter is removed when no safety connection
						// is needed, and param still refers to it so the branch below can read its
						// old count; one is created only when safety connections are needed.
						if (parameterSet.Contains(Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP))
						{
							param = parameterSet.GetParameter(Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP);
							if (data.liSafetyConnection.Count == 0)
							{
								parameterSet.RemoveParameter(Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP);
							}
						}
						else if (data.liSafetyConnection.Count > 0)
						{
							IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, "Number of Safety Connections SMP");
							IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
							param = parameterSet.AddParameter(Sercos3Constants.NUMBEROFSAFETYCONNECTIONSSMP, 
								name, desc,
								AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:UDINT", section);
						}

						Sercos3ConfigHelper helper = new Sercos3ConfigHelper(connector);
						if (data.liSafetyConnection.Count > 0)
						{
							if (param != null)
							{
								uint uiCurrent;
								uint.TryParse(param.Value, out uiCurrent);
								// Stale safety connection entries above the new count are removed
								// in the same way as ordinary connections.
								if (uiCurrent > data.liSafetyConnection.Count)
								{
									for (uint iOldCon = (uint)data.liSafetyConnection.Count; iOldCon < uiCurrent; ++iOldCon)
									{
										if (parameterSet.Contains(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iOldCon))
											parameterSet.RemoveParameter(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iOldCon);
									}
								}

								param.Value = "" + data.liSafetyConnection.Count;
							}
							int iSafetyConn = 0;
							foreach (SafetyConnectionSMP con in data.liSafetyConnection)
							{
								param = null;
								if (parameterSet.Contains(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + (uint)iSafetyConn))
									param = (IParameter)parameterSet.GetParameter(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + (uint)iSafetyConn);
								else
								{
									IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, "Safety Connection SMP " + (iSafetyConn + 1));
									IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
									try
									{
										param = parameterSet.AddParameter(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + (uint)iSafetyConn,
											name, desc, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "localTypes:Struct_SAFETY_CONNECTION_SMP", section);
									}
									catch { }
								}

								if (param != null)
								{ 
									if (param.SubElements.Contains(Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONIECMODID))
									{
										param.SubElements[Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONIECMODID].Value = con.uiIecModId.ToString();
									}
									SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONCYCLICIN, con.CyclicIn);
									SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONCYCLICOUT, con.CyclicOut);
									SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONACYCLICIN, con.AcyclicIn);
									SaveSmpSession(param, Sercos3DeviceDescriptionConverter.SERCOS_SMPSESSIONACYCLICOUT, con.AcyclicOut);
								}
								// Unless the slave uses SMP IO, eight IDN 1830 items are added per
								// safety connection. The subindex is the safety connection index
								// and the elements run from 1 to 8, with sizes 4, 2, 8, 6, 8, 6, 8
								// and 6.
								if (!data.bSmpIO)
								{
									// These are already the magic SMP parameters that have to be written into the module
									byte[] baTemp = BitConverter.GetBytes(con.CyclicIn.uiContainerIDN);
									string stValue = SercosPropritaryParameterSet.ConvertArrayToString(baTemp, DisplayMode.Hexadecimal);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 1, 4, "Cyclic SMP container (out)", stValue));

									baTemp = BitConverter.GetBytes(con.CyclicIn.uiSessionId);
									stValue = SercosPropritaryParameterSet.ConvertArrayToString(baTemp, DisplayMode.Hexadecimal);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 2, 2, "Cyclic SMP Session ID (out)", stValue));

									// Container IDNs pass through the uint overload (8 bytes) and
									// session ids through the ushort overload (6 bytes), which
									// matches the sizes given to AddIDNItem.
									stValue = CreateIDNList(con.CyclicOut.uiContainerIDN);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 3, 8, "List of cyclic SMP containers (in)", stValue));

									stValue = CreateIDNList(con.CyclicOut.uiSessionId);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 4, 6, "List of cyclic SMP Session IDs (in)", stValue));

									stValue = CreateIDNList(con.AcyclicOut.uiContainerIDN);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 5, 8, "List of UCM SMP containers (in)", stValue));

									stValue = CreateIDNList(con.AcyclicOut.uiSessionId);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 6, 6, "List of UCM SMP Session IDs (in)", stValue));

									stValue = CreateIDNList(con.AcyclicIn.uiContainerIDN);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 7, 8, "List of UCM SMP containers (out)", stValue));

									stValue = CreateIDNList(con.AcyclicIn.uiSessionId);
									liSMPCyclics.Add(AddIDNItem(Sercos3Constants.IDN1830, (uint)iSafetyConn, 8, 6, "List of UCM SMP Session IDs (out)", stValue));
								}
								++iSafetyConn;
							}
							// In the stored phase-2 list, every IDN 1830 and 1101 item is replaced
							// by the items freshly built for this connector.
							ArrayList al = helper.GetParametersPhase2();
							ArrayList alToSave = new ArrayList();
							foreach (IDNITEM idnitem in al)
							{
								if (idnitem.EIDN.uiIDN != Sercos3Constants.IDN1830 && idnitem.EIDN.uiIDN != Sercos3Constants.IDN1101)
									alToSave.Add(idnitem);
							}
							alToSave.AddRange(liSMPCyclics);
							helper.SaveParametersPhase2(connector, alToSave);
						}
						else
						{
							if (param != null)
							{
								uint iCurrent;
								uint.TryParse(param.Value, out iCurrent);
								for (uint iOldCon = 0; iOldCon < iCurrent; ++iOldCon)
								{
									if (parameterSet.Contains(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iOldCon))
										parameterSet.RemoveParameter(Sercos3Constants.FIRSTSAFETYCONNECTIONSSMP + iOldCon);
								}
							}
							// Without safety connections, the stored IDN 1830 and 1101 items are
							// dropped. bFoundAlready becomes false once any such item is found,
							// and only then is the list saved.
							ArrayList liAll = helper.GetParametersPhase2();
							ArrayList alToSave = new ArrayList();
							bool bFoundAlready = true;
							foreach (IDNITEM idnitem in liAll)
							{
								if (idnitem.EIDN.uiIDN != Sercos3Constants.IDN1830 && idnitem.EIDN.uiIDN != Sercos3Constants.IDN1101)
									alToSave.Add(idnitem);
								else
									bFoundAlready = false;
							}
							if (!bFoundAlready)
								helper.SaveParametersPhase2(connector, alToSave);
						}
						// When oversampling instances exist, stored IDN 1150 items are replaced by
						// data.liOvsParams.
						if (data.uiOVSInstanceCounter > 0)
						{
							ArrayList liAllOld = helper.GetParametersPhase2();
							ArrayList liListToSave = new ArrayList();

							foreach (IDNITEM ovs_item in liAllOld)
							{
								if (ovs_item.EIDN.uiIDN != Sercos3Constants.IDN1150)
									liListToSave.Add(ovs_item);
							}
							liListToSave.AddRange(data.liOvsParams);
							helper.SaveParametersPhase2(connector, liListToSave);
						}
						{
							ArrayList alFunctionGroups = new ArrayList();
							if (data.bModuleDiagnosis)
							{
								// One function group is created for each started block of 8
								// diagnosis bits; 20 bits give channel widths 8, 8 and 4. Both
								// mappings are built from the same list, which stays empty when
								// module diagnosis is off.
								for (int x = (int)data.uiNumberDiagnosisBits, j = 0; j < x; j += 8)
								{
									FunctionGroupItem fgItem = new FunctionGroupItem();
									fgItem.stName = "Module Diagnosis";
									fgItem.PDIn.uiChannelNbr = 1;
									int left = x - j;
									fgItem.PDIn.uiChannelWidth = left > 8 ? (ushort)8 : (ushort)left;
									fgItem.PDIn.stDataType = string.Empty;
									alFunctionGroups.Add(fgItem);
								}
							}
							Sercos3ConfigHelper.CreateIOMapping(connector, alFunctionGroups, ChannelType.Output);
							Sercos3ConfigHelper.CreateIOMapping(connector, alFunctionGroups, ChannelType.Input);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds an 8-byte list value with 0x04 in bytes 0 and 2 and the value in bytes 4-7 in the
		/// machine's byte order; bytes 1 and 3 stay zero.
		/// </summary>
		internal static string CreateIDNList(uint uiData)
		{
			byte[] baData = new byte[8];
			baData[0] = 0x04;
			baData[2] = 0x04;
			BitConverter.GetBytes(uiData).CopyTo(baData, 4);

			return SercosPropritaryParameterSet.ConvertArrayToString(baData, DisplayMode.Hexadecimal);
		}

		/// <summary>
		/// 6-byte counterpart for 16-bit values: 0x02 in bytes 0 and 2 and the value in bytes 4-5.
		/// </summary>
		internal static string CreateIDNList(ushort uiData)
		{
			byte[] baData = new byte[6];
			baData[0] = 0x02;
			baData[2] = 0x02;
			BitConverter.GetBytes(uiData).CopyTo(baData, 4);

			return SercosPropritaryParameterSet.ConvertArrayToString(baData, DisplayMode.Hexadecimal);
		}

		/// <summary>
		/// Creates a writable IDN item whose data type is a byte array of uiSize elements; a size
		/// of 4 gives "ARRAY [0..3] OF BYTE".
		/// </summary>
		internal static IDNITEM AddIDNItem(uint uiIDN, uint uiSI, uint uiSE, uint uiSize, string stName, string stValue)
		{
			IDNITEM item = new IDNITEM();
			item.EIDN = new EIDN();
			item.EIDN.uiIDN = uiIDN;
			item.EIDN.uiSI = uiSI;
			item.EIDN.uiSE = uiSE;
			item.bIsWritable = true;
			item.stDataType = string.Format("ARRAY [0..{0}] OF BYTE", uiSize - 1);
			item.ulSize = uiSize;
			item.stName = stName;
			item.stValue = stValue;
			return item;
		}

		/// <summary>
		/// Parses an IEC integer literal such as "16#FFFF" to 65535. A missing, empty, unparsable
		/// or out-of-range value yields 0.
		/// </summary>
		internal static ushort ParseSubElement16(IParameter param, string stIdentifier)
		{
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			if (param.SubElements.Contains(stIdentifier))
			{
				string stValue = param.SubElements[stIdentifier].Value;
				if (!string.IsNullOrEmpty(stValue))
				{
					try
					{
						object value;
						TypeClass typeClass;
						converter.GetInteger(stValue, out value, out typeClass);

						return Convert.ToUInt16(value);
					}
					catch { }
				}
			}
			return 0;
		}

		/// <summary>
		/// 32-bit counterpart of ParseSubElement16, with the same fallback to 0.
		/// </summary>
		internal static uint ParseSubElement32(IParameter param, string stIdentifier)
		{
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			if (param.SubElements.Contains(stIdentifier))
			{
				string stValue = param.SubElements[stIdentifier].Value;
				if (!string.IsNullOrEmpty(stValue))
				{
					try
					{
						object value;
						TypeClass typeClass;
						converter.GetInteger(stValue, out value, out typeClass);

						return Convert.ToUInt32(value);
					}
					catch { }
				}
			}
			return 0;
		}

		/// <summary>
		/// Rebuilds SMPConnection records from the stored connection parameters. Indices whose
		/// parameter is missing are skipped, so the list can be shorter than the stored count, and
		/// a missing or unparsable count yields an empty list.
		/// </summary>
		internal static List<SMPConnection> LoadConnections(IConnector con)
		{
			List<SMPConnection> liResult = new List<SMPConnection>();
			IParameter param;
			uint uiNumberOfConnections = 0;
			if (con.HostParameterSet.Contains(Sercos3Constants.NUMBEROFCONNECTIONS))
			{
				param = con.HostParameterSet.GetParameter(Sercos3Constants.NUMBEROFCONNECTIONS);
				if (!string.IsNullOrEmpty(param.Value))
					uint.TryParse(param.Value, out uiNumberOfConnections);
			}
			// lParameterID keeps the parameter id of each record, so a record stays linked to its
			// parameter even when earlier indices were skipped.
			for (uint iCon = 0; iCon < uiNumberOfConnections; ++iCon)
			{
				if (con.HostParameterSet.Contains(Sercos3Constants.FIRSTCONNECTION + iCon))
				{
					SMPConnection smp = new SMPConnection();
					param = con.HostParameterSet.GetParameter(Sercos3Constants.FIRSTCONNECTION + iCon);
					smp.lParameterID = Sercos3Constants.FIRSTCONNECTION + iCon;
					smp.uiTelegrampType = ParseSubElement32(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_TELEGRAMTYPE);
					smp.uiConnectionInstance = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNECTIONINSTANCE);
					smp.uiConnectionSetup = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONSETUP);
					smp.uiConnectionNumber = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONNBR);
					smp.uiLengthOfConnection = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_CONLENGTH);
					smp.uiProducerCycleTime = ParseSubElement32(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_PRODUCERCYCLETIME);
					smp.uiAllowedDataLosses = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ALLOWEDDATALOSSES);
					smp.uiAssignedConnection = ParseSubElement16(param, Sercos3DeviceDescriptionConverter.SERCOS_PARAMETER_ASSIGNEDCONNECTION);
					if (con.HostParameterSet.Contains(Sercos3Constants.FIRSTCONNECTIONLIST + iCon))
					{
						param = con.HostParameterSet.GetParameter(Sercos3Constants.FIRSTCONNECTIONLIST + iCon);
						if (!string.IsNullOrEmpty(param.Value))
							smp.liConnections.AddRange(Sercos3ConfigHelper.GetArrayValues(param.Value));
					}
					liResult.Add(smp);
				}
			}

			return liResult;
		}

		/// <summary>
		/// Reads a session's id and container IDN from a struct sub element; returns null when the
		/// sub element is missing.
		/// </summary>
		internal static SafetySMPSession LoadSmpSession(IParameter param, string stSubElement)
		{
			SafetySMPSession session = null;
			IDataElement element = param.SubElements[stSubElement];
			if (element != null)
			{
				session = new SafetySMPSession();
				IDataElement subelement = element.SubElements["SessionID"];
				if (subelement != null)
				{
					// ushort.TryParse leaves 0 when the text does not parse.
					ushort.TryParse(subelement.Value, out session.uiSessionId);
				}
				subelement = element.SubElements["ContainerIDN"];
				if (subelement != null)
				{
					try
					{
						IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
						TypeClass tc;
						object val;
						fromIEC.GetInteger(subelement.Value, out val, out tc);
						session.uiContainerIDN = Convert.ToUInt32(val);
					}
					catch { }
				}
			}

			return session;
		}

		/// <summary>
		/// Writes the session id as decimal text and the container IDN as a hexadecimal IEC UDINT
		/// literal; missing sub elements are skipped.
		/// </summary>
		internal static void SaveSmpSession(IParameter param, string stSubElement, SafetySMPSession session)
		{
			IDataElement element = param.SubElements[stSubElement];
			if (element != null)
			{
				IDataElement subelement = element.SubElements["SessionID"];
				if (subelement != null)
				{
					subelement.Value = session.uiSessionId.ToString();
				}
				IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
				subelement = element.SubElements["ContainerIDN"];
				if (subelement != null)
				{
					subelement.Value = toIEC.GetInteger(session.uiContainerIDN, TypeClass.UDInt);
				}
			}
		}
		#endregion compound action
		#region Compile
		/// <summary>
		/// Runs the full check for the application about to be compiled.
		/// </summary>
		private void OnCompile(object sender, _3S.ElreVia.Core.LanguageModel.CompileEventArgs e)
		{
			CheckData(e.ApplicationGuid);
		}
		#endregion
	}
	#endregion
}
