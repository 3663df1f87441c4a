using PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice;
using PELTELOR.ElreVia.DeviceEditorProfibus.Util;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// The parameter set of one DP slave (TSlavePrmSet on the slave's connector) together with its
	/// station address, as the gateway takes it: one subindex a field.
	/// </summary>
	internal class SlaveComParameters
	{
		[Subindex(1)] public byte stationAddress;
		[Subindex(2)] public byte slFlag;
		[Subindex(3)] public byte slaveType;
		[Subindex(4)] public byte maxDiagDataLen;
		[Subindex(5)] public byte maxAlarmLen;
		[Subindex(6)] public byte maxChannelDataLen;
		[Subindex(7)] public byte diagUdpDelay;
		[Subindex(8)] public byte alarmMode;
		[Subindex(9)] public byte addSLFlag;
		[Subindex(10)] public byte[] networkSegmentAddress = new byte[6];
		[Subindex(11)] public byte parallelAoEServices;
		[Subindex(12)] public ushort c1Timeout;

		/// <summary>
		/// Reads the station address and the slave parameter set of the slave's connector; what the
		/// connector lacks keeps its value.
		/// </summary>
		internal void Load(IConnector con)
		{
			ParameterSetAdapter adapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
			NumberParameter<byte> address = adapter.ReadNumber<byte>(SlaveParams.StationAddress.Id);
			if (address.Exists)
				stationAddress = address;
			StructParameter prmSet = adapter.ReadStruct(SlaveParams.SlavePrmSet.Id);
			if (!prmSet.Exists)
				return;
			slFlag = prmSet.ReadNumber<byte>(SlavePrmComponents.slFlag.Name);
			slaveType = prmSet.ReadNumber<byte>(SlavePrmComponents.slaveType.Name);
			maxDiagDataLen = prmSet.ReadNumber<byte>(SlavePrmComponents.maxDiagDataLen.Name);
			maxAlarmLen = prmSet.ReadNumber<byte>(SlavePrmComponents.maxAlarmLen.Name);
			maxChannelDataLen = prmSet.ReadNumber<byte>(SlavePrmComponents.maxChannelDataLen.Name);
			diagUdpDelay = prmSet.ReadNumber<byte>(SlavePrmComponents.diagUpdDelay.Name);
			alarmMode = prmSet.ReadNumber<byte>(SlavePrmComponents.alarmMode.Name);
			addSLFlag = prmSet.ReadNumber<byte>(SlavePrmComponents.addSlFlag.Name);
			ArrayParameter<byte> reserved = prmSet.ReadArray<byte>(SlavePrmComponents.reserved.Name);
			if (reserved.Exists)
				networkSegmentAddress = reserved;
		}
	}
}
