// Stand-in for the host platform: one version of the Connector interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector5 : IConnector3
    {
        /// <summary>An iterator over the IO tree whose current module is this connector.</summary>
        IIoModuleIterator CreateModuleIterator();
    }
}
