/*
 * Connector identifier strings grouped by dotted prefix. They are static fields rather than const,
 * so callers read them at run time and do not have the values compiled into their own code.
 */
namespace FenveZa.MachineControlStudio.Common.Identifiers
{
	public static class ConnectorIdentifiers
	{
		/// <summary>
		/// Differs from RTMoEMaster below only in its "Common." prefix.
		/// </summary>
		public static string Common_RTMoEMaster = "Common.RTMoEMaster";
		public static string PLCopen_AxisPool = "FenveZa.PLCopen.AxisPool";
		public static string PLCopen_DriveAxis_SH2 = "FenveZa.PLCopen.DriveAxisSH2";
		public static string PLCopen_DriveAxis_MCi = "FenveZa.PLCopen.DriveAxisMCi";
		public static string PLCopen_EncoderAxis_MCi = "FenveZa.PLCopen.EncoderAxisMCi";
		public static string PLCopen_VirtualAxis_MCi = "FenveZa.PLCopen.VirtualAxisMCi";
		public static string PLCopen_RemoteAxis_MCi = "FenveZa.PLCopen.RemoteAxisMCi";
		public static string PLCopen_Axis_Controller_MCi = "FenveZa.PLCopen.AxisControllerMCi";
		public static string RTMoEMaster = "FenveZa.RTMoEMaster";
		/// <summary>
		/// The MCi_ entries extend this "FenveZa.OptionModule" prefix.
		/// </summary>
		public static string MCi = "FenveZa.OptionModule";
		public static string MCi_Ethernet = "FenveZa.OptionModule.Ethernet";
		public static string MCi_Ethernet_ModbusTCPMaster = "FenveZa.OptionModule.Ethernet.ModbusTCPMaster";
		public static string MCi_FactoryFit = "FenveZa.OptionModule.FactoryFit";
		public static string EthernetModule = "FenveZa.EthernetModule";
		public static string EthernetModule_Ethernet = "FenveZa.EthernetModule.Ethernet";
		public static string EncoderModule = "FenveZa.EncoderModule";
		public static string Onboard_Ethernet = "FenveZa.Onboard.Ethernet";
		public static string IoDevice = "FenveZa.IoDevice";
		public static string IoModule = "FenveZa.IoModule";
		/// <summary>
		/// The value ends in "MotionManager", without the "Axis" that appears in the field name.
		/// </summary>
		public static string PLCopen_MotionManager_Axis = "FenveZa.PLCopen.MotionManager";
	}
}
