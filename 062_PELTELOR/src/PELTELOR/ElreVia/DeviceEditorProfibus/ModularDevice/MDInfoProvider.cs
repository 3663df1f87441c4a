/*
 * Builds a modular device profile of SDOs and PDOs for a Profibus DP master that is found below a
 * device's host connector. CreateProfile finds that master and adds fixed SDOs and a bus parameter
 * SDO for each DP master host connector. For each enabled slave it then adds parameter, prm-data
 * and cfg-data SDOs, the slave's input and output PDOs, a status word and a diagnostic flag. The
 * object works as its own factory, so CreateProfile fills the instance lists PDOs and SDOs and
 * returns this. PDOList and SDOList then expose those lists.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
	[TypeGuid("{06689729-B4B7-4562-8D2C-745C904BA88B}")]	
	public class MDInfoProvider : _3S.ElreVia.EthercatModularDevice.IModularDeviceProfileFactory, 
		                          _3S.ElreVia.EthercatModularDevice.IModularDeviceProfile
	{
		#region IModularDeviceProfile members
		public _3S.ElreVia.EthercatModularDevice.IModularDeviceProfile CreateProfile(_3S.ElreVia.DeviceObject.IDeviceObject device)
		{
			
			// When no matching master is found below the device, no profile is built and null is
			// returned.
			IDeviceObject dev = GetProfibusMaster(device);
			if (dev != null)
			{
				ProfibusData profibusData = new ProfibusData();
				
				foreach (IConnector con in dev.Connectors)
				{
					// Each DP master host connector adds its own two fixed SDOs and one bus
					// parameter SDO at 0xF800.
					if (con.ModuleType == ModuleTypeIds.DpMaster && con.ConnectorRole == ConnectorRole.Host)
					{
						//Data Area Layer
						SDO sdoProcessCfg = new SDO(0x1C1A, 0);
						sdoProcessCfg.Data = new byte[] { 0x03, 0x00, 0x01, 0x00, 0x00, 0x09, 0x3D, 0x00, 0x00, 0x00, 0x00, 0x00 };
						sdoProcessCfg.IsCompleteAccess = true;
						sdoProcessCfg.Type = EthercatType.Octet;
						// For Octet SDOs the bit size comes from the byte array length, so these
						// 12-byte arrays give 96.
						sdoProcessCfg.BitSize = GetBitSize(sdoProcessCfg);
						sdoProcessCfg.Name = "SM 2";
						SDOs.Add(sdoProcessCfg);
						//Wichtig weil sonst das Gerät nicht aufschwingt in der OP-Phase

						SDO sdoProcessCfg_2 = new SDO(0x1C1B, 0);
						sdoProcessCfg_2.Data = new byte[] { 0x03, 0x00, 0x22, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
						sdoProcessCfg_2.IsCompleteAccess = true;
						sdoProcessCfg_2.Type = EthercatType.Octet;
						sdoProcessCfg_2.BitSize = GetBitSize(sdoProcessCfg_2);
						sdoProcessCfg_2.Name = "SM 3";
						SDOs.Add(sdoProcessCfg_2);
						//Buserparameter Data
						DPBusParameterSet busParams = profibusData.LoadBusParameters(con);
                        // Sets bit 0 of bpFlag and clears pollTimeout on the loaded bus parameters
                        // before they are serialized into the SDO.
                        busParams.bpFlag |= 0x01;
                        busParams.pollTimeout = 0;
						SDO sdoBusParams = SDOBuilder.CreateSDO(0xF800, busParams, "DP Bus parameter set");
						SDOs.Add(sdoBusParams);
					}
				}

				//Data Area Layer Slaves
				PDO pdoSDP = new PDO(0x1A84);
				pdoSDP.Name = "Status DP Slaves";
				pdoSDP.IOType = EthercatPDOType.Inputs;
				List<SlaveConfig> slaves = profibusData.LoadSlaves(dev, true);
                // Counts enabled slaves only, so the object indices stay contiguous: disabled
                // slaves leave no gap.
                uint index = 0;
                foreach (SlaveConfig slaveConfig in slaves)
                {
                    if (slaveConfig.enabled)
                    {                        
                        //Diag-Hilfsvariablen
                        DictionaryObject diagWord = new DictionaryObject(0xF102, (ushort)(index + 1));//Diag Daten 0xF102:x
                        diagWord.Name = string.Format("Status Data Slave {0:000}", index);
                        diagWord.Type = EthercatType.Integer16;
                        diagWord.BitSize = 8;
                        pdoSDP.Entries.Add(diagWord);
						
                        // These fixed values overwrite the slave's communication parameters before
                        // they are serialized.
                        slaveConfig.comParameters.slaveType = 0;
                        slaveConfig.comParameters.addSLFlag = 0x01;
                        slaveConfig.comParameters.networkSegmentAddress = new byte[6];
                        slaveConfig.comParameters.diagUdpDelay = 0;
						slaveConfig.comParameters.parallelAoEServices = 5;
						slaveConfig.comParameters.c1Timeout = 1000;
                        // Each enabled slave gets a block of 16 object indices: slave 2 uses
                        // 0x8020 for parameters, 0x8021 for prm data and 0x8022 for cfg data.
                        SDO sdoSlaveData = SDOBuilder.CreateSDO(0x8000 + index * 16, slaveConfig.comParameters, string.Format("DP Slave Parameter Set Slave {0:000}", index));
                        ((byte[])sdoSlaveData.Data)[0] = 51; // klein halten, damit ins Sync-Frame gepasst
                        SDOs.Add(sdoSlaveData);

                        SDO sdoPrm = new SDO(0x8001 + index * 16, 0);
                        MemoryStream ms = new MemoryStream();
						// Written big-endian in this fixed order: station status, the two watchdog
						// factors, min Tsdr, ident number, group, user prm data, then each
						// module's userParam. The order is the byte layout of the SDO. Modules
						// with a null userParam add nothing.
						BigEndianBinaryWriter bw = new BigEndianBinaryWriter(new BinaryWriter(ms));

                        bw.Write(slaveConfig.slavePrmData.stationStatus);
                        bw.Write(slaveConfig.slavePrmData.wdFact1);
                        bw.Write(slaveConfig.slavePrmData.wdFact2);
                        bw.Write(slaveConfig.slavePrmData.minTsdr);
						bw.Write(slaveConfig.slavePrmData.identNumber);
						bw.Write(slaveConfig.slavePrmData.group);
                        bw.Write(slaveConfig.slavePrmData.userPrmData);
                        foreach (ModuleDevice module in slaveConfig.modules)
                        {
                            if (module.module.userParam != null)
                            {
                                bw.Write(module.module.userParam);
                            }
                        }
						sdoPrm.Data = ms.ToArray(); 
                        sdoPrm.IsCompleteAccess = true;
                        sdoPrm.Type = EthercatType.Octet;
                        sdoPrm.BitSize = GetBitSize(sdoPrm);
                        sdoPrm.Name = string.Format("DP PrmData Slave {0:000}", index);
                        SDOs.Add(sdoPrm);

                        MemoryStream mscfgData = new MemoryStream();
                        foreach (ModuleDevice module in slaveConfig.modules)
                        {
							// Concatenates the ioConfig bytes of every module in module order;
							// each module must have a non-null ioConfig.
							mscfgData.Write(module.module.ioConfig, 0, module.module.ioConfig.Length);
                        }
                        SDO sdoCfg = new SDO(0x8002 + index * 16, 0);
                        sdoCfg.Data = mscfgData.ToArray();
                        sdoCfg.IsCompleteAccess = true;
                        sdoCfg.Type = EthercatType.Octet;
                        sdoCfg.BitSize = GetBitSize(sdoCfg);
                        sdoCfg.Name = string.Format("DP CfgData Slave {0:000}", index);
                        SDOs.Add(sdoCfg);

                        CreateSlavePDO(slaveConfig, index);
                        ++index;
                    }
                }
                // One shared input PDO at 0x1A83 holds the diag flags of all enabled slaves.
                PDO diagPDO = new PDO(0x1A83);//Einheitlicher PDO für alle Slave-Diaginformationen
                diagPDO.Name = "DP Slaves Diag Flags";
                diagPDO.IOType = EthercatPDOType.Inputs;
                DictionaryObject dummy = new DictionaryObject();
                dummy.Name = "---";
                dummy.Type = EthercatType.Bool;
                dummy.BitSize = 1;//Pro Variable 1 Bit, da Diag-Flags

                //erstes Bit ist Dummy, muss aber sein, sonst zeigt der GW nach dem Speichern nichts an!                        
                diagPDO.Entries.Add(dummy);
                //slaveindex daher +1
                for (int i = 0; i < index; i++)
                {                        
                    DictionaryObject diagBit = new DictionaryObject(0xF103, (ushort)(i+1));//Diag Daten in Variablengruppe 0xF103:x
                    diagBit.Name = "DP Slave " + i.ToString() + " Diag Flag";
                    diagBit.Type = EthercatType.Integer8;
                    // GetBitSize maps Integer8 to 1, so each flag takes one bit.
                    diagBit.BitSize = GetBitSize(diagBit.Type);
                    diagPDO.Entries.Add(diagBit);
                }
                // Pads the dummy bit plus the flags to a 16-bit boundary. With 3 enabled slaves:
                // 16 - 4 % 16 = 12, so 1 + 3 + 12 = 16 bits.
                int quo = 16 - (int)(index + 1) % 16; 
                //Restbits auf volle 16 Bit auffüllen
                if (quo > 0)
                {
                    DictionaryObject diagBitRest = new DictionaryObject();
                    diagBitRest.Name = "---";
                    diagBitRest.Type = EthercatType.Bool;
                    diagBitRest.BitSize = (uint)quo;

                    diagPDO.Entries.Add(diagBitRest);
                }
                PDOs.Add(diagPDO);

				// Status entries are 8 bits each. An odd count of enabled slaves gets one extra
				// 8-bit entry, which makes the status PDO a whole number of 16-bit words.
				if (index % 2 == 1)
				{
					DictionaryObject dummy1 = new DictionaryObject();
					dummy1.Name = string.Format("---", index + 1);
					dummy1.Type = EthercatType.Integer16;
					dummy1.BitSize = 8;

					pdoSDP.Entries.Add(dummy1);
				}
				PDOs.Add(pdoSDP);

				return this;
			}
			return null;
		}
		
		public List<IPDO> PDOList
		{
			get { return PDOs; }
		}
		
		public List<ISDO> SDOList
		{
			get { return SDOs; }
		}
		#endregion

		/// <summary>
		/// Walks the host connectors of module type 257, then their adapters' modules. It returns
		/// the first module device with identification type 32 that has a host connector of module
		/// type 32. It returns null when nothing matches.
		/// </summary>
		private IDeviceObject GetProfibusMaster(IDeviceObject device)
		{
			int projectHandle = device.MetaObject.ProjectHandle;
			foreach (IConnector con in device.Connectors)
			{
				if (con.ModuleType == 257 && con.ConnectorRole == ConnectorRole.Host)
				{
					foreach (IAdapter adapter in con.Adapters)
					{
						foreach (Guid guidModule in adapter.Modules)
						{
							IDeviceObject3 devObj = DeviceUtil.GetDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidModule)) as IDeviceObject3;
							if (devObj != null && devObj.DeviceIdentification.Type == 32)
							{
								foreach (IConnector childCon in devObj.Connectors)
								{
									if (childCon.ConnectorRole == ConnectorRole.Host && childCon.ModuleType == 32)
									{
										return devObj;
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the input PDO (0x1A00 + slave index) and the output PDO (0x1600 + slave index) on
		/// demand, when the first module with that direction appears. A slave whose modules have no
		/// inputs or outputs gets no such PDO.
		/// </summary>
		private void CreateSlavePDO(SlaveConfig slaveConfig, uint slaveIndex)
		{
			ushort subIndex = 1; //starting with Nr 1
			PDO dataPdoIn = null;
			PDO dataPdoOut = null;
			uint totalInputSize = 0;
			uint totalOutputSize = 0;

			foreach (ModuleDevice device in slaveConfig.modules)
			{
				ModuleConfig module = device.module;
			    
				if (module.inputSize > 0)
				{
					if (dataPdoIn == null)
					{
						dataPdoIn = new PDO(0x1A00 + slaveIndex);
						dataPdoIn.Name = slaveConfig.name;
						dataPdoIn.IOType = EthercatPDOType.Inputs;
						PDOs.Add(dataPdoIn);
					}

					uint remaining = module.inputSize;
					bool first = false;
					while (remaining > 0)
					{
						// Splits a module's data into entries of at most 240 bits. Only the first
						// entry carries the index (0x6000 or 0x7000 + slave index × 16), the
						// subindex and the module name. For a size of 500 the entries are 240, 240
						// and 20, with the last two unnamed.
						uint element = Math.Min(remaining, 240);
						DictionaryObject dataObjIn = new DictionaryObject();
						if (!first)
						{
							dataObjIn.Index = (uint)(0x6000 + slaveIndex * 16);
                            dataObjIn.SubIndex = subIndex; 
                            dataObjIn.Name = device.name;
						}
						else
						{
							dataObjIn.Index = 0;
							dataObjIn.SubIndex = 0;
							dataObjIn.Name = "---";
						}
						dataObjIn.BitSize = element;
						totalInputSize += dataObjIn.BitSize;
						dataObjIn.Type = EthercatType.Octet;
						dataPdoIn.Entries.Add(dataObjIn);
						first = true;
                        remaining -= element;
					}
				}

				if (module.outputSize > 0)
				{
					if (dataPdoOut == null)
					{
						dataPdoOut = new PDO(0x1600 + slaveIndex);
						dataPdoOut.Name = slaveConfig.name;
						dataPdoOut.IOType = EthercatPDOType.Outputs;
						PDOs.Add(dataPdoOut);
					}
					uint remaining = module.outputSize;
					bool first = false;
					while (remaining > 0)
					{
						uint element = Math.Min(remaining, 240);
						DictionaryObject dataObjOut = new DictionaryObject();
						if (!first)
						{
							dataObjOut.Index = (uint)(0x7000 + slaveIndex * 16);
                            dataObjOut.SubIndex = subIndex;
                            dataObjOut.Name = device.name;
						}
						else
						{
							dataObjOut.Index = 0;
							dataObjOut.SubIndex = 0;
							dataObjOut.Name = "---";
						}
						dataObjOut.BitSize = element;
						totalOutputSize += dataObjOut.BitSize;
						dataObjOut.Type = EthercatType.Octet;
						dataPdoOut.Entries.Add(dataObjOut);
						first = true;
						remaining -= element;
					}
				}
                // The subindex advances for every module, even one without I/O, so subindices
                // follow the module position.
                subIndex++;
            }

			// Adds an 8-bit filler when the total is not a multiple of 16. A total of zero needs
			// no filler, so a PDO that was never created is not touched.
			if (totalInputSize % 16 > 0)
			{
				DictionaryObject dummy = new DictionaryObject(0, 0);
				dummy.Name = "---";
				dummy.Type = EthercatType.Integer16;
				dummy.BitSize = 8;
				dataPdoIn.Entries.Add(dummy);
			}

			if (totalOutputSize % 16 > 0)
			{
				DictionaryObject dummy = new DictionaryObject(0, 0);
				dummy.Name = "---";
				dummy.Type = EthercatType.Integer16;
				dummy.BitSize = 8;
				dataPdoOut.Entries.Add(dummy);
			}
		}

		private uint GetBitSize(ISDO sdo)
		{
			if (sdo.Type == EthercatType.Octet)
			{
				// An Octet SDO's size is its byte array length times 8; for this, Data must be a
				// byte array.
				return (uint)(((byte[])sdo.Data).Length * 8);
			}

			return GetBitSize(sdo.Type);
		}

		private uint GetBitSize(EthercatType ethercatType)
		{
			switch (ethercatType)
			{
				case EthercatType.Integer8:
                    return 1;
                case EthercatType.Bool:
                    return 1;
				case EthercatType.Integer16:
					return 8;
				case EthercatType.Integer32:
					return 16;
				case EthercatType.Real32:
					return 32;
				default:
					// Any type not listed throws, so a new EthercatType needs a case here before
					// it can be used.
					throw new Exception("Unkomw dataytew");
			}
		}
		
		#region Private members
		/// <summary>
		/// Filled only by CreateProfile and handed out directly by PDOList and SDOList.
		/// </summary>
		private List<IPDO> PDOs = new List<IPDO>();
		private List<ISDO> SDOs = new List<ISDO>();
		#endregion
	}
}
