// Stand-in for the host platform: the second version of the device editor's frame around its connector editors.

namespace _3S.ElreVia.DeviceEditor
{
    public interface IConnectorEditorFrame2 : IConnectorEditorFrame
    {
    }
}
