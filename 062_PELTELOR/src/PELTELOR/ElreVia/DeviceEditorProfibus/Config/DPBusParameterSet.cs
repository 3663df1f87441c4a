/*
 * Reads the bus parameters of a DP master from its connector into plain fields, one field for each
 * component of the master parameter structure. Load wraps the connector's host parameter set in a
 * ParameterSetAdapter and reads the structure by its parameter id. It then reads each component by
 * its name from MasterPrmComponents into the field of the matching numeric type.
 */
using PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice;
using PELTELOR.ElreVia.DeviceEditorProfibus.Util;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// The bus parameters of a DP master (TMasterPrmSet on the master's connector), one subindex a
	/// field in the order of the master parameter set.
	/// </summary>
	internal class DPBusParameterSet
	{
		/// <summary>
		/// Subindex runs from 1 to 16 in declaration order, the same order in which Load reads the
		/// components.
		/// </summary>
		[Subindex(1)] public ushort busParaLen;
		[Subindex(2)] public byte fdlAdd;
		[Subindex(3)] public byte baudrate;
		[Subindex(4)] public ushort tSlot;
		[Subindex(5)] public ushort minTsdr;
		[Subindex(6)] public ushort maxTsdr;
		[Subindex(7)] public byte tQui;
		[Subindex(8)] public byte tSetup;
		[Subindex(9)] public uint ttr;
		[Subindex(10)] public byte g;
		[Subindex(11)] public byte hsa;
		[Subindex(12)] public byte maxRetryLimit;
		[Subindex(13)] public byte bpFlag;
		[Subindex(14)] public ushort minSlaveInterval;
		[Subindex(15)] public ushort pollTimeout;
		[Subindex(16)] public ushort dataControlTime;

		/// <summary>
		/// Reads the master parameter set of the connector; without one every field stays 0.
		/// </summary>
		internal void Load(IConnector con)
		{
			StructParameter prm = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2).ReadStruct(MasterParams.MasterPrmSet.Id);
			// Returning here leaves the fields as they were, so a second Load on the same object
			// with a connector that has no parameter set keeps the values of the first.
			if (!prm.Exists)
				return;
			// The type argument of each read has to match the width of the field it fills: ushort
			// for the two-byte fields, byte for the single bytes, and uint only for ttr.
			busParaLen = prm.ReadNumber<ushort>(MasterPrmComponents.busParaLen.Name);
			fdlAdd = prm.ReadNumber<byte>(MasterPrmComponents.fdlAdd.Name);
			baudrate = prm.ReadNumber<byte>(MasterPrmComponents.baudrate.Name);
			tSlot = prm.ReadNumber<ushort>(MasterPrmComponents.tSlot.Name);
			minTsdr = prm.ReadNumber<ushort>(MasterPrmComponents.minTsdr.Name);
			maxTsdr = prm.ReadNumber<ushort>(MasterPrmComponents.maxTsdr.Name);
			tQui = prm.ReadNumber<byte>(MasterPrmComponents.tQui.Name);
			tSetup = prm.ReadNumber<byte>(MasterPrmComponents.tSetup.Name);
			ttr = prm.ReadNumber<uint>(MasterPrmComponents.ttr.Name);
			g = prm.ReadNumber<byte>(MasterPrmComponents.g.Name);
			hsa = prm.ReadNumber<byte>(MasterPrmComponents.hsa.Name);
			maxRetryLimit = prm.ReadNumber<byte>(MasterPrmComponents.maxRetryLimit.Name);
			bpFlag = prm.ReadNumber<byte>(MasterPrmComponents.bpFlag.Name);
			minSlaveInterval = prm.ReadNumber<ushort>(MasterPrmComponents.minSlaveInterval.Name);
			pollTimeout = prm.ReadNumber<ushort>(MasterPrmComponents.pollTimeout.Name);
			dataControlTime = prm.ReadNumber<ushort>(MasterPrmComponents.dataControlTime.Name);
		}
	}
}
