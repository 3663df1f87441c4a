// Stand-in for the host platform: one version of the Builder interface.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder2 : IBuilder
    {
        /// <summary>The device of the description.</summary>
        IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);

        /// <summary>A module that can be plugged below the description's device; its identification is the device's with the module id.</summary>
        IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo info);
    }
}
