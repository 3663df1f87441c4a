using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	internal static class ProfibusHelper
	{
		/// <summary>
		/// The DP master the slave is plugged into; null when it is plugged into none.
		/// </summary>
		internal static IDeviceObject GetMaster(IDeviceObject slave)
		{
			foreach (IConnector con in APEnvironment.DeviceMgr.CreateInfo(slave).FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
			{
				IConnector master = ConfigManager.GetPBMasterConnector(con);
				if (master != null)
					return master.GetDeviceObject();
			}
			return null;
		}
	}
}
