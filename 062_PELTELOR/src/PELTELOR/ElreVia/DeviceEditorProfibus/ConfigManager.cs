using System;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// How the DP devices of a project are plugged together.
	/// </summary>
	internal static class ConfigManager
	{
		/// <summary>
		/// Whether the child connector is plugged into a parent: its first adapter names a device.
		/// </summary>
		internal static bool CheckChildConnectorUsed(IConnector con)
		{
			foreach (IAdapter adapter in con.Adapters)
			{
				if (adapter.Modules.Length >= 1 && adapter.Modules[0] != Guid.Empty)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The master connector that the slave connector is plugged into; null when it is not plugged.
		/// </summary>
		internal static IConnector GetPBMasterConnector(IConnector slaveCon)
		{
			if (slaveCon == null || !CheckChildConnectorUsed(slaveCon))
				return null;
			IDeviceObject slave = slaveCon.GetDeviceObject();
			foreach (IAdapter adapter in slaveCon.Adapters)
			{
				if (adapter.Modules.Length < 1 || adapter.Modules[0] == Guid.Empty)
					continue;
				foreach (IConnector con in APEnvironment.DeviceMgr.CreateInfo(slave.MetaObject.ProjectHandle, adapter.Modules[0]).FindConnectors(ModuleTypeIds.DpMaster, ConnectorRole.Parent))
				{
					if (con.Interface == slaveCon.Interface)
						return con;
				}
			}
			return null;
		}
	}
}
