// Stand-in for the host platform: an editor that lists its elements, for the element list view.
namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualElemListProvider
    {
    }
}
