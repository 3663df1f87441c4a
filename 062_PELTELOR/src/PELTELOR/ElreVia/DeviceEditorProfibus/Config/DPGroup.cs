using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// The eight DP groups, one bit each of a slave's group byte; 0 is no group.
	/// </summary>
	[Flags]
	internal enum DPGroup : byte
	{
		Group1 = 0x01,
		Group2 = 0x02,
		Group3 = 0x04,
		Group4 = 0x08,
		Group5 = 0x10,
		Group6 = 0x20,
		Group7 = 0x40,
		Group8 = 0x80,
	}
}
