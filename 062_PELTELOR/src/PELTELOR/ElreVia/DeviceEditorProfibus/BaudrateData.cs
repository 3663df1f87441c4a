namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The baud rate as the master's bus parameter set codes it (component baudrate).
	/// </summary>
	internal enum BaudrateData : byte
	{
		Baud9_6 = 0,
		Baud19_2 = 1,
		Baud93_75 = 2,
		Baud187_5 = 3,
		Baud500 = 4,
		Baud1500 = 6,
		Baud3000 = 7,
		Baud6000 = 8,
		Baud12000 = 9,
		Baud45_45 = 11,
	}
}
