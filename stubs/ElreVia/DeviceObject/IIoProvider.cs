// Stand-in for the host platform: a connector that provides IO: its application, its address
// among the modules of its type and its place in the IO tree.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IIoProvider
    {
        /// <summary>The application the IO is mapped into; null when there is none.</summary>
        IMetaObject GetApplication();

        void GetModuleAddress(out uint uiModuleType, out uint uiInstance);

        /// <summary>The provider above in the IO tree; null at its top.</summary>
        IIoProvider Parent { get; }

        /// <summary>The providers below in the IO tree.</summary>
        IIoProvider[] Children { get; }

        IParameterSet ParameterSet { get; }

        /// <summary>The module type of the provider (a device's: its device type).</summary>
        int TypeId { get; }

        IMetaObject GetMetaObject();
    }
}
