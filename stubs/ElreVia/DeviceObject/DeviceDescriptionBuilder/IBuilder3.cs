// Stand-in for the host platform: one version of the Builder interface.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder3 : IBuilder2
    {
    }
}
