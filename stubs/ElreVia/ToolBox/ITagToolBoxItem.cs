// Stand-in for the host platform: a tool box item that carries tags (the tool box filters by them).
namespace _3S.ElreVia.ToolBox
{
    public interface ITagToolBoxItem : IToolBoxItem
    {
    }
}
