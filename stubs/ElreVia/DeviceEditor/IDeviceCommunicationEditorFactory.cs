// Stand-in for the host platform: makes the communication editor of a device; the device editor
// takes the factory with the highest match (a negative match declines).
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IDeviceCommunicationEditorFactory
    {
        int GetMatch(IDeviceObject deviceObject);

        ICommunicationEditor Create(IDeviceObject deviceObject);
    }
}
