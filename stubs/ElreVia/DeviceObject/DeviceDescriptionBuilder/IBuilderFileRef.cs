// Stand-in for the host platform: a file of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderFileRef
    {
    }
}
