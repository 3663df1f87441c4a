using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// One module plugged into a DP slave: its device and its configuration.
	/// </summary>
	internal class ModuleDevice
	{
		internal string name;
		internal Guid guid;
		internal string moduleID;
		internal ModuleConfig module;
	}
}
