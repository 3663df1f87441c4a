/*
 * Builds lists of IoChannel records, each holding an object identifier string, a mapped variable
 * and its type, by reading numbered host parameters of EtherCAT, CANopen and Sercos III
 * connectors. It also walks the connector tree to find EtherCAT slaves and the process-data
 * provider that recognizes a device. The channel readers share GetMappingAddress to pick between
 * the IEC address and a mapped variable name. They also share the identifier formatters, which
 * parse IEC literals through the language model's converter and fall back to 0 when parsing
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	internal static class DevHelpers
	{
		/// <summary>
		/// Parses an IEC integer literal through the converter and returns 0 when the result's text
		/// is not a valid ushort.
		/// </summary>
		private static ushort CvtUSINT(string s)
		{
			object value = null;
			TypeClass typeClass = default(TypeClass);
			APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(s, out value, out typeClass);
			ushort result;
			if (!ushort.TryParse(value.ToString(), out result))
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Returns the IEC address when there are no variable mappings or any mapping creates a
		/// variable. Otherwise it returns the variable of the first mapping with CreateVariable
		/// false, with its first dotted segment removed.
		/// </summary>
		private static string GetMappingAddress(IIoMapping iom)
		{
			if (IsMappedToProcessIoImage(iom))
			{
				return iom.IecAddress;
			}
			return DevHelpers.FormatMappedVar(Fun.Find((Fun1<IVariableMapping, bool>)((IVariableMapping vm) => !vm.CreateVariable), Fun.Cast<IVariableMapping>(iom.VariableMappings)).Variable);
		}

		/// <summary>
		/// Drops everything up to and including the first '.', so "App.PLC_PRG.x" becomes
		/// "PLC_PRG.x". Without a dot, IndexOf gives -1 and the whole string is returned.
		/// </summary>
		public static string FormatMappedVar(string mappedVar)
		{
			return mappedVar.Substring(mappedVar.IndexOf('.') + 1);
		}

		/// <summary>
		/// An empty mapping collection counts as mapped to the process image.
		/// </summary>
		private static bool IsMappedToProcessIoImage(IIoMapping iom)
		{
            if (iom.VariableMappings.Count != 0)
            {
                return Fun.Exists(Fun.Cast<IVariableMapping>(iom.VariableMappings), (Fun1<IVariableMapping, bool>)((IVariableMapping vm) => vm.CreateVariable));
            }
            return true;
		}

		/// <summary>
		/// Runs two passes. The first walks PDO parameters spaced ETX_RXPDO_INCREMENT apart and
		/// records the bit offset and size of each entry. The second walks the mapping parameters
		/// and attaches a mapping only where its running bit offset equals the next channel's
		/// recorded offset.
		/// </summary>
		public static IList<IoChannel> ETC_GetChannels(IConnector conETCDevice, uint uipnNoInOutputs, uint uipnPDOEntries, uint uipnETCMapping, bool bSoE)
		{
			int channelCount = 0;
			IParameter parameter = conETCDevice.HostParameterSet.GetParameter(uipnNoInOutputs);
			if (parameter != null)
			{
				// Caps how many PDO entries become channels and sizes the offset and size arrays.
				channelCount = int.Parse(parameter.Value);
			}
			int[] channelOffsets = new int[channelCount];
			int[] channelSizes = new int[channelCount];
			List<IoChannel> channels = new List<IoChannel>(channelCount);
			int pdoOffset = 0;
			int entryCount = 0;
			int bitOffset = 0;
			// Stops at the first PDO slot number that the host parameter set lacks.
			while (conETCDevice.HostParameterSet.Contains(uipnPDOEntries + pdoOffset))
			{
				IParameter pdoParameter = conETCDevice.HostParameterSet.GetParameter(uipnPDOEntries + pdoOffset);
				if (pdoParameter == null)
				{
					break;
				}
				ushort soeChannel = 0;
				if (bSoE)
				{
					// For SoE, the channel number is bits 12 to 14 of the PDO's index value; for
					// example 0x2000 gives (0x2000 >> 12) & 7 = 2.
					soeChannel = (ushort)((DevHelpers.CvtUSINT(pdoParameter.SubElements[SMConstants.ETC_PARAMETER_ENTRY_INDEX].Value) >> 12) & 7);
				}
				// A PDO whose sync manager value is -1 contributes no entries, but its slot is
				// still stepped over below.
				if (int.Parse(pdoParameter.SubElements[SMConstants.ETC_PARAMETER_PDO_SM].Value) != -1)
				{
					uint numberOfEntries = uint.Parse(pdoParameter.SubElements[SMConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES].Value);
					for (int i = 0; i < numberOfEntries; i++)
					{
						// Entry parameters start two numbers after their PDO parameter.
						IParameter entryParameter = conETCDevice.HostParameterSet.GetParameter(uipnPDOEntries + pdoOffset + i + 2L);
						// Reaching channelCount, or meeting an entry without index or subindex,
						// ends this PDO's entries.
						if (entryParameter == null || entryCount >= channelCount || entryParameter.SubElements[SMConstants.ETC_PARAMETER_ENTRY_INDEX] == null || entryParameter.SubElements[SMConstants.ETC_PARAMETER_ENTRY_SUBINDEX] == null)
						{
							break;
						}
						string index = entryParameter.SubElements[SMConstants.ETC_PARAMETER_ENTRY_INDEX].Value;
						IoChannel ioChannel = new IoChannel();
						if (bSoE)
						{
							ioChannel.sObject = DevHelpers.GenerateStandardIndexSubIndexStringSoE(soeChannel, index);
						}
						else
						{
							string subIndex = entryParameter.SubElements[SMConstants.ETC_PARAMETER_ENTRY_SUBINDEX].Value.PadLeft(2, '0');
							ioChannel.sObject = DevHelpers.GenerateStandardIndexSubIndexStringCANopen(index, subIndex, 0);
						}
						channels.Add(ioChannel);
						// Offsets accumulate across all PDOs; for example entry sizes 16 and 8
						// give offsets 0 and 16.
						channelOffsets[entryCount] = bitOffset;
						channelSizes[entryCount] = int.Parse(entryParameter.SubElements[SMConstants.ETC_PARAMETER_ENTRY_SIZE].Value);
						bitOffset += channelSizes[entryCount];
						entryCount++;
					}
				}
				pdoOffset += (int)SMConstants.ETX_RXPDO_INCREMENT;
			}
			// Second pass: mapping parameters are numbered uipnETCMapping + 1 onward, one per
			// configured channel.
			bitOffset = 0;
			int channelIndex = 0;
			for (int j = 0; j < channelCount; j++)
			{
				parameter = conETCDevice.HostParameterSet.GetParameter(uipnETCMapping + j + 1);
				// With mapping bit sizes 16 and 8, the running offsets 0 and 16 match the recorded
				// ones and both channels get mappings. A mapping whose offset matches no channel
				// is passed over.
				if (bitOffset == channelOffsets[channelIndex] && channelIndex < channels.Count)
				{
					channels[channelIndex].sMappedVar = DevHelpers.GetMappingAddress(parameter.IoMapping);
					channels[channelIndex].sMapVarType = parameter.GetTypeString();
					channelIndex++;
				}
				// Every mapping parameter advances the offset, matched or not.
				bitOffset += (int)parameter.GetBitSize();
			}
			return channels;
		}

		/// <summary>
		/// Scans up to 32 PDOs. In each PDO, consecutive parameter pairs (entry, entry + 1) are
		/// read until either number is missing. The first pass only counts pairs to size the list.
		/// </summary>
		public static IList<IoChannel> CAN_GetChannels(IConnector conCANDevice, uint uipnPDOEntries)
		{
			int channelCount = 0;
			for (uint pdo = 0u; pdo < 32; pdo++)
			{
				for (uint paramId = uipnPDOEntries + pdo * SMConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO; conCANDevice.HostParameterSet.Contains(paramId) && conCANDevice.HostParameterSet.Contains(paramId + 1); paramId += SMConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM)
				{
					channelCount++;
				}
			}
			List<IoChannel> channels = new List<IoChannel>(channelCount);
			int addedCount = 0;
			for (uint pdo = 0u; pdo < 32; pdo++)
			{
				for (uint paramId = uipnPDOEntries + pdo * SMConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO; conCANDevice.HostParameterSet.Contains(paramId) && conCANDevice.HostParameterSet.Contains(paramId + 1); paramId += SMConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM)
				{
					IoChannel ioChannel = new IoChannel();
					IParameter entryParameter = conCANDevice.HostParameterSet.GetParameter(paramId);
					if (entryParameter != null && entryParameter.SubElements[SMConstants.CAN_PARAMETER_ENTRY_INDEX] != null && entryParameter.SubElements[SMConstants.CAN_PARAMETER_ENTRY_SUBINDEX] != null)
					{
						// sObject stays null when the entry lacks its index or subindex
						// sub-element, but the channel is still added.
						ioChannel.sObject = DevHelpers.GenerateStandardIndexSubIndexStringCANopen(entryParameter.SubElements[SMConstants.CAN_PARAMETER_ENTRY_INDEX].Value, entryParameter.SubElements[SMConstants.CAN_PARAMETER_ENTRY_SUBINDEX].Value.PadLeft(2, '0'), 0);
					}
					// The parameter right after each entry holds its I/O mapping and type.
					IParameter mappingParameter = conCANDevice.HostParameterSet.GetParameter(paramId + 1);
					ioChannel.sMappedVar = DevHelpers.GetMappingAddress(mappingParameter.IoMapping);
					ioChannel.sMapVarType = mappingParameter.GetTypeString();
					channels.Add(ioChannel);
					addedCount++;
				}
			}
			return channels;
		}

		/// <summary>
		/// Reads one direction of a Sercos III module, chosen by xIn, walking its function groups
		/// in order. It stops once the configured number of input or output channels has been
		/// mapped.
		/// </summary>
		public static IList<IoChannel> sIII_GetChannels(IConnector conSercosIIIModule, bool xIn)
		{
			int channelCount = 0;
			IParameter parameter = conSercosIIIModule.HostParameterSet.GetParameter((!xIn) ? SMConstants.sIII_MAPNUMBEROFOUTPUTS : SMConstants.sIII_MAPNUMBEROFINPUTS);
			if (parameter != null)
			{
				channelCount = int.Parse(parameter.Value);
			}
			List<IoChannel> channels = new List<IoChannel>(channelCount);
			int mappedCount = 0;
			int functionGroupCount = 0;
			IParameter functionGroupCountParameter = conSercosIIIModule.HostParameterSet.GetParameter(SMConstants.sIII_NUMBEROFFUNCTIONGROUP);
			if (functionGroupCountParameter != null)
			{
				functionGroupCount = int.Parse(functionGroupCountParameter.Value);
			}
			int functionGroup = 0;
			while (functionGroup < functionGroupCount)
			{
				IParameter functionGroupParameter = conSercosIIIModule.HostParameterSet.GetParameter(SMConstants.sIII_FIRSTFUNCTIONGROUP + functionGroup);
				if (functionGroupParameter != null)
				{
					IDataElement dataElement = null;
					// A sub-element lookup that throws is treated like a missing one.
					try
					{
						dataElement = functionGroupParameter.SubElements[SMConstants.sIII_IDN];
					}
					catch
					{
					}
					if (dataElement != null)
					{
						IoChannel ioChannel = new IoChannel();
						ioChannel.sObject = dataElement.Value;
						dataElement = null;
						try
						{
							dataElement = functionGroupParameter.SubElements[(!xIn) ? SMConstants.sIII_OUTCHANNELWIDTH : SMConstants.sIII_INCHANNELWIDTH];
						}
						catch
						{
						}
						// Groups with zero width in this direction produce no channel.
						if (dataElement != null && uint.Parse(dataElement.Value) != 0)
						{
							dataElement = null;
							try
							{
								dataElement = functionGroupParameter.SubElements["CONFIGFG"];
							}
							catch
							{
							}
							// Missing config flags count as 0, so the group is kept.
							ulong configFlags = (dataElement != null) ? uint.Parse(dataElement.Value) : 0uL;
							// Bit 0 for outputs and bit 1 for inputs exclude the group from this
							// direction; a group without config flags is kept.
							if ((configFlags & (ulong)((!xIn) ? 1 : 2)) <= 0)
							{
								// Mapping parameters are consumed in order: the n-th kept group
								// uses the n-th mapping parameter after sIII_OUT or sIII_INP.
								IParameter mappingParameter = conSercosIIIModule.HostParameterSet.GetParameter(((!xIn) ? SMConstants.sIII_OUT : SMConstants.sIII_INP) + mappedCount);
								if (mappingParameter != null)
								{
									ioChannel.sMappedVar = DevHelpers.GetMappingAddress(mappingParameter.IoMapping);
									ioChannel.sMapVarType = mappingParameter.GetTypeString();
									channels.Add(ioChannel);
									mappedCount++;
									if (mappedCount >= channelCount)
									{
										break;
									}
								}
							}
						}
					}
				}
				functionGroup++;
			}
			return channels;
		}

		/// <summary>
		/// Lazy depth-first traversal that yields the start connector and every descendant whose
		/// module type is slave or slave module. It still descends through nodes that match neither
		/// type. Children come out in reverse push order.
		/// </summary>
		public static IEnumerable<IConnector> ETC_SlaveAndModuleConnectors(IConnector conEtcSlave)
		{
			Stack<IoPronnector> stack = new Stack<IoPronnector>();
			stack.Push(new IoPronnector(conEtcSlave));
			while (stack.Count > 0)
			{
				IoPronnector cur = stack.Pop();
				if (cur.Connector.ModuleType == (long)SMConstants.ETC_SLAVE_TYPE || cur.Connector.ModuleType == (long)SMConstants.ETC_SLAVE_MODULE_TYPE)
				{
					yield return cur.Connector;
				}
				foreach (IoPronnector child in cur.Children)
				{
					stack.Push(child);
				}
			}
		}

		/// <summary>
		/// Walks up from the connector itself and returns the first ancestor whose module type is
		/// exactly ETC_SLAVE_TYPE; module types don't count. Returns null at the root.
		/// </summary>
		public static IConnector FindParentETC_Slave(IConnector connector)
		{
			IoPronnector ioPronnector;
			for (ioPronnector = new IoPronnector(connector); ioPronnector != null && ioPronnector.Connector.ModuleType != (long)SMConstants.ETC_SLAVE_TYPE; ioPronnector = ioPronnector.Parent)
			{
			}
			if (ioPronnector == null)
			{
				return null;
			}
			return ioPronnector.Connector;
		}

		/// <summary>
		/// Walks up from the connector until some registered provider recognizes a device. It
		/// returns that device and provider, or a pair of nulls when none does.
		/// </summary>
		public static Pair<IDeviceObject, IEtherCATProcessDataProvider> FindParentEtcProcessDataProvider(IConnector connector)
		{
			Pair<IDeviceObject, IEtherCATProcessDataProvider> oProvider = Fun.Pair<IDeviceObject, IEtherCATProcessDataProvider>(null, null);
			for (IoPronnector ioPronnector = new IoPronnector(connector); ioPronnector != null && !DevHelpers.IsThirdPartyETCSlave(ioPronnector, out oProvider); ioPronnector = ioPronnector.Parent)
			{
			}
			return oProvider;
		}

		/// <summary>
		/// The first provider in registration order that recognizes the device wins. A connector
		/// without a device object never matches.
		/// </summary>
		private static bool IsThirdPartyETCSlave(IoPronnector cur, out Pair<IDeviceObject, IEtherCATProcessDataProvider> pdoProviderOut)
		{
			IDeviceObject devObject = cur.Connector?.GetDeviceObject();
			foreach (IEtherCATProcessDataProvider current in APEnvironment.EtherCATProcessDataProvider)
			{
				if (devObject != null && current.IsEtherCATSlave(devObject))
				{
					pdoProviderOut = Fun.Pair<IDeviceObject, IEtherCATProcessDataProvider>(devObject, current);
					return true;
				}
			}
			pdoProviderOut = Fun.Pair<IDeviceObject, IEtherCATProcessDataProvider>(null, null);
			return false;
		}

		/// <summary>
		/// Parses both IEC literals, adds 2048 per logical device to the index and formats the
		/// result. For example "16#6040" with device 1 gives 0x6840. A parse failure leaves the
		/// remaining values at 0.
		/// </summary>
		public static string GenerateStandardIndexSubIndexStringCANopen(string sIndex, string sSubindex, int iLogicalDevice)
		{
			IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			object value = null;
			TypeClass typeClass = default(TypeClass);
			int index = 0;
			int subIndex = 0;
			try
			{
				converterFromIEC.GetInteger(sIndex, out value, out typeClass);
				index = int.Parse(value.ToString());
				converterFromIEC.GetInteger(sSubindex, out value, out typeClass);
				subIndex = int.Parse(value.ToString());
			}
			catch
			{
			}
			index += 2048 * iLogicalDevice;
			// The byte cast keeps only the low 8 bits of the subindex.
			return DevHelpers.GenerateStandardIndexSubIndexStringCANopen((uint)index, (byte)subIndex);
		}

		public static string GenerateStandardIndexSubIndexStringCANopen(uint index, byte subIndex)
		{
			// The index is written in uppercase hex and the subindex as two decimal digits; 24640
			// and 3 give "0x6040:03".
			return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "0x{0:X}:{1:D2}", index, subIndex);
		}

		/// <summary>
		/// An index that fails to parse becomes 0.
		/// </summary>
		private static string GenerateStandardIndexSubIndexStringSoE(ushort usChannel, string sIndex)
		{
			IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			object value = null;
			TypeClass typeClass = default(TypeClass);
			int index = 0;
			try
			{
				converterFromIEC.GetInteger(sIndex, out value, out typeClass);
				index = int.Parse(value.ToString());
			}
			catch
			{
			}
			return DevHelpers.GenerateStandardChannelIndexStringSoE(usChannel, (uint)index);
		}

		public static string GenerateStandardChannelIndexStringSoE(ushort channel, uint index)
		{
			// All parts are decimal, with a constant trailing 0; channel 2 and index 100 give
			// "2:100:0".
			return channel.ToString() + ":" + index.ToString() + ":" + 0.ToString();
		}

		public static string GenerateStandardIndexSubIndexStringSercos(ushort usChannel, string sStandard, string sModul, string sParameter)
		{
			ushort moduleNumber = 0;
			ushort parameterNumber = 0;
			ushort idn;
			try
			{
				IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				object value = null;
				TypeClass typeClass = default(TypeClass);
				converterFromIEC.GetInteger(sModul, out value, out typeClass);
				moduleNumber = ushort.Parse(value.ToString());
				converterFromIEC.GetInteger(sParameter, out value, out typeClass);
				parameterNumber = ushort.Parse(value.ToString());
			}
			catch
			{
			}
			// The identifier packs "P" as 32768, the module's low 3 bits at bit 12 and the
			// parameter's low 12 bits. Module 1 and parameter 5 with "P" give 32768 + 4096 + 5 =
			// 36869, so the result is "ch:36869:0".
			idn = (ushort)(((!(sStandard == "P")) ? 0 : 32768) + ((moduleNumber & 7) << 12 | parameterNumber & 4095));
			return usChannel.ToString() + ":" + idn.ToString() + ":0";
		}
	}
}
