namespace FenveZa.MachineControlStudio.Common
{
	/// <summary>
	/// The common texts of the program's parts (034's axis pages name the user units by it).
	/// </summary>
	public class MCSResources
	{
		public string AxisSettings_UserUnits => "User units";
	}
}
