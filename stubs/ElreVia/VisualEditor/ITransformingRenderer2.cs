// Stand-in for the host platform: one version of a renderer that scales what it draws.
namespace _3S.ElreVia.VisualEditor
{
    public interface ITransformingRenderer2 : ITransformingRenderer
    {
    }
}
