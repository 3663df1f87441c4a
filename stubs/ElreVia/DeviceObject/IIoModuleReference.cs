// Stand-in for the host platform: one module of the IO tree: a connector, or the device an
// iterator of a device starts at.
namespace _3S.ElreVia.DeviceObject
{
    public interface IIoModuleReference
    {
        bool IsConnector { get; }

        /// <summary>A helper that reads and writes the module's connector through the object manager.</summary>
        IIoModuleEditorHelper CreateEditorHelper();
    }
}
