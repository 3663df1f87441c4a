namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The DP baud rates, each the name of its component in a table of baud-rate defaults
	/// (TBaudrateDefaults); Invalid (0) is none.
	/// </summary>
	internal enum BaudrateType
	{
		Invalid = 0,
		Baud9_6,
		Baud19_2,
		Baud45_45,
		Baud93_75,
		Baud187_5,
		Baud500,
		Baud1500,
		Baud3000,
		Baud6000,
		Baud12000,
	}
}
