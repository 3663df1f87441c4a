namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// The configuration of one DP module: its channels, configuration bytes, user and F parameter
	/// bytes, and the sizes of its input and output data in bits.
	/// </summary>
	internal class ModuleConfig
	{
		internal int inputCount;
		internal int outputCount;
		internal byte[] ioConfig;
		internal byte[] userParam;
		internal byte[] fParam;
		internal uint inputSize;
		internal uint outputSize;
	}
}
