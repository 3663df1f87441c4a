using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// One DP slave as read from the device tree: its device, whether it takes part in the bus, its
	/// parameter set, its parameter telegram and its modules.
	/// </summary>
	internal class SlaveConfig
	{
		internal Guid guid;
		internal string name;
		internal bool enabled = true;
		internal SlaveComParameters comParameters = new SlaveComParameters();
		internal SlavePrmData slavePrmData;
		internal List<ModuleDevice> modules = new List<ModuleDevice>();
	}
}
