// Stand-in for the host platform: a device editor page that talks to the device (its communication
// settings); Reload reads the device again.
namespace _3S.ElreVia.DeviceEditor
{
    public interface ICommunicationEditor
    {
        void Reload();

        /// <summary>The device editor's frame; set by the device editor before the first Reload.</summary>
        IDeviceEditorFrame DeviceEditorFrame { get; set; }

        IEditorPage[] Pages { get; }
    }
}
