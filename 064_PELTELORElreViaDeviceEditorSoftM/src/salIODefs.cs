/*
 * Defines IoChannel records and builds them from EtherCAT PDO items. Receive PDOs become outputs
 * and transmit PDOs inputs, with CoE or SoE identifier formats. Only channels that end up with a
 * mapped variable or address are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceEditorEthercat;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	/// <summary>
	/// Holds the identifier string, mapped variable name and its IEC type.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Object {sObject} -> {sMappedVar} : {sMapVarType}")]
	internal class IoChannel
	{
		public string sObject;

		public string sMappedVar;

		public string sMapVarType;

		/// <summary>
		/// Uses the first mapped variable name with its first dotted segment removed, or the IEC
		/// address when there is none or it is empty.
		/// </summary>
		protected string GetMappedVar(string iecAddress, IEnumerable<string> mappedVars)
		{
			string mappedVar = mappedVars.FirstOrDefault();
			if (string.IsNullOrEmpty(mappedVar))
			{
				mappedVar = iecAddress;
			}
			else
			{
				mappedVar = DevHelpers.FormatMappedVar(mappedVar);
			}
			return mappedVar;
		}

		/// <summary>
		/// A channel counts as active only when it has a non-empty mapped variable or address.
		/// </summary>
		internal bool IsActive()
		{
            return !string.IsNullOrEmpty(this.sMappedVar);
		}
	}

    internal class IoChannelSoE : IoChannel
	{
		public IoChannelSoE(ushort channel, uint pdoIndex, string iecDataType, string iecAddress, IEnumerable<string> mappedVars)
		{
			base.sObject = DevHelpers.GenerateStandardChannelIndexStringSoE(channel, pdoIndex);
			base.sMappedVar = this.GetMappedVar(iecAddress, mappedVars);
			base.sMapVarType = iecDataType;
		}
	}

    internal class IoChannelCoE : IoChannel
	{
		public IoChannelCoE(uint pdoIndex, byte pdoSubIndex, string iecDataType, string iecAddress, IEnumerable<string> mappedVars)
		{
            base.sObject = DevHelpers.GenerateStandardIndexSubIndexStringCANopen(pdoIndex, pdoSubIndex);
            base.sMappedVar = this.GetMappedVar(iecAddress, mappedVars);
            base.sMapVarType = iecDataType;
		}
	}

	internal static class PDOMapping
	{
		/// <summary>
		/// PDORxPrimary items fill outs and PDOTxPrimary items fill ins.
		/// </summary>
		internal static void FillChannels(IEnumerable<IECATPdoItem> pdos, bool bSoE, out IEnumerable<IoChannel> ins, out IEnumerable<IoChannel> outs)
		{
			if (bSoE)
			{
				outs = PDOMapping.CvtChannelsSoE(pdos, ECATPdoType.PDORxPrimary);
				ins = PDOMapping.CvtChannelsSoE(pdos, ECATPdoType.PDOTxPrimary);
			}
			else
			{
				outs = PDOMapping.CvtChannelsCoE(pdos, ECATPdoType.PDORxPrimary);
				ins = PDOMapping.CvtChannelsCoE(pdos, ECATPdoType.PDOTxPrimary);
			}
		}

		/// <summary>
		/// Flattens the entries of every PDO of the given type into channels. A null pdos yields an
		/// empty list.
		/// </summary>
		internal static IEnumerable<IoChannel> CvtChannelsCoE(IEnumerable<IECATPdoItem> pdos, ECATPdoType pdoType)
		{
			List<IoChannel> channels = new List<IoChannel>();
			foreach (IECATPdoItemEntry cur in pdos?.Where((IECATPdoItem dataItem) => dataItem.PdoType == pdoType)?.SelectMany((IECATPdoItem dataItem) => dataItem.MappedItems) ?? Enumerable.Empty<IECATPdoItemEntry>())
			{
				IoChannel ioChannel = PDOMapping.CreateChannelCoE(cur);
				if (ioChannel.IsActive())
				{
					channels.Add(ioChannel);
				}
			}
			return channels;
		}

		internal static IEnumerable<IoChannel> CvtChannelsSoE(IEnumerable<IECATPdoItem> pdos, ECATPdoType pdoType)
		{
			List<IoChannel> channels = new List<IoChannel>();
			foreach (IECATPdoItem cur in pdos?.Where((IECATPdoItem dataItem) => dataItem.PdoType == pdoType) ?? Enumerable.Empty<IECATPdoItem>())
			{
				// SoE channel number is bits 12 to 14 of the PDO index and applies to all of that
				// PDO's entries.
				ushort channel = (ushort)(cur.Index >> 12 & 7);
				foreach (IECATPdoItemEntry entry in cur.MappedItems)
				{
					IoChannel ioChannel = PDOMapping.CreateChannelSoE(channel, entry);
					if (ioChannel.IsActive())
					{
						channels.Add(ioChannel);
					}
				}
			}
			return channels;
		}

		private static IoChannel CreateChannelSoE(ushort channel, IECATPdoItemEntry entry)
		{
			return new IoChannelSoE(channel, entry.Index, entry.DataType, entry.IECAddress, entry.MappedVariable.Values);
		}

		private static IoChannel CreateChannelCoE(IECATPdoItemEntry entry)
		{
			return new IoChannelCoE(entry.Index, entry.SubIndex, entry.DataType, entry.IECAddress, entry.MappedVariable.Values);
		}
	}
}
