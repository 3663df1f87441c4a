// Stand-in for the host platform: a connector that provides IO: its application and its address
// among the modules of its type.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IIoProvider
    {
        /// <summary>The application the IO is mapped into; null when there is none.</summary>
        IMetaObject GetApplication();

        void GetModuleAddress(out uint uiModuleType, out uint uiInstance);
    }
}
