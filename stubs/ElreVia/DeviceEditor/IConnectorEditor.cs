// Stand-in for the host platform: the editor of one connector of a device, shown in the device
// editor's frame.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IConnectorEditor
    {
        /// <summary>Set by the device editor before the first Reload.</summary>
        IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        int ConnectorId { get; set; }
    }
}
