// Stand-in for the host platform: one version of the visual editor interface.
namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualEditor2 : IVisualEditor
    {
    }
}
