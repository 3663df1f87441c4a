// Stand-in for the host platform: the renderer of the offline editor.
namespace _3S.ElreVia.VisualEditor
{
    public interface IOfflineEditorRenderer
    {
    }
}
