// Stand-in for the host platform: a device editor page that talks to the device (its communication
// settings); Reload reads the device again.
namespace _3S.ElreVia.DeviceEditor
{
    public interface ICommunicationEditor
    {
        void Reload();
    }
}
