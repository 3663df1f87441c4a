// Stand-in for the host platform: a group of toolbox items.
namespace _3S.ElreVia.ToolBox
{
    public interface IToolBoxCategory
    {
        string Text { get; }

        string Description { get; }
    }
}
