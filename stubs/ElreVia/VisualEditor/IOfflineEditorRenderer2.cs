// Stand-in for the host platform: one version of the offline editor's renderer.
namespace _3S.ElreVia.VisualEditor
{
    public interface IOfflineEditorRenderer2 : IOfflineEditorRenderer
    {
    }
}
