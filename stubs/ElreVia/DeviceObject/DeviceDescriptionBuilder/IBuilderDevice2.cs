// Stand-in for the host platform: the device of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDevice2 : IBuilderDeviceModuleElements
    {
        IBuilderVarAdapter CreateVarAdapter();
        IBuilderModule CreateModuleDevice(string stModuleId);
        IBuilderModuleList CreateModuleList(IBuilderModule module);
        IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList list);
    }
}
