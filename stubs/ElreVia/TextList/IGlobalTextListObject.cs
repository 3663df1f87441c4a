// Stand-in for the host platform: the global text list of a project (texts of the visualizations' static texts).
namespace _3S.ElreVia.TextList
{
    public interface IGlobalTextListObject : ITextListObject
    {
    }
}
