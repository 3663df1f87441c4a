// Stand-in for the host platform: one version of the RequiredLibsList interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IRequiredLibsList2 : IRequiredLibsList
    {
    }
}
