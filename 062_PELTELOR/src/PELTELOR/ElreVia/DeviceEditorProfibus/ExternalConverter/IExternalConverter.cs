namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
	/// <summary>
	/// A converter that another plug-in offers to the Profibus import; the plug-in's dependency bag
	/// collects all of them (none need be installed).
	/// </summary>
	public interface IExternalConverter
	{
	}
}
