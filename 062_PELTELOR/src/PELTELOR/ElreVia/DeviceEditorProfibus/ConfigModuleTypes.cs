/*
 * Integer codes for Profibus configuration module kinds: master, slave, device and submodule.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus {
	public class ConfigModuleTypes {
		public const int DP_MASTER		= 0x01;
		public const int DP_SLAVE		= 0x02;
		public const int DP_DEVICE		= 0x03;
		public const int DP_SUBMODULE	= 0x10000;
	}
}
