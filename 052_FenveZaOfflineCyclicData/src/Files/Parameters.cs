/*
 * Builds typed ParameterValue objects for the comms server and defines fixed ParameterID
 * constants. Each Create method pairs a data-type tag with the matching data field. The
 * ParameterIDs are pairs of numbers grouped under the first numbers 2 and 11.
 */
using System.Xml.Serialization;
using FenveZa.CommsServer;
using static FenveZa.CommsServer.ParameterValue;

namespace FenveZa.OfflineCyclicData.Files;
using ParameterValue = FenveZa.CommsServer.ParameterValue;
	internal class Parameters 
	{ 
		internal static ParameterValue CreateBool(bool value) => new ParameterValue
		{
			DataType = T_PARAMETER_ACCESS_DATA.T_PARAMETER_ACCESS_DATA_BOOLEAN,
			BOOLEANData = value
		};
		
		/// <summary>
		/// The byte argument is widened into INTData, and only the INTEGER_8 type tag marks it as
		/// an 8-bit value; for example, 200 is stored as the integer 200.
		/// </summary>
		internal static ParameterValue CreateInt8(byte value) => new ParameterValue
		{
			DataType = T_PARAMETER_ACCESS_DATA.T_PARAMETER_ACCESS_DATA_INTEGER_8,
			INTData = value
		};

		internal static ParameterValue CreateInt32(int value) => new ParameterValue
		{
			DataType = T_PARAMETER_ACCESS_DATA.T_PARAMETER_ACCESS_DATA_INTEGER_32,
			INTData = value
		};

		/// <summary>
		/// Unsigned values go into UINTData rather than INTData, so readers must pick the field
		/// that matches DataType.
		/// </summary>
		internal static ParameterValue CreateUInt32(uint value) => new ParameterValue
		{
			DataType = T_PARAMETER_ACCESS_DATA.T_PARAMETER_ACCESS_DATA_UNSIGNED_32,
			UINTData = value
		};
		/// <summary>
		/// These IDs are static fields built once when the class is first used, and all callers
		/// share them.
		/// </summary>
		internal static ParameterID DhcpEnabled = new ParameterID(2, 5);
		internal static ParameterID IpAddress = new ParameterID(2, 6);
		internal static ParameterID GatewayMode = new ParameterID(2, 25);
		internal static ParameterID VLanEnabled = new ParameterID(2, 30);
		internal static ParameterID VLanId = new ParameterID(2, 31); 

		internal static ParameterID PreferedSyncMaster = new ParameterID(11, 1);
		internal static ParameterID MasterClockDomain = new ParameterID(11, 2);

		internal static ParameterID JitterThreshold = new ParameterID(11, 7);
		internal static ParameterID SyncStableWindow = new ParameterID(11, 17); 
	}
