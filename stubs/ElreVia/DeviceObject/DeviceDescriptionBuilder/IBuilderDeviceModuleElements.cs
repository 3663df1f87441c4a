// Stand-in for the host platform: what a device and a module of a description both have.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceModuleElements
    {
        IBuilderSlotAdapter CreateSlotAdapter(int nSlots, bool bAllowEmpty);

        IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderSlotAdapter adapter);
        /// <summary>A connector with a variable or fixed adapter.</summary>
        IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter);
    }
}
