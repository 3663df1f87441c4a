// Stand-in for the host platform: the slots of a connector of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderSlotAdapter
    {
    }
}
