// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector4 : IBuilderConnector3
    {
        void SetHideInStatusPage(bool bHide);
    }
}
