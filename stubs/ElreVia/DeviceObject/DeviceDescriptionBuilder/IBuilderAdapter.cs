// Stand-in for the host platform: the slot, variable or fixed adapter of a connector.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAdapter
    {
    }
}
