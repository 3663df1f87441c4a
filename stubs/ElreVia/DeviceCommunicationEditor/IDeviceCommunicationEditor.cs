// Stand-in for the host platform: the communication page of the device editor (gateways and devices).

namespace _3S.ElreVia.DeviceCommunicationEditor
{
    public interface IDeviceCommunicationEditor : _3S.ElreVia.DeviceEditor.IEditorPage
    {
    }
}
