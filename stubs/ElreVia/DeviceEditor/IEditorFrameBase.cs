// Stand-in for the host platform: an editor with pages in tabs (the device editor).
namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorFrameBase
    {
        /// <summary>The page on the tab in front.</summary>
        IEditorPage GetActiveEditorPage();
    }
}
