/*
 * Keeps a modular device profile and an object index given at construction. Its three Write
 * overloads take a subindex with a byte, ushort or uint value.
 */
using _3S.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
	class SDOWriter
	{
		private IModularDeviceProfile profile;
        private uint index;
				
		internal SDOWriter(IModularDeviceProfile profile, uint index)
		{
			this.profile = profile;
            this.index = index;
		}

		internal void Write(ushort subindex, byte data)
		{
		}

        internal void Write(ushort subindex, ushort data)
		{
		}

		internal void Write(ushort subindex, uint data)
		{
		}
	}
}
