// Stand-in for the host platform: a page of the device editor.

namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorPage
    {
    }
}
