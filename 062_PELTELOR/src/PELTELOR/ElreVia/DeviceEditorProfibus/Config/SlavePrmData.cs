/*
 * Loads the parameter telegram of a DP slave from its connector. Load reads the TSlavePrmData
 * structure and returns a new object filled from it, or null when the structure is absent. The
 * byte fields are read by component name. identNumber and userPrmData keep their starting arrays,
 * two zero bytes and an empty array, when the matching array parameters do not exist.
 */
using PELTELOR.ElreVia.DeviceEditorProfibus.Util;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// The parameter telegram of a DP slave (TSlavePrmData on the slave's connector).
	/// </summary>
	internal class SlavePrmData
	{
		internal byte stationStatus;
		internal byte wdFact1;
		internal byte wdFact2;
		internal byte minTsdr;
		internal byte[] identNumber = new byte[2];
		internal byte group;
		internal byte[] userPrmData = new byte[0];

		/// <summary>
		/// Null when the connector has no parameter telegram.
		/// </summary>
		internal static SlavePrmData Load(IConnector con)
		{
			StructParameter prm = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2).ReadStruct(SlaveParams.SlavePrmData.Id);
			if (!prm.Exists)
				return null;
			SlavePrmData data = new SlavePrmData();
			data.stationStatus = prm.ReadNumber<byte>(SlavePrmDataComponents.stationStatus.Name);
			data.wdFact1 = prm.ReadNumber<byte>(SlavePrmDataComponents.wdFact1.Name);
			data.wdFact2 = prm.ReadNumber<byte>(SlavePrmDataComponents.wdFact2.Name);
			data.minTsdr = prm.ReadNumber<byte>(SlavePrmDataComponents.minTsdr.Name);
			ArrayParameter<byte> ident = prm.ReadArray<byte>(SlavePrmDataComponents.identNumber.Name);
			if (ident.Exists)
				data.identNumber = ident;
			data.group = prm.ReadNumber<byte>(SlavePrmDataComponents.group.Name);
			// The user parameter bytes lie one level deeper, in the userParameter array of the
			// nested userPrmData structure; a missing structure or a missing array leaves the
			// empty array in place.
			StructParameter user = prm.ReadStruct(SlavePrmDataComponents.userPrmData.Name);
			if (user.Exists)
			{
				ArrayParameter<byte> userParameter = user.ReadArray<byte>(UsrPrmDataComponents.userParameter.Name);
				if (userParameter.Exists)
					data.userPrmData = userParameter;
			}
			return data;
		}
	}
}
